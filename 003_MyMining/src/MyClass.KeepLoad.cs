/*
 * Saves and restores the class's survey data as flat BinaryWriter/BinaryReader records: points,
 * polylines, borders, vertices, line items, triangulation points, grid settings and line-symbol
 * tables. It also rewrites a contour file to split, remove or restore one polygon. Load paths zero
 * their count first, so a missing file yields an empty set, and then fill existing arrays in
 * place; those arrays must already be large enough for the counts the file declares. Paired save
 * and load code chosen by iParam must read fields in exactly the order they were written. The
 * SplitContour stages share fileContour with the scratch files fileAdd and ftmpPoly.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace MyMining
{
    public partial class MyClass 
    {

   /// <summary>
   /// Fills the caller's parallel arrays with line-symbol definitions, one record per index
   /// 1..kSymbLine. Index 0 is never written, so every array needs a length of at least
   /// kSymbLine+1. Each record is a length-prefixed string, 22 Int32 values, a second string, one
   /// double and two more Int32 values, read strictly in the order of the assignments below.
   /// hSymbLine is only a second header value handed back to the caller. Both outputs start at 0
   /// and stay that way when the file is missing.
   /// </summary>
   public void LineSymbolLoad(string fSymbLine, out int kSymbLine, out int hSymbLine, 
                              string[] sSymbLine, int[] x1Line, int[] y1Line, int[] x2Line, int[] y2Line, 
                              int[] xDescr, int[] yDescr, int[] x1Dens, int[] y1Dens, int[] x1Sign, int[] y1Sign, 
                              int[] x2Sign, int[] y2Sign, int[] n1Sign, int[] n2Sign, int[] iStyle1, int[] iStyle2,
                              int[] iWidth1, int[] iWidth2, int[] nColLine, int[] nItem, int[] itemLoc, int[] nBaseSymb,
                              string[] sInscr, double[] hInscr, int[] iColInscr, int[] iDensity)
           {

                 // Out parameters must be assigned on every path, including the one where the file
                 // does not exist.
                 kSymbLine=0;
                 hSymbLine=0;

                 if (File.Exists(fSymbLine))
                  {
                      FileStream streamSymbLine = new FileStream(fSymbLine, FileMode.Open, FileAccess.Read);
                      BinaryReader rdrSymbLine = new BinaryReader(streamSymbLine);
                      try
                      {
                          // The header is the record count followed by a second Int32 that the
                          // loop does not use.
                          kSymbLine = rdrSymbLine.ReadInt32();
                          hSymbLine = rdrSymbLine.ReadInt32();


                          // Records fill indices 1 to kSymbLine inclusive. A count of 0 or less
                          // skips the loop.
                          for (int k = 1; k <= kSymbLine; k++)
                          {
                               // BinaryReader.ReadString reads a 7-bit encoded length prefix and
                               // then the characters, which matches what
                               // BinaryWriter.Write(string) produces.
                               sSymbLine[k] = rdrSymbLine.ReadString(); 

                               x1Line[k] = rdrSymbLine.ReadInt32();
                               y1Line[k] = rdrSymbLine.ReadInt32();
                               x2Line[k] = rdrSymbLine.ReadInt32();
                               y2Line[k] = rdrSymbLine.ReadInt32();

                                xDescr[k] = rdrSymbLine.ReadInt32();
                                yDescr[k] = rdrSymbLine.ReadInt32();

                                x1Dens[k] = rdrSymbLine.ReadInt32();
                                y1Dens[k] = rdrSymbLine.ReadInt32();
                           
                                // The four sign coordinates come before the two n*Sign counts. The
                                // file layout depends on this order, so reordering any of these
                                // reads shifts every later field.
                                x1Sign[k] = rdrSymbLine.ReadInt32();
                                y1Sign[k] = rdrSymbLine.ReadInt32();
                                x2Sign[k] = rdrSymbLine.ReadInt32();
                                y2Sign[k] = rdrSymbLine.ReadInt32();
                            
                                n1Sign[k] = rdrSymbLine.ReadInt32();
                                n2Sign[k] = rdrSymbLine.ReadInt32();

                                iStyle1[k] = rdrSymbLine.ReadInt32();
                                iStyle2[k] = rdrSymbLine.ReadInt32();

                                iWidth1[k] = rdrSymbLine.ReadInt32();
                                iWidth2[k] = rdrSymbLine.ReadInt32();

                                nColLine[k] = rdrSymbLine.ReadInt32();
                                nItem[k] = rdrSymbLine.ReadInt32();
                                itemLoc[k] = rdrSymbLine.ReadInt32();
                                nBaseSymb[k] = rdrSymbLine.ReadInt32();

                                // The second string sits after the 22 integers, so a reader that
                                // stops early at the integers would read this string's length
                                // prefix as data.
                                sInscr[k] =  rdrSymbLine.ReadString();
                                hInscr[k] = rdrSymbLine.ReadDouble();
                                iColInscr[k] = rdrSymbLine.ReadInt32();
                                iDensity[k] = rdrSymbLine.ReadInt32();
                                               

                          }

                      }
                      catch (Exception ex) 
                      {
                          // A short or damaged file resets the count to 0 so callers see an empty
                          // table. Slots filled before the failure keep their values.
                          kSymbLine = 0;
                          Console.WriteLine("The Read operation failed as expected.");
                      }
                      finally
                      {
                          // The reader is closed before its underlying stream in every outcome,
                          // because the finally block runs after both the try and the catch.
                          rdrSymbLine.Close();
                          streamSymbLine.Close();
                      }




                 }
                
                                

           }



  /// <summary>
  /// Chooses one of four operations by iParam: 1 writes the kBorder outline, 2 reads it back, and 3
  /// and 4 do the same for the kBordOper outline. Points are stored at indices 0..count, so the
  /// stored count is the last index and count+1 coordinate pairs follow it. For example, kBorder =
  /// 3 gives the count and then four x,y pairs. Any other iParam does nothing.
  /// </summary>
  public void KeepLoadBorder(int iParam, string fCurBorder)
   {

        if (iParam == 1)
         {
             // FileMode.CreateNew throws if the file already exists, so any old file is deleted
             // first.
             if (File.Exists(fCurBorder)) 
               { File.Delete(fCurBorder); }
             FileStream streamBorder = new FileStream(fCurBorder, FileMode.CreateNew);
             BinaryWriter writBorder = new BinaryWriter(streamBorder);
                          
             writBorder.Write(kBorder);   

             // The loop bound is inclusive, so index 0 is written as well and the count acts as
             // the last index.
             for (int k = 0; k <= kBorder; k++)
             {                  
                      writBorder.Write(xBorder[k]);
                      writBorder.Write(yBorder[k]);
             }


             writBorder.Close();
             streamBorder.Close();


        }                          
                        

      if (iParam == 2)
      {
           // The count is reset before the existence check, so a missing file leaves an empty
           // outline.
           kBorder = 0;  
           if (File.Exists(fCurBorder)) 
           {
                FileStream streamBorder = new FileStream(fCurBorder, FileMode.Open, FileAccess.Read);
                BinaryReader rdrBorder = new BinaryReader(streamBorder);
            
                // There is no catch here. On a read error the finally block closes the file and
                // the exception reaches the caller, with kBorder already holding the header value.
                try
                {
                kBorder = rdrBorder.ReadInt32();

                 // The values are read as doubles, so the layout only lines up if case 1 wrote
                 // xBorder and yBorder values of that same width.
                 for (int k = 0; k <= kBorder; k++)
                  {
                         xBorder[k] = rdrBorder.ReadDouble();
                         yBorder[k] = rdrBorder.ReadDouble();
                  }
                }
                finally
                {
                 rdrBorder.Close();
                 streamBorder.Close();
                }

           }
        
      }


      //-----  Oper Border ------
      if (iParam == 3)
      {
           // This mirrors case 1 for the second outline, using the same delete-then-CreateNew
           // sequence.
           if (File.Exists(fCurBorder)) 
               { File.Delete(fCurBorder); }
             FileStream streamBorder = new FileStream(fCurBorder, FileMode.CreateNew);
             BinaryWriter writBorder = new BinaryWriter(streamBorder);                   
             writBorder.Write(kBordOper);   

             // The same 0..count inclusive convention applies: kBordOper + 1 pairs follow the
             // count.
             for (int k = 0; k <= kBordOper; k++)
             {                  
                      writBorder.Write(xBordOper[k]);
                      writBorder.Write(yBordOper[k]);
             }
             writBorder.Close();
             streamBorder.Close();        
      }

      if (iParam == 4)
      {
           // Cleared first, so a missing file leaves the second outline empty.
           kBordOper = 0;  
           if (File.Exists(fCurBorder)) 
           {
                FileStream streamBorder = new FileStream(fCurBorder, FileMode.Open, FileAccess.Read);
                BinaryReader rdrBorder = new BinaryReader(streamBorder);
            
                // As in case 2, a read error closes the file and then propagates.
                try
                {
                kBordOper = rdrBorder.ReadInt32();

                 for (int k = 0; k <= kBordOper; k++)
                  {
                         xBordOper[k] = rdrBorder.ReadDouble();
                         yBordOper[k] = rdrBorder.ReadDouble();
                  }
                }
                finally
                {
                 rdrBorder.Close();
                 streamBorder.Close();
                }

           }
        
      }


   }



    /// <summary>
    /// Loads the point set from fCurPnt, then builds a separate heights list from the points whose
    /// Z is non-zero and saves it to fCurHeig. The point file holds the last index kPntPlus, six
    /// bounding-box doubles, kPntPlus+1 point records at indices 0..kPntPlus, and a trailing
    /// kPntInput. When fCurPnt is missing, both counts are zeroed and fCurHeig is not touched.
    /// </summary>
    public void PointLoad(string fCurPnt, string fCurHeig)
    {
       // Switches to the wait cursor; this method does not switch it back.
       Cursor.Current = Cursors.WaitCursor;
  
       kPntPlus = 0;
       kPntInput = 0;

        if (File.Exists(fCurPnt))
          {
                  FileStream streamPnt = new FileStream(fCurPnt, FileMode.Open, FileAccess.Read);
                  BinaryReader rdrPnt = new BinaryReader(streamPnt);
                  try
                   {
                      
                       // The header is the last index, not a count: 0 means one point.
                       kPntPlus = rdrPnt.ReadInt32();
                       // The bounding box is read in the order xmin, ymin, zmin, xmax, ymax, zmax,
                       // straight into the class fields.
                       xmin = rdrPnt.ReadDouble();
                       ymin = rdrPnt.ReadDouble();
                       zmin = rdrPnt.ReadDouble();
                       xmax = rdrPnt.ReadDouble();
                       ymax = rdrPnt.ReadDouble();
                       zmax = rdrPnt.ReadDouble();

                       for (int i = 0; i <= kPntPlus; i++)
                       {
                          // Each point record is a name, x, y and z doubles, and two Int32 codes.
                          namePnt[i] = rdrPnt.ReadString();
                          PointX[i] = rdrPnt.ReadDouble();
                          PointY[i] = rdrPnt.ReadDouble();
                          PointZ[i] = rdrPnt.ReadDouble();

                          nCode1[i] = rdrPnt.ReadInt32();
                          nCode2[i] = rdrPnt.ReadInt32();
                       }

                       // This value comes after every point record, so it is only set once all of
                       // them have been read.
                       kPntInput = rdrPnt.ReadInt32();
                      

                  }
                  catch (Exception ex) 
                  {
                      // On failure the count is cleared and the method returns immediately. The
                      // finally block still closes the file, and the heights list and fCurHeig
                      // keep whatever they held before.
                      kPntPlus = 0;
                      Console.WriteLine("The Read operation failed as expected.");
                      return;
                  }
                  finally
                  {
                      rdrPnt.Close();
                      streamPnt.Close();
                  }


         //  Create heigts
           kHeight = -1;
           // kHeight starts at -1 and ends as the index of the last stored height point. A point
           // whose Z is exactly 0 is treated as having no height and is skipped. Example: Z values
           // 5, 0, 7 give kHeight = 1, with entries 0 and 1 taken from points 0 and 2.
           for (int i = 0; i <= kPntPlus; i++)
                  {
                     if (PointZ[i]!=0)
                     {
                           kHeight++;
                           nameHeig[kHeight] = namePnt[i];
                           xHeig[kHeight] = PointX[i];
                           yHeig[kHeight] = PointY[i];
                           zHeig[kHeight] = PointZ[i];
                     }
                  }


         //   Write file heigths
         if (File.Exists(fCurHeig)) 
           { File.Delete(fCurHeig); }
         // kHeight is the last index, so the file is written only when there are at least five
         // height points. With four or fewer, the old file has already been deleted and no new one
         // is created.
         if (kHeight > 3)                                // Number of points>3
         {
             FileStream streamHeig = new FileStream(fCurHeig, FileMode.CreateNew);
             BinaryWriter writHeig = new BinaryWriter(streamHeig);
                          
             // Stored as the last index, the same convention the point file uses, so a reader must
             // loop 0..kHeight inclusive.
             writHeig.Write(kHeight);

             for (int i = 0; i <= kHeight; i++)
             {
                      writHeig.Write(nameHeig[i]);
                      writHeig.Write(xHeig[i]);
                      writHeig.Write(yHeig[i]);
                      writHeig.Write(zHeig[i]);
             }

             writHeig.Close();
             streamHeig.Close();
         }


         }



    }



   /// <summary>
   /// Reads kLine polylines from fCurLine. Per-line values go into arrays at indices 1..kLine, and
   /// the vertices go into shared vertex arrays. Each line record holds two Int32 values, five
   /// doubles and the LineStart/LineEnd pair, followed by the vertices for indices
   /// LineStart..LineEnd. Those vertices are placed back at the same global positions they came
   /// from. KeepLine writes this exact layout.
   /// </summary>
   public void LineLoad(string fCurLine)
   {
       int k1Cur = 0;
       int k2Cur = 0;


       // Cleared first, so a missing file leaves no lines.
       kLine = 0;


        if (File.Exists(fCurLine))
          {
                  FileStream stream = new FileStream(fCurLine, FileMode.Open, FileAccess.Read);
                  BinaryReader rdrLine = new BinaryReader(stream);
                  try
                   {
                       kLine = rdrLine.ReadInt32();
                       // A count of 0 or less reads nothing further, leaving every array as it
                       // was.
                       if (kLine > 0)
                       {
                       for (int i = 1; i <= kLine; i++)
                       {
                          nLineCode[i] = rdrLine.ReadInt32();
                          nLongRad[i] = rdrLine.ReadInt32();
                          sWidLine[i] = rdrLine.ReadDouble();
                          dstLine[i] = rdrLine.ReadDouble();
                          rRadLine[i] = rdrLine.ReadDouble();
                          xRadLine[i] = rdrLine.ReadDouble();
                          yRadLine[i] = rdrLine.ReadDouble();

                          // The range is read before the vertices because it decides both how many
                          // vertices follow and where they are stored.
                          LineStart[i] = rdrLine.ReadInt32();
                          LineEnd[i] = rdrLine.ReadInt32();
                          // Example: LineStart = 10 and LineEnd = 14 read five vertices into slots
                          // 10 to 14. A LineEnd below LineStart reads none.
                          k1Cur = LineStart[i];
                          k2Cur = LineEnd[i];

                          for (int k = k1Cur; k <= k2Cur; k++)
                          {
                           nameLin[k] = rdrLine.ReadString();
                           LineX[k] = rdrLine.ReadDouble();
                           LineY[k] = rdrLine.ReadDouble();
                           LineZ[k] = rdrLine.ReadDouble();
                          }

                       }
                       }
                  }
                  catch (Exception ex) 
                  {
                      // Any read failure drops the whole set by resetting kLine. Slots already
                      // filled are not cleared.
                      kLine = 0;
                      Console.WriteLine("The Read operation failed as expected.");
                  }
                  finally
                  {
                      rdrLine.Close();
                      stream.Close();
                  }


           }


    }





 
 /// <summary>
 /// iParam 1 loads the item list and iParam 2 saves it. The format is a count kItemCoord followed
 /// by records at indices 1..kItemCoord, each made of two Int32 values (numSign, numItem) and three
 /// doubles (xItem, yItem, azItem). Both directions skip the record loop when the count is 0 or
 /// negative, so an empty list is a file holding only the count.
 /// </summary>
 public void ItemLoadKeep(int iParam, string fLineItem)
 {

     //------  Load ---------
     if (iParam == 1)
     {
         // Reset before the existence check, so a missing file means no items.
         kItemCoord = 0;

         if (File.Exists(fLineItem))
          {
                  FileStream stream = new FileStream(fLineItem, FileMode.Open, FileAccess.Read);
                  BinaryReader rdrItem = new BinaryReader(stream);
                  try
                   {
                       kItemCoord = rdrItem.ReadInt32();

                       if (kItemCoord > 0)
                       {
                           for (int k = 1; k <= kItemCoord; k++)
                           {
                               numSign[k] = rdrItem.ReadInt32();
                               numItem[k] = rdrItem.ReadInt32();
                               xItem[k] = rdrItem.ReadDouble();
                               yItem[k] = rdrItem.ReadDouble();
                               azItem[k] = rdrItem.ReadDouble();
                           }
                       }
                   }
                  catch (Exception ex) 
                  {
                      // A failed read leaves the list empty, though slots filled before the
                      // failure keep their values.
                      kItemCoord = 0;
                      Console.WriteLine("The Read operation failed as expected.");
                  }
                  finally
                  {
                      rdrItem.Close();
                      stream.Close();
                  }
          }
     }

     //------ Keep ----------
     if (iParam == 2)
     {
              // The old file is deleted so CreateNew can succeed; the count is then written even
              // when it is 0.
              if (File.Exists(fLineItem)) 
               { File.Delete(fLineItem); }
             FileStream streamItem = new FileStream(fLineItem, FileMode.CreateNew);
             BinaryWriter writItem = new BinaryWriter(streamItem);
                          
             writItem.Write(kItemCoord); 

             // This uses the same positive-count test as the loader, so the two stay in step for
             // empty lists.
             if (kItemCoord > 0)
             {
                 for (int k = 1; k <= kItemCoord; k++)
                 {
                     writItem.Write(numSign[k]);
                     writItem.Write(numItem[k]);
                     writItem.Write(xItem[k]);
                     writItem.Write(yItem[k]);
                     writItem.Write(azItem[k]);
                 }
             }
             writItem.Close();
             streamItem.Close();
     }

 }






  /// <summary>
  /// Writes the polyline set in the layout LineLoad reads: kLine, then for each line two Int32
  /// codes, five doubles, LineStart and LineEnd, and the vertices of that range. Each line's
  /// vertices follow directly after its own header, so their ranges can lie anywhere in the shared
  /// arrays. LineLoad puts them back at the same indices.
  /// </summary>
  public void KeepLine(string fCurLine)
  {

       int k1Cur = 0;
       int k2Cur = 0;

       // CreateNew requires that no file exists, hence the delete.
       if (File.Exists(fCurLine)) 
           { File.Delete(fCurLine); }
             FileStream streamLine = new FileStream(fCurLine, FileMode.CreateNew);
             BinaryWriter writLine = new BinaryWriter(streamLine);
                          
             writLine.Write(kLine);        

             // With kLine at 0 or below, the file holds only the count.
             if (kLine > 0)
             {

              for (int i = 1; i <= kLine; i++)
              {
                      writLine.Write(nLineCode[i]);      
                      writLine.Write(nLongRad[i]);
                      writLine.Write(sWidLine[i]);
                      writLine.Write(dstLine[i]);
                      writLine.Write(rRadLine[i]);
                      writLine.Write(xRadLine[i]);
                      writLine.Write(yRadLine[i]);

                      // The range must be written before its vertices, because LineLoad reads it
                      // first to know how many vertices follow and where they go.
                      writLine.Write(LineStart[i]);
                      writLine.Write(LineEnd[i]);
                      k1Cur = LineStart[i];
                      k2Cur = LineEnd[i];

                      for (int k = k1Cur; k <= k2Cur; k++)
                      {
                       writLine.Write(nameLin[k]);
                       writLine.Write(LineX[k]);
                       writLine.Write(LineY[k]);
                       writLine.Write(LineZ[k]);
                      }
              }
          }

           writLine.Close();
           streamLine.Close();


  }


  /// <summary>
  /// Loads triangulation points from fCurTriang. The format is a bounding box of four doubles, the
  /// count kTriang, then records at 1..kTriang, each an Int32 followed by x, y and z doubles. The
  /// bounding box goes into locals that are discarded; those reads are still needed to move the
  /// stream to the count.
  /// </summary>
  public void TriangInput(string fCurTriang)
  {
     // Zeroed first, so a missing file or a failed read leaves no points.
     kTriang = 0;

        if (File.Exists(fCurTriang))
          {
                  FileStream streamTriang = new FileStream(fCurTriang, FileMode.Open, FileAccess.Read);
                  BinaryReader rdrTriang = new BinaryReader(streamTriang);
                  try
                   {

                       double xminTr = rdrTriang.ReadDouble();
                       double yminTr = rdrTriang.ReadDouble();
                       double xmaxTr = rdrTriang.ReadDouble();
                       double ymaxTr = rdrTriang.ReadDouble();


                       kTriang = rdrTriang.ReadInt32();

                       for (int i = 1; i <= kTriang; i++)
                       {
                          nTre[i] = rdrTriang.ReadInt32();
                          xTre[i] = rdrTriang.ReadDouble();
                          yTre[i] = rdrTriang.ReadDouble();
                          zTre[i] = rdrTriang.ReadDouble();
                       }

                  }
                  catch (Exception ex) 
                  {
                      // On a read error the count returns to 0; values already stored in nTre,
                      // xTre, yTre and zTre stay as they are.
                      kTriang = 0;
                      Console.WriteLine("The Read operation failed as expected.");
                  }
                  finally
                  {
                      rdrTriang.Close();
                      streamTriang.Close();
                  }


         }





  }





   /// <summary>
   /// iParam 1 saves the vertex list and iParam 2 loads it. The format is kVertex followed by
   /// records at 1..kVertex, each a name string and x, y, z. Index 0 is neither written nor read.
   /// </summary>
   public void KeepLoadVertex(int iParam, string fCurVertex)
   {

        //---- Keep ----
        if (iParam == 1)
         {
             // Delete first, because CreateNew fails if the file is already present.
             if (File.Exists(fCurVertex)) 
               { File.Delete(fCurVertex); }
             FileStream streamVert = new FileStream(fCurVertex, FileMode.CreateNew);
             BinaryWriter writVert = new BinaryWriter(streamVert);
                          
             writVert.Write(kVertex);   

             for (int k = 1; k <= kVertex; k++)
             {
                      writVert.Write(nameVert[k]);
                      writVert.Write(xVert[k]);
                      writVert.Write(yVert[k]);
                      writVert.Write(zVert[k]);
             }


             writVert.Close();
             streamVert.Close();


        }                          
                        
      //--- Load -------

      if (iParam == 2)
      {
           // Reset before the existence check, so a missing file leaves no vertices.
           kVertex = 0;  
           if (File.Exists(fCurVertex)) 
           {
                FileStream streamVert = new FileStream(fCurVertex, FileMode.Open, FileAccess.Read);
                BinaryReader rdrVert = new BinaryReader(streamVert);
            
                // There is no catch here. A read error closes the file in finally and then
                // propagates, with kVertex already set from the header.
                try
                {
                kVertex = rdrVert.ReadInt32();

                for (int k = 1; k <= kVertex; k++)
                {
                         nameVert[k] = rdrVert.ReadString();
                         xVert[k] = rdrVert.ReadDouble();
                         yVert[k] = rdrVert.ReadDouble();
                         zVert[k] = rdrVert.ReadDouble();
                }

                }
                finally
                {
                 rdrVert.Close();
                 streamVert.Close();
                }
           }   
          
      }


   }




    /// <summary>
    /// Edits the contour file fileContour in one of three stages chosen by iParam. The file holds
    /// hSect and kCont, then for each contour a last index npntm0 with npntm0+1 xtd/ytd pairs, four
    /// doubles, three Int32 values ending with n00, and n00+1 xcn/ycn pairs. Stage 1 splits the
    /// contour whose vertex is nearest to (xSel, ySel), stage 2 removes that contour, and stage 3
    /// copies ftmpPoly back. xtd, ytd, xcn, ycn, xa and ya are caller-supplied buffers that must
    /// fit the largest contour.
    /// </summary>
    public void SplitContour(int iParam, ref int kCont, ref double hSect,  string fileContour, double xSel, 
        double ySel, out double xSplit, out double ySplit, 
        double xSpl, double ySpl, double[] xtd, double[] ytd, double[] xcn, double[] ycn, double[] xa, double[] ya,
       ref int kSplt, ref double[] xSplt, ref double[] ySplt)
    {
           int npntm0, k00, k01, n00;
           int kaset, ie, ib1, nm;
           int contSeparat, numberSeparat;
           double H00, y0max0, x0max0, y00;
           double dx1, dy1, dst1, dst0;

           // Outputs are zeroed so every early return leaves them defined; only stage 1 gives them
           // other values.
           xSplit  = 0.00;
           ySplit  = 0.00;



           // The wait cursor is set here and is not reset in this method.
           Cursor.Current = Cursors.WaitCursor;

           
          //  Find contour for splitting  1
           if (iParam == 1)
           {
               contSeparat = 0;
               numberSeparat = 0;
               // contSeparat will hold the 1-based contour number and numberSeparat the vertex
               // index of the nearest vertex so far. Any vertex closer than this large start
               // distance replaces the pair, and if none is closer contSeparat stays 0.
               dst0 = 9999999.9;
               kaset = 0;

             //  Контуры читаем полностью
             if (!File.Exists(fileContour)) return;  //   No contour
             FileStream streamLine = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
             BinaryReader rdrLine = new BinaryReader(streamLine);
               
                try
                 {
                     hSect = rdrLine.ReadDouble();
                     kCont = rdrLine.ReadInt32(); 

                    // The non-short-circuit | evaluates both tests. If both coordinates are
                    // exactly 0, the file is only read for hSect and kCont, and nothing is copied
                    // or written.
                    if (xSel!=0 | ySel!=0)
                    {
                                 // fileAdd receives a full copy of the contours, because
                                 // fileContour is deleted and rebuilt in the second pass and
                                 // cannot be read at the same time.
                                 if (File.Exists(fileAdd))
                                 {
                                   File.Delete(fileAdd);
                                 }
                                FileStream streamAdd = new FileStream(fileAdd, FileMode.CreateNew);
                                BinaryWriter writAdd = new BinaryWriter(streamAdd);
                                try
                                {
                      
                                writAdd.Write(hSect);
                                writAdd.Write(kCont); 

                       for (int k = 1; k <= kCont; k++)
                       {
                           // kaset counts contours from 1 so it can be compared with contSeparat
                           // on the second pass.
                           kaset = kaset + 1;
                           npntm0 = rdrLine.ReadInt32();
                           for (int i=0; i<=npntm0; i++)
                           {
                              xtd[i] = rdrLine.ReadDouble();
                              ytd[i] = rdrLine.ReadDouble();
                           }
                        
                                H00 = rdrLine.ReadDouble();
                                y0max0 = rdrLine.ReadDouble();
                                x0max0 = rdrLine.ReadDouble();
                                y00 = rdrLine.ReadDouble();
                                k00 = rdrLine.ReadInt32(); 
                                k01 = rdrLine.ReadInt32(); 
                                n00 = rdrLine.ReadInt32();  
                                for (int i=0; i<=n00; i++)
                                {
                                 xcn[i] = rdrLine.ReadDouble();
                                 ycn[i] = rdrLine.ReadDouble();

                                 // Only the xcn/ycn vertices are searched; the xtd/ytd block plays
                                 // no part. Because the comparison is strictly less-than, a tie
                                 // keeps the earlier vertex.
                                 dx1 = xcn[i] - xSel;
                                 dy1 = ycn[i] - ySel;
                                 dst1 = Math.Sqrt(dx1 * dx1 + dy1 * dy1);
                                 if (dst1 < dst0)
                                 {
                                     dst0 = dst1;
                                     contSeparat = kaset;
                                     numberSeparat = i;
                                 }
                                }

                                // Each record is copied unchanged, field for field, in the order
                                // it was read.
                                writAdd.Write(npntm0);
                                for (int i = 0; i <= npntm0; i++)
                                {
                                    writAdd.Write(xtd[i]);
                                    writAdd.Write(ytd[i]);
                                }

                                writAdd.Write(H00);
                                writAdd.Write(y0max0);
                                writAdd.Write(x0max0);
                                writAdd.Write(y00);

                                writAdd.Write(k00);
                                writAdd.Write(k01);
                            
                                writAdd.Write(n00);               
                                for (int i = 0; i <= n00; i++)
                                {
                                    writAdd.Write(xcn[i]);
                                    writAdd.Write(ycn[i]);
                                }

                        }


                                }
                                finally
                                {
                       writAdd.Close();
                       streamAdd.Close();
                                }

                     }

                 } 
                 catch (Exception ex) 
                  {
                      // On failure the method returns before fileContour is touched. The finally
                      // block still closes the reader.
                      Console.WriteLine("The Read operation failed as expected.");
                      return;
                  }
                  finally
                  {
                      rdrLine.Close();
                      streamLine.Close();   //  End contour
                  }

                 // With no point picked, fileContour is unchanged, though hSect and kCont have
                 // still been updated through the ref parameters.
                 if (xSel == 0 & ySel == 0) return;

            //- - - - - Selected point---------------  
                 if (!File.Exists(fileAdd)) return;

               // The second pass reads the snapshot and writes a new fileContour declaring one
               // more contour than before, because the selected contour is written as two pieces.
               FileStream streamAdd2 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
               BinaryReader rdrAdd = new BinaryReader(streamAdd2);
               hSect = rdrAdd.ReadDouble();
               kCont = rdrAdd.ReadInt32();

               if (File.Exists(fileContour))
               {
                 File.Delete(fileContour);
               }
                FileStream streamAdd01 = new FileStream(fileContour, FileMode.CreateNew);
                BinaryWriter writAdd01 = new BinaryWriter(streamAdd01);

                writAdd01.Write(hSect);
                writAdd01.Write(kCont+1); 


             kaset = 0;
             for (int k = 1; k <= kCont; k++)
             {
                     kaset = kaset + 1;
                     npntm0 = rdrAdd.ReadInt32();
                     for (int i=0; i<=npntm0; i++)
                     {
                        xtd[i] = rdrAdd.ReadDouble();
                        ytd[i] = rdrAdd.ReadDouble();
                     }
                     H00 = rdrAdd.ReadDouble();
                     y0max0 = rdrAdd.ReadDouble();
                     x0max0 = rdrAdd.ReadDouble();
                     y00 = rdrAdd.ReadDouble();
                     k00 = rdrAdd.ReadInt32(); 
                     k01 = rdrAdd.ReadInt32(); 
                     n00 = rdrAdd.ReadInt32();  
                     for (int i=0; i<= n00; i++)
                     {
                      xcn[i] = rdrAdd.ReadDouble();
                      ycn[i] = rdrAdd.ReadDouble();
                     }

              // Every contour other than the selected one is copied verbatim.
              if (kaset != contSeparat)
              {
                 writAdd01.Write(npntm0);
                 for (int i = 0; i <= npntm0; i++)
                                {
                                    writAdd01.Write(xtd[i]);
                                    writAdd01.Write(ytd[i]);
                                }

                                writAdd01.Write(H00);
                                writAdd01.Write(y0max0);
                                writAdd01.Write(x0max0);
                                writAdd01.Write(y00);

                                writAdd01.Write(k00);
                                writAdd01.Write(k01);
                            
                                writAdd01.Write(n00);               
                                for (int i = 0; i <= n00; i++)
                                {
                                    writAdd01.Write(xcn[i]);
                                    writAdd01.Write(ycn[i]);
                                }

              }

              else if (kaset == contSeparat)
             {

                 // The returned split point is the nearest vertex itself, not an interpolated
                 // position.
                 xSplit = xcn[numberSeparat];
                 ySplit = ycn[numberSeparat];

                 // For both pieces, the three header doubles after H00 and the two Int32 values
                 // before the vertex count are reset to 0. The npntm0/xtd/ytd block and H00 are
                 // repeated in each piece.
                 y0max0 = 0;
                 k00 = 0;
                 k01 = 0;
                 x0max0 = 0;
                 y00 = 0;

              // Pass 1 takes vertices 0..numberSeparat and pass 2 takes numberSeparat..n00, so the
              // split vertex ends both pieces. Example: n00 = 9 and numberSeparat = 4 give a first
              // piece with ie = 4 (five vertices) and a second with ie = 5 (six vertices).
              ib1 = 1;
              while (ib1 <= 2)
              {
                 ie = -1;
                 if (ib1 == 1)
                 {
                     for (int i = 0; i <= numberSeparat; i++)
                     {
                         ie = ie + 1;
                         xa[ie] = xcn[i];
                         ya[ie] = ycn[i];
                     }
                 }

                 if (ib1 == 2)
                 {

                     for (int i = numberSeparat; i <= n00; i++)
                     {
                         ie = ie + 1;
                         xa[ie] = xcn[i];
                         ya[ie] = ycn[i];
                     }
                 }

                  writAdd01.Write(npntm0);
                 for (int i = 0; i <= npntm0; i++)
                                {
                                    writAdd01.Write(xtd[i]);
                                    writAdd01.Write(ytd[i]);
                                }

                                writAdd01.Write(H00);
                                writAdd01.Write(y0max0);
                                writAdd01.Write(x0max0);
                                writAdd01.Write(y00);

                                writAdd01.Write(k00);
                                writAdd01.Write(k01);
                            
                                // ie is the last index, written in the slot n00 normally occupies,
                                // so readers loop 0..ie inclusive.
                                writAdd01.Write(ie);               
                                for (int i = 0; i <= ie; i++)
                                {
                                    writAdd01.Write(xa[i]);
                                    writAdd01.Write(ya[i]);
                                }


                ib1=ib1+1;
              }

            }


        }

        // Both files are closed only after all contours have been copied; the new fileContour is
        // complete at this point.
        rdrAdd.Close();
        streamAdd2.Close();

        writAdd01.Close();
        streamAdd01.Close();

              }   // iParam =1



           //  Find selected contour     2
           if (iParam == 2)
           {
               // Stage 2 repeats the nearest-vertex search of stage 1, but here it runs even when
               // the picked point is (0, 0).
               contSeparat = 0;
               numberSeparat = 0;
               dst0 = 9999999.9;
               kaset = 0;

             //  Контуры читаем полностью
             if (!File.Exists(fileContour)) return;  //   Нет контура
             FileStream streamLine = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
             BinaryReader rdrLine = new BinaryReader(streamLine);
             try
             {

                    hSect = rdrLine.ReadDouble();
                    kCont = rdrLine.ReadInt32(); 

                    // ftmpPoly receives an unchanged copy of every contour. Stage 2 rebuilds
                    // fileContour from it, and stage 3 later copies it back.
                    if (File.Exists(ftmpPoly))
                    {
                      File.Delete(ftmpPoly);
                    }
                    FileStream streamT = new FileStream(ftmpPoly, FileMode.CreateNew);
                    BinaryWriter writT = new BinaryWriter(streamT);
                    try
                    {
                      
                    writT.Write(hSect);
                    writT.Write(kCont); 

                    for (int k = 1; k <= kCont; k++)
                    {
                           // kaset starts at 0 before this loop, so contour numbers match those
                           // used when rebuilding below.
                           kaset = kaset + 1;
                           npntm0 = rdrLine.ReadInt32();
                           for (int i = 0; i <= npntm0; i++)
                           {
                              xtd[i] = rdrLine.ReadDouble();
                              ytd[i] = rdrLine.ReadDouble();
                           }
                      
                            H00 = rdrLine.ReadDouble();
                            y0max0 = rdrLine.ReadDouble();
                            x0max0 = rdrLine.ReadDouble();
                            y00 = rdrLine.ReadDouble(); 

                            k00 = rdrLine.ReadInt32(); 
                            k01 = rdrLine.ReadInt32(); 
                            n00 = rdrLine.ReadInt32(); 
                            for (int i = 0; i <= n00; i++)
                            {
                                          xcn[i] = rdrLine.ReadDouble();
                                          ycn[i] = rdrLine.ReadDouble();

                                          // The distance is measured to every xcn/ycn vertex of
                                          // every contour; a strict less-than keeps the first of
                                          // equal distances.
                                          dx1 = xcn[i] - xSel;
                                          dy1 = ycn[i] - ySel;
                                          dst1 = Math.Sqrt(dx1 * dx1 + dy1 * dy1);
                                          if (dst1 < dst0)
                                          {
                                              dst0 = dst1;
                                              contSeparat = kaset;
                                              numberSeparat = i;
                                          }
                            }



                                writT.Write(npntm0);
                                 for (int i = 0; i <= npntm0; i++)
                                {
                                    writT.Write(xtd[i]);
                                    writT.Write(ytd[i]);
                                }
                                writT.Write(H00);
                                writT.Write(y0max0);
                                writT.Write(x0max0);
                                writT.Write(y00);

                                writT.Write(k00);
                                writT.Write(k01);
                               
                                writT.Write(n00);               
                                for (int i = 0; i <= n00; i++)
                                {
                                    writT.Write(xcn[i]);
                                    writT.Write(ycn[i]);
                                }

                    }

                    }
                    finally
                    {
                    writT.Close();
                    streamT.Close();
                    }

             }
             finally
             {
                    rdrLine.Close();
                    streamLine.Close();   //  Конец чтения контура
             }

               if (!File.Exists(ftmpPoly)) return;


               // Rewrites fileContour declaring kCont - 1 contours. Every contour except number
               // contSeparat is copied, and that contour's vertices are kept in xa/ya instead.
               FileStream stream2 = new FileStream(ftmpPoly, FileMode.Open, FileAccess.Read);
               BinaryReader rdrT = new BinaryReader(stream2);

               hSect = rdrT.ReadDouble();
               kCont = rdrT.ReadInt32();

                if (File.Exists(fileContour))
               {
                 File.Delete(fileContour);
               }
               FileStream streamAdd = new FileStream(fileContour, FileMode.CreateNew);
              BinaryWriter writAdd = new BinaryWriter(streamAdd);

               writAdd.Write(hSect);
               writAdd.Write(kCont - 1); 


             kaset = 0;
             // ie stays 0 when no contour matches, which skips the split-point cleanup below.
             ie = 0;
             for (int k = 1; k <= kCont; k++)
             {
                     kaset = kaset + 1;
                     npntm0 = rdrT.ReadInt32();
                     for (int i = 0; i <= npntm0; i++)
                     {
                        xtd[i] = rdrT.ReadDouble();
                        ytd[i] = rdrT.ReadDouble();
                     }
     
                     H00 = rdrT.ReadDouble();
                     y0max0 = rdrT.ReadDouble();
                     x0max0 = rdrT.ReadDouble();
                     y00 = rdrT.ReadDouble();

                     k00 = rdrT.ReadInt32(); 
                     k01 = rdrT.ReadInt32(); 
                     n00 = rdrT.ReadInt32(); 
                     for (int i = 0; i <= n00; i++)
                     {
                      xcn[i] = rdrT.ReadDouble();
                      ycn[i] = rdrT.ReadDouble();
                     }

              // ie keeps the last vertex index of the removed polygon so its two ends, xa[0] and
              // xa[ie], can be compared with the split points.
              if (kaset == contSeparat)
              {
                 ie = n00;                                                       //  Исключаем полигон с выделенной точкой для записи
                 for (int i = 0; i <= n00; i++)
                 {
                            xa[i] = xcn[i];
                            ya[i] = ycn[i]; 
                 }
              }
               else
              {
                  writAdd.Write(npntm0);
                                for (int i = 0; i <= npntm0; i++)
                                {
                                    writAdd.Write(xtd[i]);
                                    writAdd.Write(ytd[i]);
                                }
                                writAdd.Write(H00);
                                writAdd.Write(y0max0);
                                writAdd.Write(x0max0);
                                writAdd.Write(y00);

                                writAdd.Write(k00);
                                writAdd.Write(k01);
                                writAdd.Write(n00);
                                for (int i = 0; i <= n00; i++)
                                {
                                    writAdd.Write(xcn[i]);
                                    writAdd.Write(ycn[i]);
                                }
              }




            }

             rdrT.Close();
             stream2.Close();

             writAdd.Close();
             streamAdd.Close();


           // When split points exist and the removed polygon has more than one vertex, the split
           // point nearest to either end of that polygon is found and dropped. The & evaluates
           // both tests.
           if (kSplt > 0 & ie>0)
                  {
                                   dst0 = 9999999.9;
                                   nm = 0;

                        // Both endpoints are measured against the same running minimum, so nm ends
                        // as the split point with the single shortest distance to either end.
                        for (int nt = 1; nt <= kSplt; nt++)
                                    {
                                      dx1 = xSplt[nt] - xa[0];
                                      dy1 = ySplt[nt] - ya[0];
                                      dst1 = Math.Sqrt((dx1 * dx1 + dy1 * dy1));
                                      if (dst1 < dst0)
                                      {
                                          dst0 = dst1;
                                          nm = nt;
                                      }

                                      dx1 = xSplt[nt] - xa[ie];
                                      dy1 = ySplt[nt] - ya[ie];
                                      dst1 = Math.Sqrt((dx1 * dx1 + dy1 * dy1));
                                      if (dst1 < dst0)
                                      {
                                          dst0 = dst1;
                                          nm = nt;
                                      }

                                    }


                        // Compaction keeps the 1-based order. With kSplt = 3 and nm = 2, entry 3
                        // moves to slot 2 and kSplt becomes 2. If nm stayed 0 because no distance
                        // beat the start value, all entries are kept and the count is unchanged.
                        ie = 0;
                         for (int nt = 1; nt <= kSplt; nt++)
                         {
                             if (nt != nm)
                             {
                                 ie = ie + 1;
                                 xSplt[ie] = xSplt[nt];
                                 ySplt[ie] = ySplt[nt];
                             }
                         }
                         kSplt = ie;
              }//  kSplt

              }   //  iParam=2



              //  Find splitting point      3
              if (iParam == 3)
              {

                  // Reset again so this stage reports no split point.
                  xSplit = 0;
                  ySplit = 0;

                 // This stage needs the copy that stage 2 writes; without it the method returns
                 // and fileContour is left as it is.
                 if (!File.Exists(ftmpPoly)) return;

               // Copies every contour from ftmpPoly back into fileContour unchanged, keeping the
               // original count. This undoes a stage-2 removal.
               FileStream stream3 = new FileStream(ftmpPoly, FileMode.Open, FileAccess.Read);
               BinaryReader rdrFly = new BinaryReader(stream3);

               hSect = rdrFly.ReadDouble();
               kCont = rdrFly.ReadInt32();

               if (File.Exists(fileContour))
               {
                 File.Delete(fileContour);
               }
               FileStream streamAdd = new FileStream(fileContour, FileMode.CreateNew);
              BinaryWriter writAdd = new BinaryWriter(streamAdd);

               writAdd.Write(hSect);
               writAdd.Write(kCont); 


                    kaset = 0;

                    for (int k = 1; k <= kCont; k++)
                    {
                    
                           kaset = kaset + 1;
                           npntm0 = rdrFly.ReadInt32();
                           for (int i = 0; i <= npntm0; i++)
                           {
                              xtd[i] = rdrFly.ReadDouble();
                              ytd[i] = rdrFly.ReadDouble();
                           }
                      
                            H00 = rdrFly.ReadDouble();
                            y0max0 = rdrFly.ReadDouble();
                            x0max0 = rdrFly.ReadDouble();
                            y00 = rdrFly.ReadDouble();
                            k00 = rdrFly.ReadInt32(); 
                            k01 = rdrFly.ReadInt32(); 
                            n00 = rdrFly.ReadInt32(); 
                            for (int i = 0; i <= n00; i++)
                            {
                                          xcn[i] = rdrFly.ReadDouble();
                                          ycn[i] = rdrFly.ReadDouble();
                            }

                       
                            {
                                writAdd.Write(npntm0);
                                for (int i = 0; i <= npntm0; i++)
                                {
                                    writAdd.Write(xtd[i]);
                                    writAdd.Write(ytd[i]);
                                }
                                writAdd.Write(H00);
                                writAdd.Write(y0max0);
                                writAdd.Write(x0max0);
                                writAdd.Write(y00);

                                writAdd.Write(k00);
                                writAdd.Write(k01);
                                writAdd.Write(n00);
                                for (int i = 0; i <= n00; i++)
                                {
                                    writAdd.Write(xcn[i]);
                                    writAdd.Write(ycn[i]);
                                }
                            }

                    }

                rdrFly.Close();
                stream3.Close();

                writAdd.Close();
                streamAdd.Close();



              }


               
   }   
   





    /// <summary>
    /// iParam 1 saves the grid settings in fInfoGrid and iParam 2 loads them. The format is four
    /// doubles (shagGrid, RelativeScale, sSech, tolGrid), then kxGrid with xGrid[1..kxGrid], then
    /// kyGrid with yGrid[1..kyGrid]. A row of grid values is stored only when its count exceeds 1,
    /// and the loader applies the same test, so a count of 0 or 1 is saved as the count alone. For
    /// example, kxGrid = 1 writes one Int32 and no xGrid value. Changing either test without the
    /// other shifts every later field.
    /// </summary>
    public void KeepLoadInfoGrid(int iParam )
    {
   
        if (iParam == 1)
         {
             // Deleted first because CreateNew throws when the file exists.
             if (File.Exists(fInfoGrid))
               { File.Delete(fInfoGrid); }
             FileStream streamGrid = new FileStream(fInfoGrid, FileMode.CreateNew);
             BinaryWriter writGrid = new BinaryWriter(streamGrid);


             writGrid.Write(shagGrid);
             writGrid.Write(RelativeScale);
             writGrid.Write(sSech);
             writGrid.Write(tolGrid);


             writGrid.Write(kxGrid);
             if (kxGrid > 1)
             {
                 for (int k = 1; k <= kxGrid; k++)
                 {
                     writGrid.Write(xGrid[k]);
                 }
             }


             writGrid.Write(kyGrid);
             if (kyGrid > 1)
             {
                 for (int k = 1; k <= kyGrid; k++)
                 {
                     writGrid.Write(yGrid[k]);
                 }
             }

            
             writGrid.Close();
             streamGrid.Close();


        }

        if (iParam == 2)
        {
            // Every setting is cleared before the existence check, so a missing file leaves zero
            // counts and zero settings.
            kxGrid=0;
            kyGrid=0;

            shagGrid = 0;
            RelativeScale = 0;
            sSech = 0;
            tolGrid=0; 
              

             if (File.Exists(fInfoGrid)) 
           {
                FileStream streamGrid = new FileStream(fInfoGrid, FileMode.Open, FileAccess.Read);
                BinaryReader rdrGrid = new BinaryReader(streamGrid);
            
                // There is no catch here. A read error closes the file in finally and then reaches
                // the caller, with the settings read so far already assigned.
                try
                {
                 shagGrid = rdrGrid.ReadDouble();
                 RelativeScale = rdrGrid.ReadDouble();
                 sSech = rdrGrid.ReadDouble();
                 tolGrid = rdrGrid.ReadDouble();

                 kxGrid = rdrGrid.ReadInt32();
                // The same greater-than-1 test as the writer; a single x value would otherwise be
                // read from where kyGrid is stored.
                if (kxGrid > 1)
                {
                    for (int k = 1; k <= kxGrid; k++)
                    {
                        xGrid[k] = rdrGrid.ReadDouble();
                    }
                }

                kyGrid = rdrGrid.ReadInt32();
                if (kyGrid > 1)
                {
                    for (int k = 1; k <= kyGrid; k++)
                    {
                        yGrid[k] = rdrGrid.ReadDouble();
                    }
                }



                }
                finally
                {
                 rdrGrid.Close();
                 streamGrid.Close();
                }
           }

        }


    }







    }


}
