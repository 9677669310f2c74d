/*
 * Orients a stereo model against ground control, recomputes its points by forward intersection,
 * keeps the result with the smaller misfit, and merges the kept model into a terrain file. It also
 * lays out legend cell grids. ModelOrient writes the matched control points to fGeoModel, writes a
 * model to fileModel, and stores its misfit in slot 1 of ToleranceDx, ToleranceDy and ToleranceDz.
 * InsertModel runs after it: it reads fGeoModel, stores its own misfit in slot 2, and rewrites
 * fileModel only when its misfit is not larger. MergeDtm copies fileModel into fbaseDtm, and all
 * three share the xMod1…zMod2 extent and the 1-based arrays.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
   public partial class MyClass
   {
      //! Model minimum X
      double xMod1;

      //! Model minimum Y
      double yMod1;

      //! Model minimum Z
      double zMod1;

      //! Model maximum X
      double xMod2;

      //! Model maximum Y
      double yMod2;

      //! Model maximum Z
      double zMod2;

      /** \brief run absolute orientation model relative of base points
         \param[in] iCond   0 - OK, !=0 error
      */
      public void ModelOrient(out int iCond)
      {
         // Every return below leaves iCond at 0. Slot 1 of the tolerances is zeroed here and stays
         // 0 unless the run reaches the misfit sums near the end, and InsertModel compares against
         // that slot.
         iCond = 0;
         ToleranceDx[1] = 0;
         ToleranceDy[1] = 0;
         ToleranceDz[1] = 0;

         int i, j;
         int kGeo = 0;           //number of base

         // read toponym point coordinates XYZ
         int kBlock, kFoto, idxBase;

         // Ground file layout is an Int32 count, then a length-prefixed name and X, Y, Z doubles
         // for each point. Points are stored from index 1, so geoName and GeoX..GeoZ need count+1
         // slots. A missing file leaves kGeo at 0, which ends the method.
         if (File.Exists(fileGeo) == true)
         {
            FileStream fileStreamGeo = new FileStream(fileGeo, FileMode.Open, FileAccess.Read);
            BinaryReader binReaderGeo = new BinaryReader(fileStreamGeo);
            try
            {
               // If the file ends early, the catch writes a console line and keeps whatever was
               // read, while kGeo still holds the count stated in the file.
               kGeo = binReaderGeo.ReadInt32();

               for (i = 1; i <= kGeo; ++i)
               {
                  geoName[i] = binReaderGeo.ReadString();
                  GeoX[i] = binReaderGeo.ReadDouble();
                  GeoY[i] = binReaderGeo.ReadDouble();
                  GeoZ[i] = binReaderGeo.ReadDouble();
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamGeo.Close();
               binReaderGeo.Close();
            }
         }

         if (kGeo == 0)
            return;

         kBlock = 0;
         FileStream fileStreamBlock;
         BinaryReader binReaderBlock;

         // Block file layout is six doubles for the extent, in the order min X, min Y, max X, max
         // Y, min Z, max Z, then a count and named X, Y, Z points. The extent goes to xmin, ymin,
         // xmax, ymax, zmin and zmax.
         if (File.Exists(aeroBlock))
         {
            fileStreamBlock = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
            binReaderBlock = new BinaryReader(fileStreamBlock);
            try
            {
               xmin = binReaderBlock.ReadDouble();
               ymin = binReaderBlock.ReadDouble();
               xmax = binReaderBlock.ReadDouble();
               ymax = binReaderBlock.ReadDouble();
               zmin = binReaderBlock.ReadDouble();
               zmax = binReaderBlock.ReadDouble();

               kBlock = binReaderBlock.ReadInt32();
               for (i = 1; i <= kBlock; ++i)
               {
                  blockName[i] = binReaderBlock.ReadString();
                  xBlock[i] = binReaderBlock.ReadDouble();
                  yBlock[i] = binReaderBlock.ReadDouble();
                  zBlock[i] = binReaderBlock.ReadDouble();
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamBlock.Close();
               binReaderBlock.Close();
            }
         }

         if (kBlock == 0)
            return;

         kFoto = 0;
         FileStream fileStreamFoto;
         BinaryReader binReaderFoto;

         if (File.Exists(fotoModel))
         {
            fileStreamFoto = new FileStream(fotoModel, FileMode.Open, FileAccess.Read);
            binReaderFoto = new BinaryReader(fileStreamFoto);
            try
            {
               // The photo model file starts with four Int32 values that this method skips. Only
               // the count and the named points after them are used.
               binReaderFoto.ReadInt32();
               binReaderFoto.ReadInt32();
               binReaderFoto.ReadInt32();
               binReaderFoto.ReadInt32();
               kFoto = binReaderFoto.ReadInt32();

               for (i = 1; i <= kFoto; ++i)
               {
                  fotoName[i] = binReaderFoto.ReadString();
                  xFoto[i] = binReaderFoto.ReadDouble();
                  yFoto[i] = binReaderFoto.ReadDouble();
                  zFoto[i] = binReaderFoto.ReadDouble();
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamFoto.Close();
               binReaderFoto.Close();
            }
         }

         if (kFoto == 0)
            return;

         // Builds the target list in photo-point order: for each photo point, the first block
         // point with the same name becomes a target. Block names containing '-' never match.
         // Example: photo points A, B, C with block points A, 1-2, C give targets A and C, so
         // idxBase is 2.
         idxBase = 0;
         for (i = 1; i <= kFoto; ++i)
         {
            for (j = 1; j <= kBlock; ++j)
            {
               if (blockName[j].IndexOf('-') > -1)
                  continue;

               if (blockName[j] == fotoName[i])
               {
                  ++idxBase;
                  tarName[idxBase] = blockName[j];
                  TargetX[idxBase] = xBlock[j];
                  TargetY[idxBase] = yBlock[j];
                  TargetZ[idxBase] = zBlock[j];
                  break;
               }
            }
         }

         // At least four matched targets are needed. With fewer, the method ends before any file
         // is written.
         if (idxBase < 4)
            return;

         // Overrides target coordinates by name from the ground file, where a zero coordinate
         // counts as absent. X and Y are taken together only when both are nonzero, and Z is taken
         // on its own when nonzero. The inner loop does not break, so if a name appears twice in
         // the ground file the later entry wins.
         if (idxBase > 0 && kGeo > 0)
         {
            for (i = 1; i <= idxBase; ++i)
            {
               for (j = 1; j <= kGeo; ++j)
               {
                  if (tarName[i] == geoName[j])
                  {
                     if (GeoX[j] != 0 & GeoY[j] != 0)
                     {
                        TargetX[i] = GeoX[j];
                        TargetY[i] = GeoY[j];
                     }
                     if (GeoZ[j] != 0)
                        TargetZ[i] = GeoZ[j];
                  }
               }
            }
         }

         // fGeoModel is rebuilt in the ground-file layout, and InsertModel reads it back as its
         // control points. Its old contents are gone even if the orientation below ends early.
         if (File.Exists(fGeoModel))
            File.Delete(fGeoModel);
         FileStream fileStreamGeoModel = new FileStream(fGeoModel, FileMode.CreateNew);
         BinaryWriter binWriterGeoModel = new BinaryWriter(fileStreamGeoModel);

         binWriterGeoModel.Write(idxBase);

         for (i = 1; i <= idxBase; ++i)
         {
            binWriterGeoModel.Write(tarName[i]);
            binWriterGeoModel.Write(TargetX[i]);
            binWriterGeoModel.Write(TargetY[i]);
            binWriterGeoModel.Write(TargetZ[i]);
         }
         fileStreamGeoModel.Close();
         binWriterGeoModel.Close();

         // aerial photo orientation
         int kPnt;       // point number, index of PhotoBase

         // AbsOrient receives the targets and photo points and returns kPnt, the number of points
         // left in nameFin, FinalLineX, FinalLineY and zFin. Those arrays are refined by the
         // calls below and written to fileModel. A kPnt of 0 ends the method with slot 1 of the
         // tolerances still 0.
         BorderPointMerger.AbsOrient(idxBase, tarName, TargetX, TargetY, TargetZ, kFoto, fotoName, xFoto, yFoto, zFoto, ref tmpName1,
             ref e1Photo, ref e2Photo, ref tmpName2, ref xBase, ref yBase, ref zBase, out kPnt,
             ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin);

         if (kPnt == 0)
            return;

         // polynom transformation
         BorderPointMerger.Polynom(1, idxBase, tarName, TargetX, TargetY, TargetZ, kPnt, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo,
            ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);
         // Both Polynom calls pass the same ref arrays. The second call therefore receives
         // whatever the first left in nameFin, FinalLineX, FinalLineY, zFin and the angle
         // arrays.
         BorderPointMerger.Polynom(3, idxBase, tarName, TargetX, TargetY, TargetZ, kPnt, ref nameFin, ref FinalLineX, ref FinalLineY, ref zFin, ref e1Photo, ref e2Photo, ref e3Photo,
            ref xBase, ref yBase, ref zBase, ref xsPhoto, ref ysPhoto, ref zsPhoto, ref xAdd, ref yAdd);

         //difference XYZ
         BorderPointMerger.DifCoord(idxBase, tarName, TargetX, TargetY, TargetZ, kPnt, nameFin, FinalLineX, FinalLineY, zFin, out idxBase, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

         // DifCoord returns its count through idxBase, replacing the number of matched targets.
         // From here idxBase counts the entries left in xBase, yBase and zBase, and 0 ends the
         // method.
         if (idxBase == 0)
            return;

         double summerx, summery, summerz;
         summerx = 0;
         summery = 0;
         summerz = 0;

         // The misfit for each axis is the sum of the absolute values left by DifCoord. Example: x
         // entries 0.2, -0.3 and 0.1 give summerx 0.6.
         if (idxBase > 0)
         {
            for (i = 1; i <= idxBase; ++i)
            {
               summerx += Math.Abs(xBase[i]);
               summery += Math.Abs(yBase[i]);
               summerz += Math.Abs(zBase[i]);
            }

            // A zero sum becomes 0.00001, so a perfect fit still leaves a positive value in slot
            // 1. This keeps it distinct from the 0 left by an early return, and InsertModel's
            // comparison relies on that difference.
            if (summerx == 0)
               summerx = 0.00001;
            if (summery == 0)
               summery = 0.00001;
            if (summerz == 0)
               summerz = 0.00001;
         }

         ToleranceDx[1] = summerx;
         ToleranceDy[1] = summery;
         ToleranceDz[1] = summerz;

         // delete R-links
         kBlock = 0;
         // Drops every point whose name contains '-', compacting the arrays in place with kBlock
         // reused as the write index. Example: nameFin A, 3-4, B becomes A, B with kPnt 2. Both
         // the extent and fileModel use only the remaining points.
         for (i = 1; i <= kPnt; ++i)
         {
            if (nameFin[i].IndexOf('-') > -1)
               continue;

            ++kBlock;
            nameFin[kBlock] = nameFin[i];
            FinalLineX[kBlock] = FinalLineX[i];
            FinalLineY[kBlock] = FinalLineY[i];
            zFin[kBlock] = zFin[i];
         }
         kPnt = kBlock;

         // Minimum trackers start at 9.9999999e6 and maximum trackers at its negative, so the
         // first point sets both. If filtering left no points, these starting values are what gets
         // written as the extent.
         xMod1 = 9.9999999e6;
         yMod1 = xMod1;
         xMod2 = -xMod1;
         yMod2 = -yMod1;
         zMod1 = xMod1;
         zMod2 = -xMod1;
         for (i = 1; i <= kPnt; ++i)
         {
            if (FinalLineX[i] < xMod1)
               xMod1 = FinalLineX[i];
            if (FinalLineX[i] > xMod2)
               xMod2 = FinalLineX[i];
            if (FinalLineY[i] < yMod1)
               yMod1 = FinalLineY[i];
            if (FinalLineY[i] > yMod2)
               yMod2 = FinalLineY[i];
            if (zFin[i] < zMod1)
               zMod1 = zFin[i];
            if (zFin[i] > zMod2)
               zMod2 = zFin[i];
         }

         // fileModel layout is the model's left and right photo numbers, then the extent as min X,
         // min Y, max X, max Y, min Z, max Z, then a count and named X, Y, Z points. InsertModel
         // writes the same layout, and MergeDtm reads it.
         if (File.Exists(fileModel))
            File.Delete(fileModel);
         FileStream fileStreamModel = new FileStream(fileModel, FileMode.CreateNew);
         BinaryWriter binWriterModel = new BinaryWriter(fileStreamModel);

         binWriterModel.Write(modLeft[1]);
         binWriterModel.Write(modRight[1]);

         binWriterModel.Write(xMod1);
         binWriterModel.Write(yMod1);
         binWriterModel.Write(xMod2);
         binWriterModel.Write(yMod2);
         binWriterModel.Write(zMod1);
         binWriterModel.Write(zMod2);

         binWriterModel.Write(kPnt);
         for (i = 1; i <= kPnt; ++i)
         {
            binWriterModel.Write(nameFin[i]);
            binWriterModel.Write(FinalLineX[i]);
            binWriterModel.Write(FinalLineY[i]);
            binWriterModel.Write(zFin[i]);
         }
         fileStreamModel.Close();
         binWriterModel.Close();
      }

      /** \brief compute single stereo model points by forward intersection

         \param[in] iCond  0 - OK, !=0 - error
      */
      public void InsertModel(out int iCond)
      {
         // iCond becomes -1 in three cases only: missing orientation data, more than one model in
         // the strip data, or a model photo absent from the orientation data. Every other return
         // leaves 0, including when the intersection result is not kept.
         iCond = 0;
         int i, k, nBase, nToner, iStrip, iLeft, iRight, kOrient, kLeft, kRight;
         int numPointStrip = 0;
         double x1 = 0, yc1 = 0, zc1 = 0, x2 = 0, yc2 = 0, zc2 = 0, phi1 = 0, omg1 = 0, kap1 = 0, phi2 = 0, omg2 = 0, kap2 = 0;
         double xmove = 0, ymove = 0, tmpi, tmpo, tmpx, tmpy, tmpz, focus = 0;
         int kVariant = 0;
         ToleranceDx[2] = 0;
         ToleranceDy[2] = 0;
         ToleranceDz[2] = 0;

         kOrient = 0;

         // check existing orientation data
         if (File.Exists(fbaseOrient) == false)
         {
            System.Windows.Forms.MessageBox.Show("Orientation Data is absent", "Insert Model",
               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            iCond = -1;
            return;
         }

         // read XYZ photocenters
         if (File.Exists(fbaseOrient))
         {
            FileStream fileStreamOrient = new FileStream(fbaseOrient, FileMode.Open, FileAccess.Read);
            BinaryReader binReaderOrient = new BinaryReader(fileStreamOrient);
            try
            {
               // Orientation file layout is a count, then for each photo its number, focal length,
               // xo, yo, the centre X, Y, Z, three values later passed as phi, omg and kap, a
               // variant code, and X and Y shift values.
               kOrient = binReaderOrient.ReadInt32();
               for (i = 1; i <= kOrient; ++i)
               {
                  numPhoto[i] = binReaderOrient.ReadInt32();
                  focPhoto[i] = binReaderOrient.ReadDouble();
                  xoPhoto[i] = binReaderOrient.ReadDouble();
                  yoPhoto[i] = binReaderOrient.ReadDouble();
                  xsPhoto[i] = binReaderOrient.ReadDouble();
                  ysPhoto[i] = binReaderOrient.ReadDouble();
                  zsPhoto[i] = binReaderOrient.ReadDouble();
                  e1Photo[i] = binReaderOrient.ReadDouble();
                  e2Photo[i] = binReaderOrient.ReadDouble();
                  e3Photo[i] = binReaderOrient.ReadDouble();
                  iVariantPhoto[i] = binReaderOrient.ReadInt32();
                  xMovePhoto[i] = binReaderOrient.ReadDouble();
                  yMovePhoto[i] = binReaderOrient.ReadDouble();
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamOrient.Close();
               binReaderOrient.Close();
            }
         }

         // read the adjustment data of model strip
         nToner = 0;
         // Strip file layout is a strip count, then an Int32 model count and an Int64 camera
         // number for each strip. nToner sums the model counts. A total above one stops the insert
         // with iCond -1, while a missing file leaves the sum at 0 and lets it continue.
         if (File.Exists(modelStrip))
         {
            FileStream fileStreamStrip = new FileStream(modelStrip, FileMode.Open, FileAccess.Read);
            BinaryReader binReaderStrip = new BinaryReader(fileStreamStrip);

            try
            {
               iStrip = binReaderStrip.ReadInt32();
               for (i = 1; i <= iStrip; ++i)
               {
                  kModelStrip[i] = binReaderStrip.ReadInt32();
                  numCamera[i] = binReaderStrip.ReadInt64();
                  nToner += kModelStrip[i];
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamStrip.Close();
               binReaderStrip.Close();
            }
         }

         // cannot insert the model
         if (nToner > 1)
         {
            System.Windows.Forms.MessageBox.Show("More than one model", "Insert Model",
               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            iCond = -1;
            return;
         }

         // read the stereomodel formation data
         numPointStrip = 0;
         if (File.Exists(stereoModel))
         {
            FileStream fileStreamModel = new FileStream(stereoModel, FileMode.Open, FileAccess.Read);
            BinaryReader binReaderModel = new BinaryReader(fileStreamModel);

            try
            {
               // Stereo model layout is an Int64 model number, the left and right photo numbers, a
               // mark value and the point count, then for each point a name and its left and right
               // image coordinates. Only slot 1 of numModel, modLeft, modRight, modMark and
               // modPoint is used.
               numModel[1] = binReaderModel.ReadInt64();
               modLeft[1] = binReaderModel.ReadInt32();
               modRight[1] = binReaderModel.ReadInt32();
               modMark[1] = binReaderModel.ReadInt32();
               modPoint[1] = binReaderModel.ReadInt32();
               numPointStrip = modPoint[1];

               for (i = 1; i <= numPointStrip; ++i)
               {
                  pntName[i] = binReaderModel.ReadString();
                  xLeft[i] = binReaderModel.ReadDouble();
                  yLeft[i] = binReaderModel.ReadDouble();
                  xRight[i] = binReaderModel.ReadDouble();
                  yRight[i] = binReaderModel.ReadDouble();
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamModel.Close();
               binReaderModel.Close();
            }
         }

         // The left and right photo numbers select their orientation records by matching numPhoto,
         // and the first match wins.
         iLeft = modLeft[1];
         iRight = modRight[1];

         kLeft = 0;
         for (i = 1; i <= kOrient; ++i)
         {
            nToner = numPhoto[i];
            if (iLeft == nToner)
            {
               ++kLeft;
               x1 = xsPhoto[i];
               yc1 = ysPhoto[i];
               zc1 = zsPhoto[i];
               phi1 = e1Photo[i];
               omg1 = e2Photo[i];
               kap1 = e3Photo[i];
               focus = focPhoto[i];
               xmove = xMovePhoto[i];
               ymove = yMovePhoto[i];
               kVariant = iVariantPhoto[i];
               break;
            }
         }

         kRight = 0;
         for (i = 1; i <= kOrient; ++i)
         {
            nToner = numPhoto[i];
            if (iRight == nToner)
            {
               ++kRight;
               x2 = xsPhoto[i];
               yc2 = ysPhoto[i];
               zc2 = zsPhoto[i];
               phi2 = e1Photo[i];
               omg2 = e2Photo[i];
               kap2 = e3Photo[i];
               // The right photo's shift and variant overwrite those taken from the left, so the
               // right photo's xmove, ymove and kVariant govern the transforms below. The focal
               // length comes only from the left photo.
               xmove = xMovePhoto[i];
               ymove = yMovePhoto[i];
               kVariant = iVariantPhoto[i];
               break;
            }
         }

         // Both photos must appear in the orientation data. Otherwise nothing is intersected and
         // iCond is -1.
         if (kLeft == 0 || kRight == 0)
         {
            System.Windows.Forms.MessageBox.Show("Orientation Data is absent", "Insert Model",
               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            iCond = -1;
            return;
         }

         // aerial photo orientation
         if (kVariant == 2)
         {
            // Variant 2 swaps X and Y of both centres before intersection. The results are swapped
            // back at the end, after the shift has been undone.
            tmpi = x1;
            x1 = yc1;
            yc1 = tmpi;

            tmpi = x2;
            x2 = yc2;
            yc2 = tmpi;
         }

         if (xmove != 0)
         {
            // A nonzero shift mirrors each centre about it, so x becomes 2·xmove − x. Example:
            // xmove 100 and x1 130 give x1 70. A shift of exactly 0 means no mirroring on that
            // axis.
            tmpx = x1 - xmove;
            x1 = xmove - tmpx;

            tmpx = x2 - xmove;
            x2 = xmove - tmpx;
         }

         if (ymove != 0)
         {
            tmpy = yc1 - ymove;
            yc1 = ymove - tmpy;

            tmpy = yc2 - ymove;
            yc2 = ymove - tmpy;
         }

         // The intersection receives the left focal length, both centres and angles in the swapped
         // and mirrored frame, and numPointStrip pairs of image coordinates. It returns model
         // points in FinalLineX, FinalLineY and zFin from index 1.
         Cursor.Current = Cursors.WaitCursor;

         //  spatial forward intersection
         BorderPointMerger.DirectResection(focus, x1, yc1, zc1, phi1, omg1, kap1, x2, yc2, zc2, phi2, omg2, kap2, numPointStrip, xLeft, yLeft, xRight, yRight, ref FinalLineX, ref FinalLineY, ref zFin);

         // Undoes the mirroring on the results, using xAdd and yAdd as scratch, so each X becomes
         // xmove − (X − xmove). Z is never mirrored.
         if (xmove != 0)
         {
            for (i = 1; i <= numPointStrip; ++i)
               xAdd[i] = FinalLineX[i] - xmove;
            for (i = 1; i <= numPointStrip; ++i)
               FinalLineX[i] = xmove - xAdd[i];
         }

         if (ymove != 0)
         {
            for (i = 1; i <= numPointStrip; ++i)
               yAdd[i] = FinalLineY[i] - ymove;
            for (i = 1; i <= numPointStrip; ++i)
               FinalLineY[i] = ymove - yAdd[i];
         }

         // The swap back comes after un-mirroring, the reverse of the forward order, because the
         // shift was applied in the swapped frame.
         for (i = 1; i <= numPointStrip; ++i)
         {
            if (kVariant == 2)
            {
               tmpi = FinalLineX[i];
               tmpo = FinalLineY[i];
               FinalLineX[i] = tmpo;
               FinalLineY[i] = tmpi;
            }
         }

         // read XYZ base points
         nBase = 0;
         // Reads the control points that ModelOrient wrote to fGeoModel. If the file is absent or
         // empty, nBase stays 0 and slot 2 of the tolerances stays 0.
         if (File.Exists(fGeoModel))
         {
            FileStream fileStreamBase = new FileStream(fGeoModel, FileMode.Open, FileAccess.Read);
            BinaryReader binReaderBase = new BinaryReader(fileStreamBase);

            try
            {
               nBase = binReaderBase.ReadInt32();
               for (i = 1; i <= nBase; ++i)
               {
                  tarName[i] = binReaderBase.ReadString();
                  TargetX[i] = binReaderBase.ReadDouble();
                  TargetY[i] = binReaderBase.ReadDouble();
                  TargetZ[i] = binReaderBase.ReadDouble();
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               fileStreamBase.Close();
               binReaderBase.Close();
            }
         }

         // control of XYZ
         tmpx = 0;
         tmpy = 0;
         tmpz = 0;
         // DifCoord pairs the control points with the intersected points under pntName and returns
         // k entries in xBase, yBase and zBase. A k of 0 ends the method and leaves fileModel
         // unchanged.
         if (nBase > 0)
         {
            //difference XYZ
            BorderPointMerger.DifCoord(nBase, tarName, TargetX, TargetY, TargetZ, numPointStrip, pntName, FinalLineX, FinalLineY, zFin, out k, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);

            if (k == 0)
               return;

            if (k > 0)
            {
               for (i = 1; i <= k; ++i)
               {
                  tmpx += Math.Abs(xBase[i]);
                  tmpy += Math.Abs(yBase[i]);
                  tmpz += Math.Abs(zBase[i]);
               }
            }

            // Zero sums become 0.00001, as in ModelOrient, so slot 2 is positive whenever control
            // points were read.
            if (tmpx == 0)
               tmpx = 0.00001;
            if (tmpy == 0)
               tmpy = 0.00001;
            if (tmpz == 0)
               tmpz = 0.00001;
         }

         ToleranceDx[2] = tmpx;
         ToleranceDy[2] = tmpy;
         ToleranceDz[2] = tmpz;

         // Each total misfit is the length of its three axis sums. Example: slot 1 sums 3, 4, 0
         // give tol1 5, and slot 2 sums 2, 2, 1 give tol2 3, so the intersection result is kept.
         // Ties also keep it.
         double tol1 = Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);
         double tol2 = Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);

         // If ModelOrient never reached its sums, tol1 is 0. The intersection is then kept only
         // when no control points were read, since slot 2 is also 0 in that case. Otherwise
         // fileModel is left untouched.
         if (tol2 <= tol1)
         {
            if (numPointStrip > 0)
            {
               // Drops names containing '-' and recomputes the extent the same way ModelOrient
               // does. It then writes fileModel in the same layout, so MergeDtm reads either
               // result alike.
               k = 0;
               for (i = 1; i <= numPointStrip; ++i)
               {
                  if (pntName[i].IndexOf('-') > -1)
                     continue;

                  ++k;
                  pntName[k] = pntName[i];
                  FinalLineX[k] = FinalLineX[i];
                  FinalLineY[k] = FinalLineY[i];
                  zFin[k] = zFin[i];
               }
               numPointStrip = k;

               xMod1 = 9.9999999e6;
               yMod1 = xMod1;
               xMod2 = -xMod1;
               yMod2 = -yMod1;
               zMod1 = xMod1;
               zMod2 = -xMod1;
               for (i = 1; i <= numPointStrip; ++i)
               {
                  if (FinalLineX[i] < xMod1)
                     xMod1 = FinalLineX[i];
                  if (FinalLineX[i] > xMod2)
                     xMod2 = FinalLineX[i];
                  if (FinalLineY[i] < yMod1)
                     yMod1 = FinalLineY[i];
                  if (FinalLineY[i] > yMod2)
                     yMod2 = FinalLineY[i];
                  if (zFin[i] < zMod1)
                     zMod1 = zFin[i];
                  if (zFin[i] > zMod2)
                     zMod2 = zFin[i];
               }

               if (File.Exists(fileModel))
                  File.Delete(fileModel);
               FileStream fileStreamOut = new FileStream(fileModel, FileMode.CreateNew);
               BinaryWriter binWriterModel = new BinaryWriter(fileStreamOut);

               binWriterModel.Write(modLeft[1]);
               binWriterModel.Write(modRight[1]);

               binWriterModel.Write(xMod1);
               binWriterModel.Write(yMod1);
               binWriterModel.Write(xMod2);
               binWriterModel.Write(yMod2);
               binWriterModel.Write(zMod1);
               binWriterModel.Write(zMod2);

               binWriterModel.Write(numPointStrip);
               for (i = 1; i <= numPointStrip; ++i)
               {
                  binWriterModel.Write(pntName[i]);
                  binWriterModel.Write(FinalLineX[i]);
                  binWriterModel.Write(FinalLineY[i]);
                  binWriterModel.Write(zFin[i]);
               }
               binWriterModel.Close();
               fileStreamOut.Close();
            }
         }
      }

      // =========================
      /** \brief merge exist dtm and new dtm
      */
      public void MergeDtm()
      {
         int i, l, idxModel, kModel1, kModel2, jModel, iModel, iBlock, k1 = 0;

         // area model
         idxModel = kModel1 = kModel2 = 0;

         // The extent starts from the sentinel values and grows over the current model and every
         // kept record of fbaseDtm. The rewritten header therefore covers exactly what the new
         // file holds.
         xMod1 = 9.9999999e6;
         yMod1 = xMod1;
         xMod2 = -xMod1;
         yMod2 = -yMod1;
         zMod1 = xMod1;
         zMod2 = -xMod1;

         // read model 
         if (File.Exists(fileModel))
         {
            FileStream fileStreamModel = new FileStream(fileModel, FileMode.Open, FileAccess.Read);
            BinaryReader binReaderModel = new BinaryReader(fileStreamModel);

            try
            {
               // The first two Int32 values are the model's photo numbers, which are used below to
               // find an older copy of this model. The stored extent is skipped because it is
               // recomputed during reading.
               kModel1 = binReaderModel.ReadInt32();
               kModel2 = binReaderModel.ReadInt32();

               binReaderModel.ReadDouble();
               binReaderModel.ReadDouble();
               binReaderModel.ReadDouble();
               binReaderModel.ReadDouble();
               binReaderModel.ReadDouble();
               binReaderModel.ReadDouble();

               idxModel = binReaderModel.ReadInt32();
               for (i = 1; i <= idxModel; ++i)
               {
                  nameFin[i] = binReaderModel.ReadString();

                  FinalLineX[i] = binReaderModel.ReadDouble();
                  FinalLineY[i] = binReaderModel.ReadDouble();
                  zFin[i] = binReaderModel.ReadDouble();

                  if (FinalLineX[i] < xMod1)
                     xMod1 = FinalLineX[i];
                  if (FinalLineX[i] > xMod2)
                     xMod2 = FinalLineX[i];
                  if (FinalLineY[i] < yMod1)
                     yMod1 = FinalLineY[i];
                  if (FinalLineY[i] > yMod2)
                     yMod2 = FinalLineY[i];
                  if (zFin[i] < zMod1)
                     zMod1 = zFin[i];
                  if (zFin[i] > zMod2)
                     zMod2 = zFin[i];
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               binReaderModel.Close();
               fileStreamModel.Close();
            }
         }

         // With no model points, fbaseDtm is left as it is.
         if (idxModel == 0)
            return;

         // fileAdd is a scratch copy. It is deleted here and recreated only when fbaseDtm exists.
         if (File.Exists(fileAdd))
            File.Delete(fileAdd);

         k1 = 0;
         if (File.Exists(fbaseDtm))
         {
            FileStream readStrm = new FileStream(fbaseDtm, FileMode.Open, FileAccess.Read);
            BinaryReader readRaw = new BinaryReader(readStrm);
            FileStream writeStrm = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter writeRaw = new BinaryWriter(writeStrm);

            try
            {
               // fbaseDtm layout is the six-double extent, then model records, each holding two
               // photo numbers, a point count and named X, Y, Z points. The old extent is copied
               // to fileAdd unchanged and skipped again when fileAdd is read back.
               double xmb1 = readRaw.ReadDouble();
               double ymb1 = readRaw.ReadDouble();
               double xmb2 = readRaw.ReadDouble();
               double ymb2 = readRaw.ReadDouble();
               double zmb1 = readRaw.ReadDouble();
               double zmb2 = readRaw.ReadDouble();

               writeRaw.Write(xmb1);
               writeRaw.Write(ymb1);
               writeRaw.Write(xmb2);
               writeRaw.Write(ymb2);
               writeRaw.Write(zmb1);
               writeRaw.Write(zmb2);

               // The loop ends on a record whose first number is 0, or when reading past the end
               // throws EndOfStreamException, which the catch absorbs. Records copied by then stay
               // in fileAdd. This method never writes a 0 record, so a file it wrote always ends
               // the second way.
               while ((jModel = readRaw.ReadInt32()) != 0)
               {
                  iModel = readRaw.ReadInt32();
                  iBlock = readRaw.ReadInt32();
                  for (i = 1; i <= iBlock; ++i)
                  {
                     blockName[i] = readRaw.ReadString();
                     xBlock[i] = readRaw.ReadDouble();
                     yBlock[i] = readRaw.ReadDouble();
                     zBlock[i] = readRaw.ReadDouble();
                  }
                  // A record for the same photo pair, in either order, is dropped so the current
                  // model replaces its earlier copy. Example: current pair 12, 13 drops records
                  // 12, 13 and 13, 12 but keeps 12, 14.
                  if (kModel1 == jModel && kModel2 == iModel)
                     continue;

                  if (kModel1 == iModel && kModel2 == jModel)
                     continue;

                  // k1 counts kept records, and the read-back below reads exactly k1 records from
                  // fileAdd.
                  ++k1;
                  writeRaw.Write(jModel);
                  writeRaw.Write(iModel);
                  writeRaw.Write(iBlock);

                  for (i = 1; i <= iBlock; ++i)
                  {
                     writeRaw.Write(blockName[i]);
                     writeRaw.Write(xBlock[i]);
                     writeRaw.Write(yBlock[i]);
                     writeRaw.Write(zBlock[i]);

                     if (xBlock[i] < xMod1)
                        xMod1 = xBlock[i];
                     if (xBlock[i] > xMod2)
                        xMod2 = xBlock[i];
                     if (yBlock[i] < yMod1)
                        yMod1 = yBlock[i];
                     if (yBlock[i] > yMod2)
                        yMod2 = yBlock[i];
                     if (zBlock[i] < zMod1)
                        zMod1 = zBlock[i];
                     if (zBlock[i] > zMod2)
                        zMod2 = zBlock[i];
                  }
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               readRaw.Close();
               readStrm.Close();
            }

            // fileAdd is closed here, after the copy loop has stopped for either reason.
            writeStrm.Close();
            writeRaw.Close();
         }

         // With kept records, fbaseDtm is rebuilt as the new extent, then the k1 records from
         // fileAdd, then the current model last.
         if (k1 > 0)
         {
            FileStream readStrm = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader readRaw = new BinaryReader(readStrm);
            if (File.Exists(fbaseDtm))
               File.Delete(fbaseDtm);
            FileStream writeStrm = new FileStream(fbaseDtm, FileMode.CreateNew);
            BinaryWriter writeRaw = new BinaryWriter(writeStrm);

            try
            {
               writeRaw.Write(xMod1);
               writeRaw.Write(yMod1);
               writeRaw.Write(xMod2);
               writeRaw.Write(yMod2);
               writeRaw.Write(zMod1);
               writeRaw.Write(zMod2);

               // Skips the old extent that was copied into fileAdd's header.
               readRaw.ReadDouble();
               readRaw.ReadDouble();
               readRaw.ReadDouble();
               readRaw.ReadDouble();
               readRaw.ReadDouble();
               readRaw.ReadDouble();

               for (l = 1; l <= k1; ++l)
               {
                  jModel = readRaw.ReadInt32();
                  iModel = readRaw.ReadInt32();
                  iBlock = readRaw.ReadInt32();
                  for (i = 1; i <= iBlock; ++i)
                  {
                     blockName[i] = readRaw.ReadString();
                     xBlock[i] = readRaw.ReadDouble();
                     yBlock[i] = readRaw.ReadDouble();
                     zBlock[i] = readRaw.ReadDouble();
                  }
                  // write to main file
                  writeRaw.Write(jModel);
                  writeRaw.Write(iModel);
                  writeRaw.Write(iBlock);
                  for (i = 1; i <= iBlock; ++i)
                  {
                     writeRaw.Write(blockName[i]);
                     writeRaw.Write(xBlock[i]);
                     writeRaw.Write(yBlock[i]);
                     writeRaw.Write(zBlock[i]);
                  }
               }
               // write current model to main file
               writeRaw.Write(kModel1);
               // The current model is appended as one more record, using the same layout as the
               // copied ones.
               writeRaw.Write(kModel2);
               writeRaw.Write(idxModel);
               for (i = 1; i <= idxModel; ++i)
               {
                  writeRaw.Write(nameFin[i]);
                  writeRaw.Write(FinalLineX[i]);
                  writeRaw.Write(FinalLineY[i]);
                  writeRaw.Write(zFin[i]);
               }
            }

            catch (Exception)
            {
               Console.WriteLine("The Read operation failed as expected.");
            }

            finally
            {
               readRaw.Close();
               readStrm.Close();
            }

            writeStrm.Close();
            writeRaw.Close();
         }


         // With no kept records, fbaseDtm holds only the new extent and the current model. This
         // happens when the old file was missing, had no records, or held only this model's
         // earlier copy.
         if (k1 == 0)
         {
            // update main file
            if (File.Exists(fbaseDtm))
               File.Delete(fbaseDtm);
            FileStream writeStrm = new FileStream(fbaseDtm, FileMode.CreateNew);
            BinaryWriter writeRaw = new BinaryWriter(writeStrm);

            writeRaw.Write(xMod1);
            writeRaw.Write(yMod1);
            writeRaw.Write(xMod2);
            writeRaw.Write(yMod2);
            writeRaw.Write(zMod1);
            writeRaw.Write(zMod2);

            writeRaw.Write(kModel1);
            writeRaw.Write(kModel2);
            writeRaw.Write(idxModel);
            for (i = 1; i <= idxModel; ++i)
            {
               writeRaw.Write(nameFin[i]);
               writeRaw.Write(FinalLineX[i]);
               writeRaw.Write(FinalLineY[i]);
               writeRaw.Write(zFin[i]);
            }
            writeRaw.Close();
            writeStrm.Close();
         }
      }

      /// <summary>
      /// Lays out legend cells for kSymbPnt point symbols in rows of fixed-width cells. Sequence
      /// numbers from 1 go to nRect and positions to xRect and yRect, all from index 1, so each
      /// array needs kSymbPnt+1 slots. kRect returns the cell count, and idx and idy return the
      /// cell size.
      /// </summary>
      public void RectCoord(int pixWid, int pixHei, int kSymbPnt, int[] hSymb, out int kRect, int[] nRect, double[] xRect, double[] yRect, out int idx, out int idy)
      {
         kRect = 0;
         idx = idy = 0;

         int i, j, k, idel, num, numHor;
         int dh = 5;       // additional pixel
         idx = 120;     // rectanbgle width

         k = 0;
         for (i = 1; i <= kSymbPnt; ++i)
         {
            if (hSymb[i] > k)
               k = hSymb[i];
         }
         // Cell height is the tallest symbol plus a fifth of it, using integer division, with a
         // floor of 30. Example: a tallest symbol of 100 gives 120, while 20 gives 24, which is
         // raised to 30.
         idy = k + k / dh;   // rectangle height
         if (idy < 30)
            idy = 30;

         // With idx 120, 525 / 120 gives 4 cells per row.
         numHor = 525 / idx;

         num = 0;
         // idel starts at minus half a cell, so the first row's y is idy/2 and each later row adds
         // idy. Example: idy 30 gives rows at 15, 45 and 75.
         idel = -idy / 2;
         do
         {
            idel += idy;
            // x starts one cell to the left of 5, so the first cell's x is 5. With width 120, the
            // four cells sit at 5, 125, 245 and 365.
            j = -idx + dh;
            for (i = 1; i <= numHor; ++i)
            {
               ++num;
               j += idx;
               kRect = kRect + 1;
               nRect[kRect] = num;
               xRect[kRect] = j;
               yRect[kRect] = idel;

               // Stops mid-row at the last symbol. Example: 6 symbols fill cells 1–4 on the first
               // row and 5, 6 on the second, giving kRect 6. The loop body runs before any count
               // test, so kSymbPnt 0 still writes a full first row of four.
               if (num == kSymbPnt)
                  break;
            }

            if (num == kSymbPnt)
               return;
         }
         while (num < kSymbPnt);
      }


      /// <summary>
      /// Builds the same grid as RectCoord for kSymbLine line symbols. Here cells are 150 wide and
      /// twice hSymbLine high, with no minimum height.
      /// </summary>
      public void RectLineSign(int pixWid, int pixHei, int kSymbLine, int hSymbLine, out int kRect, int[] nRect, double[] xRect, double[] yRect, out int idx, out int idy)
      {
         kRect = 0;
         idx = idy = 0;

         int i, j, idel, num, numHor;
         int dh = 5;       // additional pixel
         idx = 150;     // rectanbgle width

         idy = 2 * hSymbLine;   // rectangle height

         // 500 / 150 gives 3 cells per row, at x 5, 155 and 305. Example: hSymbLine 12 gives idy
         // 24 and rows at y 12, 36 and 60.
         numHor = 500 / idx;

         num = 0;
         idel = -idy / 2;
         do
         {
            idel += idy;
            j = -idx + dh;
            for (i = 1; i <= numHor; ++i)
            {
               ++num;
               j += idx;
               kRect = kRect + 1;
               nRect[kRect] = num;
               xRect[kRect] = j;
               yRect[kRect] = idel;

               if (num == kSymbLine)
                  break;
            }

            if (num == kSymbLine)
               return;
         }
         while (num < kSymbLine);
      }


      /// <summary>
      /// Builds the same grid for area symbols, with cells 90 wide and twice hSymbLine high.
      /// </summary>
      public void RectPolySign(int pixWid, int pixHei, int kSymbLine, int hSymbLine, out int kRect, int[] nRect, double[] xRect, double[] yRect, out int idx, out int idy)
      {
         kRect = 0;
         idx = idy = 0;

         int i, j, idel, num, numHor;
         int dh = 5;       // additional pixel
         idx = 90;     // rectanbgle width

         idy = 2 * hSymbLine;   // rectangle height

         // 450 / 90 gives 5 cells per row, at x 5, 95, 185, 275 and 365. Example: 7 symbols take a
         // full first row and two cells of the second, giving kRect 7.
         numHor = 450 / idx;

         num = 0;
         idel = -idy / 2;
         do
         {
            idel += idy;
            j = -idx + dh;
            for (i = 1; i <= numHor; ++i)
            {
               ++num;
               j += idx;
               kRect = kRect + 1;
               nRect[kRect] = num;
               xRect[kRect] = j;
               yRect[kRect] = idel;

               if (num == kSymbLine)
                  break;
            }

            if (num == kSymbLine)
               return;
         }
         while (num < kSymbLine);
      }
   }
}
