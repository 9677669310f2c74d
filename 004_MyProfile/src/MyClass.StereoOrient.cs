/*
 * Merges photo orientation records and prepares stereo-model data through a chain of binary files
 * whose paths and arrays are fields of the partial class. OneStereo first checks that the strip
 * file holds at most one model. It then looks up that model's camera constants and writes a
 * two-photo file. Next it runs relative orientation per model and turns each oriented model into
 * 3D points plus the two camera stations. RelOrient runs the same relative-orientation pass over
 * every model of every strip, and BaseOrient folds the per-photo records of the photo file into
 * the stored base file, replacing records with matching photo numbers and appending new ones.
 * Arrays are used from index 1, and each method relies on the files it reads having been written
 * in the layouts shown here.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Rebuilds the base orientation file in four passes: load the photo file, copy base
        /// records into a scratch file while substituting current photos, append the current photos
        /// the base lacked, then copy the scratch file back over the base with a fresh count.
        /// Example: the base holds photos 10, 11, 12 and the photo file holds 11 and 13; the result
        /// is 10, the new 11, 12, 13 with count 4. Nothing is changed when the photo file is
        /// missing or reports zero photos.
        /// </summary>
        public void BaseOrient()
        {
           int kCam = 0, k1Num = 0, k2Num = 0, k = 0;
           int numAll = 0, kBasePhoto = 0, k1Base = 0, kddPhoto = 0, kTotalPhoto = 0, kdDifr = 0;
           double aRepBase = 0, aOmgBase = 0, aPhiBase = 0, bRepBase = 0, bOmgBase = 0, bPhiBase = 0, cRepBase = 0, cOmgBase = 0, cPhiBase = 0;
           double xBasePhoto = 0, yBasePhoto = 0;
           double xsCur = 0, ysCur = 0, zsCur = 0;
           double e1Cur = 0, e2Cur = 0, e3Cur = 0;
           // Photo file layout: photo count, then per photo its number, point count, first and
           // last point index, focal, principal x and y, six station and angle doubles, variant,
           // two shifts, followed by one name and x,y pair for each index from first to last.
           if (File.Exists(aerialPhoto))
           {
               FileStream fsUp = new FileStream(aerialPhoto, FileMode.Open, FileAccess.Read);
               BinaryReader brUp = new BinaryReader(fsUp);
               try
               {
                   kTotalPhoto = brUp.ReadInt32();
                   for (k = 1; k <= kTotalPhoto; k++)
                   {
                       numPhoto[k] = brUp.ReadInt32();
                       ktPhoto[k] = brUp.ReadInt32();
                       k1Photo[k] = brUp.ReadInt32();
                       k2Photo[k] = brUp.ReadInt32();
                       focPhoto[k] = brUp.ReadDouble();
                       xoPhoto[k] = brUp.ReadDouble();
                       yoPhoto[k] = brUp.ReadDouble();
                       xsPhoto[k] = brUp.ReadDouble();
                       ysPhoto[k] = brUp.ReadDouble();
                       zsPhoto[k] = brUp.ReadDouble();
                       e1Photo[k] = brUp.ReadDouble();
                       e2Photo[k] = brUp.ReadDouble();
                       e3Photo[k] = brUp.ReadDouble();
                       iVariantPhoto[k] = brUp.ReadInt32();
                       xMovePhoto[k] = brUp.ReadDouble();
                       yMovePhoto[k] = brUp.ReadDouble();
                       k1Num = k1Photo[k];
                       k2Num = k2Photo[k];
                       // Point entries go into the shared namePhoto, xPhoto and yPhoto arrays at
                       // the photo's own index range, so photos with ranges 1..5 and 6..10 do not
                       // overwrite each other; the number of entries read is k2-k1+1, not ktPhoto.
                       for (kdDifr = k1Num; kdDifr <= k2Num; kdDifr++)
                       {
                           namePhoto[kdDifr] = brUp.ReadString();
                           xPhoto[kdDifr] = brUp.ReadDouble();
                           yPhoto[kdDifr] = brUp.ReadDouble();
                       }
                   }                            
               }
               catch (Exception)
               {
                   // A read error is only reported on the console; the photos read so far stay in
                   // the arrays and the method continues with the count from the header.
                   Console.WriteLine("The Read operation failed as expected.");
               }
               finally
               {
                   fsUp.Close();
                   brUp.Close();
               }
           }
           // Reached with zero when the photo file is missing or its header count is zero, leaving
           // the base file untouched.
           if (kTotalPhoto == 0)
               return;
           // The scratch file must start empty because the third pass appends to it; leftover
           // records from an earlier run would otherwise be copied into the base.
           if (File.Exists(fileAdd))
               File.Delete(fileAdd);
           // kdDifr counts base records kept unchanged and kddPhoto counts base records replaced
           // by a current photo; both stay 0 when no base file exists, so the merged result then
           // holds only the current photos.
           numAll = 0;
           kddPhoto = 0;
           kdDifr = 0;
           if (File.Exists(fbaseOrient))
           {
               FileStream fsLeft = new FileStream(fbaseOrient, FileMode.Open, FileAccess.Read);
               BinaryReader brLeft = new BinaryReader(fsLeft);
               if (File.Exists(fileAdd))
                   File.Delete(fileAdd);
               FileStream fsAdd = new FileStream(fileAdd, FileMode.CreateNew);
               BinaryWriter bwAdd = new BinaryWriter(fsAdd);
               try
               {
                   // Base record layout: photo number, nine doubles, an integer, two doubles. A
                   // current-photo record written below has the same sequence of types, which lets
                   // it stand in the same slot and be read back by the final copy loop.
                   numAll = brLeft.ReadInt32();
                   for (kCam = 1; kCam <= numAll; kCam++)
                   {
                       kBasePhoto = brLeft.ReadInt32();
                       aRepBase = brLeft.ReadDouble();
                       aOmgBase = brLeft.ReadDouble();
                       aPhiBase = brLeft.ReadDouble();
                       bRepBase = brLeft.ReadDouble();
                       bOmgBase = brLeft.ReadDouble();
                       bPhiBase = brLeft.ReadDouble();
                       cRepBase = brLeft.ReadDouble();
                       cOmgBase = brLeft.ReadDouble();
                       cPhiBase = brLeft.ReadDouble();
                       k1Base = brLeft.ReadInt32();
                       xBasePhoto = brLeft.ReadDouble();
                       yBasePhoto = brLeft.ReadDouble();
                       k1Num = 0;
                       // Linear search for the base photo number among the loaded photos; k1Num
                       // ends as the 1-based index of the first match, or 0 when the photo is
                       // absent.
                       for (k = 1; k <= kTotalPhoto; k++)
                       {
                           if (numPhoto[k] == kBasePhoto)
                           {
                               k1Num = k;
                               break;
                           }
                       }
                       // Base photos with no current counterpart are copied through unchanged and
                       // keep their place in the base order.
                       if (k1Num == 0)
                       {
                           kdDifr++;
                           bwAdd.Write(kBasePhoto);
                           bwAdd.Write(aRepBase);
                           bwAdd.Write(aOmgBase);
                           bwAdd.Write(aPhiBase);
                           bwAdd.Write(bRepBase);
                           bwAdd.Write(bOmgBase);
                           bwAdd.Write(bPhiBase);
                           bwAdd.Write(cRepBase);
                           bwAdd.Write(cOmgBase);
                           bwAdd.Write(cPhiBase);
                           bwAdd.Write(k1Base);
                           bwAdd.Write(xBasePhoto);
                           bwAdd.Write(yBasePhoto);
                       }
                       // A matching photo is written in place of the old record from the arrays
                       // filled by the first pass, and its number is stored in DifIndices so the
                       // append pass skips it. In the example, photo 11 gives kddPhoto 1 and
                       // DifIndices[1] = 11.
                       if (k1Num > 0)
                       {
                           kddPhoto++;
                           DifIndices[kddPhoto] = numPhoto[k1Num];
                           bwAdd.Write(numPhoto[k1Num]);
                           bwAdd.Write(focPhoto[k1Num]);
                           bwAdd.Write(xoPhoto[k1Num]);
                           bwAdd.Write(yoPhoto[k1Num]);
                           bwAdd.Write(xsPhoto[k1Num]);
                           bwAdd.Write(ysPhoto[k1Num]);
                           bwAdd.Write(zsPhoto[k1Num]);
                           bwAdd.Write(e1Photo[k1Num]);
                           bwAdd.Write(e2Photo[k1Num]);
                           bwAdd.Write(e3Photo[k1Num]);
                           bwAdd.Write(iVariantPhoto[k1Num]);
                           bwAdd.Write(xMovePhoto[k1Num]);
                           bwAdd.Write(yMovePhoto[k1Num]);
                       }
                   }                   
               }
               catch (Exception)
               {
                   Console.WriteLine("The Read operation failed as expected.");
               }
               finally
               {
                   fsLeft.Close();
                   brLeft.Close();
               }
               // The scratch writer is closed after the try, so its records are flushed to disk
               // before the append pass reopens the file.
               fsAdd.Close();
               bwAdd.Close();
           }
           // Must be computed here, before kdDifr is reused as a loop counter in the next pass; in
           // the example 2 kept plus 1 replaced gives 3.
           numAll = kdDifr + kddPhoto;
           if (File.Exists(aerialPhoto))
           {
               FileStream fsUp = new FileStream(aerialPhoto, FileMode.Open, FileAccess.Read);
               BinaryReader brUp = new BinaryReader(fsUp);
               // Append also creates the scratch file when no base file existed, so new photos
               // follow any copied base records.
               FileStream fsAdd = new FileStream(fileAdd, FileMode.Append, FileAccess.Write);
               BinaryWriter bwAdd = new BinaryWriter(fsAdd);
               try
               {
                   // The photo file is read again in full because each record's point entries must
                   // be stepped over to reach the next record.
                   kTotalPhoto = brUp.ReadInt32();
                   for (k = 1; k <= kTotalPhoto; k++)
                   {
                       numPhoto[k] = brUp.ReadInt32();
                       ktPhoto[k] = brUp.ReadInt32();
                       k1Photo[k] = brUp.ReadInt32();
                       k2Photo[k] = brUp.ReadInt32();
                       focPhoto[k] = brUp.ReadDouble();
                       xoPhoto[k] = brUp.ReadDouble();
                       yoPhoto[k] = brUp.ReadDouble();
                       // Station and angle values go into locals, leaving xsPhoto through e3Photo
                       // as the first pass loaded them.
                       xsCur = brUp.ReadDouble();
                       ysCur = brUp.ReadDouble();
                       zsCur = brUp.ReadDouble();
                       e1Cur = brUp.ReadDouble();
                       e2Cur = brUp.ReadDouble();
                       e3Cur = brUp.ReadDouble();
                       iVariantPhoto[k] = brUp.ReadInt32();
                       xMovePhoto[k] = brUp.ReadDouble();
                       yMovePhoto[k] = brUp.ReadDouble();
                       k1Num = k1Photo[k];
                       k2Num = k2Photo[k];
                       for (kdDifr = k1Num; kdDifr <= k2Num; kdDifr++)
                       {
                           namePhoto[kdDifr] = brUp.ReadString();
                           xPhoto[kdDifr] = brUp.ReadDouble();
                           yPhoto[kdDifr] = brUp.ReadDouble();
                       }
                       k1Num = 0;
                       // Looks up this photo's number in DifIndices[1..kddPhoto]; a hit means it
                       // was already written over a base record.
                       if (kddPhoto > 0)
                       {
                           for (kdDifr = 1; kdDifr <= kddPhoto; kdDifr++)
                           {
                               if (DifIndices[kdDifr] == numPhoto[k])
                               {
                                   k1Num = kdDifr;
                                   break;
                               }
                           }
                       }
                       // Photos not yet written are appended and counted, so numAll ends as the
                       // number of records in the scratch file; photo 13 in the example raises it
                       // from 3 to 4.
                       if (k1Num == 0)
                       {
                           numAll++;
                           bwAdd.Write(numPhoto[k]);
                           bwAdd.Write(focPhoto[k]);
                           bwAdd.Write(xoPhoto[k]);
                           bwAdd.Write(yoPhoto[k]);
                           bwAdd.Write(xsCur);
                           bwAdd.Write(ysCur);
                           bwAdd.Write(zsCur);
                           bwAdd.Write(e1Cur);
                           bwAdd.Write(e2Cur);
                           bwAdd.Write(e3Cur);
                           bwAdd.Write(iVariantPhoto[k]);
                           bwAdd.Write(xMovePhoto[k]);
                           bwAdd.Write(yMovePhoto[k]);
                       }
                   } 
               }
               catch (Exception)
               {
                   Console.WriteLine("The Read operation failed as expected.");
               }
               finally
               {
                   fsUp.Close();
                   brUp.Close();
               }
               fsAdd.Close();
               bwAdd.Close();
           }
           // The scratch file carries no count, so the base file is rewritten with numAll first
           // and then each record is copied field by field in the same layout.
           if (File.Exists(fileAdd))
           {
               FileStream fsAdd = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
               BinaryReader brAdd = new BinaryReader(fsAdd);
               // The old base is deleted only at this point, after its kept records are already in
               // the scratch file.
               if (File.Exists(fbaseOrient))
                   File.Delete(fbaseOrient);
               FileStream fsBase = new FileStream(fbaseOrient, FileMode.CreateNew);
               BinaryWriter bwBase = new BinaryWriter(fsBase);
               try
               {
                   bwBase.Write(numAll);
                   for (kCam = 1; kCam <= numAll; kCam++)
                   {
                       kBasePhoto = brAdd.ReadInt32();
                       aRepBase = brAdd.ReadDouble();
                       aOmgBase = brAdd.ReadDouble();
                       aPhiBase = brAdd.ReadDouble();
                       bRepBase = brAdd.ReadDouble();
                       bOmgBase = brAdd.ReadDouble();
                       bPhiBase = brAdd.ReadDouble();
                       cRepBase = brAdd.ReadDouble();
                       cOmgBase = brAdd.ReadDouble();
                       cPhiBase = brAdd.ReadDouble();
                       k1Base = brAdd.ReadInt32();
                       xBasePhoto = brAdd.ReadDouble();
                       yBasePhoto = brAdd.ReadDouble();
                       bwBase.Write(kBasePhoto);
                       bwBase.Write(aRepBase);
                       bwBase.Write(aOmgBase);
                       bwBase.Write(aPhiBase);
                       bwBase.Write(bRepBase);
                       bwBase.Write(bOmgBase);
                       bwBase.Write(bPhiBase);
                       bwBase.Write(cRepBase);
                       bwBase.Write(cOmgBase);
                       bwBase.Write(cPhiBase);
                       bwBase.Write(k1Base);
                       bwBase.Write(xBasePhoto);
                       bwBase.Write(yBasePhoto);
                   }                   
               }
               catch (Exception)
               {
                   Console.WriteLine("The Read operation failed as expected.");
               }
               finally
               {
                   fsAdd.Close();
                   brAdd.Close();
               }
               fsBase.Close();
               bwBase.Close();
           }
        }

        /// <summary>
        /// Handles a strip file holding at most one model. iCond becomes -1, with a message, when
        /// the strip file is missing or its model counts sum past one, and 0 otherwise. The model's
        /// points and camera constants are written as a two-photo file at curPhoto, its relative
        /// orientation goes to curOrient, and the 3D model points with both camera stations go to
        /// curFoto. Shared array fields such as kModelStrip, numCamera, pntName and xLeft carry
        /// data between these stages.
        /// </summary>
        public void OneStereo(out int iCond, string curStrip, string curAero, string curPhoto, string curOrient, string curFoto)
        {
            int i, k, k1, i1, k2, kpntNum, k1Add;
            int kModAero, kModelMod, kPntMod, kAeroPhoto;
            int numLeftPnt, kpntLeft, numLeft, numRight, kphotoTie, kphotoRight;
            long numEBlock;
            double xo, yo, aOmgModel, aPhiModel, aRepModel, bOmgModel, bPhiModel;
            double remParModel, focModel, focTrans, cBaseModel, decLine;
            double xsLeft, ysLeft, zsLeft, xsRight, ysRight, zsRight, xBaseModel, yBaseModel, zBaseModel, numCC1;
            string[] locCam = new string[10], locLeft = new string[10], b0 = new string[10], locTEnd = new string[10], locTRa = new string[10];
            string[] locString = new string[22], dummyMark = new string[22];
            double[] locD = new double[22], dummyD = new double[22];
            // Locals start at zero; if the aero file is missing, the photo file below is still
            // written from these zero values.
            iCond = 0;
            numEBlock = 0;
            yo = 0;
            xo = 0;
            focModel = 0;
            kpntLeft = 0;
            numRight = 0;
            numLeft = 0;
            kModAero = 0;
            k1Add = 0;
            kModelMod = 0;
            numLeftPnt = 0;
            kpntNum = 0;
            if (File.Exists(curStrip))
            {
                FileStream fsPrev = new FileStream(curStrip, FileMode.Open, FileAccess.Read);
                BinaryReader brPrev = new BinaryReader(fsPrev);
                try
                {
                    // Strip layout: strip count, then per strip its model count and an Int64
                    // camera number; kpntNum sums the model counts over all strips.
                    kModAero = brPrev.ReadInt32();
                    for (i = 1; i <= kModAero; i++)
                    {
                        kModelStrip[i] = brPrev.ReadInt32();
                        numCamera[i] = brPrev.ReadInt64();
                        kpntNum = kpntNum + kModelStrip[i];
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fsPrev.Close();
                    brPrev.Close();
                }
                // Example: two strips with one model each give kpntNum 2 and the method stops; a
                // single strip with one model passes.
                if (kpntNum > 1)
                {
                    MessageBox.Show("More than one model", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    iCond = -1;
                    return;
                }
            }
            else
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iCond = -1;
                return;
            }
            if (File.Exists(curAero))
            {
                FileStream fsCs = new FileStream(curAero, FileMode.Open, FileAccess.Read);
                BinaryReader brCs = new BinaryReader(fsCs);
                try
                {
                    // The camera store is reopened for each strip, so the camera search always
                    // starts from the first camera record.
                    for (k = 1; k <= kModAero; k++)
                    {
                        kPntMod = kModelStrip[k];
                        FileStream fsCamera = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
                        BinaryReader brCamera = new BinaryReader(fsCamera);
                        try
                        {
                            // Every value in the camera store is a string: a camera count, then
                            // per camera seven strings (number, name, focal, principal x,
                            // principal y, the markCam count and the CameraDistortionCounts
                            // count). Each camera is followed by that many triples and pairs,
                            // which must be read past even when the camera is not the one wanted.
                            kCamera = System.Convert.ToInt32(brCamera.ReadString());
                            for (k1 = 1; k1 <= kCamera; k1++)
                            {
                                locCam[k1] = brCamera.ReadString();
                                locLeft[k1] = brCamera.ReadString();
                                b0[k1] = brCamera.ReadString();
                                locTEnd[k1] = brCamera.ReadString();
                                locTRa[k1] = brCamera.ReadString();
                                locString[k1] = brCamera.ReadString();
                                dummyMark[k1] = brCamera.ReadString();
                                numCam[k1] = System.Convert.ToInt32(locCam[k1]);
                                nameCam[k1] = locLeft[k1];
                                CameraFocal[k1] = System.Convert.ToDouble(b0[k1]);
                                CameraPrincipalX[k1] = System.Convert.ToDouble(locTEnd[k1]);
                                CameraPrincipalY[k1] = System.Convert.ToDouble(locTRa[k1]);
                                markCam[k1] = System.Convert.ToInt32(locString[k1]);
                                CameraDistortionCounts[k1] = System.Convert.ToInt32(dummyMark[k1]);
                                kModelMod = System.Convert.ToInt32(locString[k1]);
                                k1Add = System.Convert.ToInt32(dummyMark[k1]);
                                if (kModelMod > 0)
                                {
                                    // The triples and pairs reuse the low slots of the camera
                                    // string arrays as scratch; the camera's own values are
                                    // already converted into numCam and the other fields, and
                                    // nMark, xMark, yMark hold those of the last camera read.
                                    for (i = 1; i <= kModelMod; i++)
                                    {
                                        locCam[i] = brCamera.ReadString();
                                        locLeft[i] = brCamera.ReadString();
                                        b0[i] = brCamera.ReadString();
                                        nMark[i] = System.Convert.ToInt32(locCam[i]);
                                        xMark[i] = System.Convert.ToDouble(locLeft[i]);
                                        yMark[i] = System.Convert.ToDouble(b0[i]);
                                    }
                                }
                                if (k1Add > 0)
                                {
                                    for (i = 1; i <= k1Add; i++)
                                    {
                                        locString[i] = brCamera.ReadString();
                                        dummyMark[i] = brCamera.ReadString();
                                        locD[i] = System.Convert.ToDouble(locString[i]);
                                        dummyD[i] = System.Convert.ToDouble(dummyMark[i]);
                                    }
                                }
                                // On a matching camera number, that camera's principal point and
                                // focal length become the model's constants and the scan stops;
                                // with no match, xo, yo and focModel keep their earlier values.
                                if (numCamera[k] == numCam[k1])
                                {
                                    xo = CameraPrincipalX[k1];
                                    yo = CameraPrincipalY[k1];
                                    focModel = CameraFocal[k1];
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
                            fsCamera.Close();
                            brCamera.Close();
                        }
                        // Model record: Int64 model number, left and right photo numbers, a mark
                        // count (skipped here), point count, then per point a name with left x,y
                        // and right x,y. Every model is read, so the variables end holding the
                        // last one, which the strip check makes the only one.
                        for (k1 = 1; k1 <= kPntMod; k1++)
                        {
                            numEBlock = brCs.ReadInt64();
                            numLeft = brCs.ReadInt32();
                            numRight = brCs.ReadInt32();
                            brCs.ReadInt32();
                            numLeftPnt = brCs.ReadInt32();
                            for (i = 1; i <= numLeftPnt; i++)
                            {
                                pntName[i] = brCs.ReadString();
                                xLeft[i] = brCs.ReadDouble();
                                yLeft[i] = brCs.ReadDouble();
                                xRight[i] = brCs.ReadDouble();
                                yRight[i] = brCs.ReadDouble();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fsCs.Close();
                    brCs.Close();
                }
            }
            // Two photos are described, the left and right images of the model, sharing the camera
            // constants and point count with index ranges placed back to back; 5 points give
            // ranges 1..5 for the left photo and 6..10 for the right.
            kAeroPhoto = 2;
            numPhoto[1] = numLeft;
            focPhoto[1] = focModel;
            xoPhoto[1] = xo;
            yoPhoto[1] = yo;
            ktPhoto[1] = numLeftPnt;
            k1Photo[1] = 1;
            k2Photo[1] = numLeftPnt;
            numPhoto[2] = numRight;
            focPhoto[2] = focModel;
            xoPhoto[2] = xo;
            yoPhoto[2] = yo;
            ktPhoto[2] = numLeftPnt;
            k1Photo[2] = k2Photo[1] + 1;
            k2Photo[2] = k2Photo[1] + numLeftPnt;
            // Written in the layout BaseOrient reads from its photo file, with stations, angles,
            // variant and shifts all set to zero in both the file and the arrays.
            if (File.Exists(curPhoto))
                File.Delete(curPhoto);
            FileStream fsPhoto = new FileStream(curPhoto, FileMode.CreateNew);
            BinaryWriter bwPhoto = new BinaryWriter(fsPhoto);
            bwPhoto.Write(kAeroPhoto);
            for (k1 = 1; k1 <= kAeroPhoto; k1++)
            {
                bwPhoto.Write(numPhoto[k1]);
                bwPhoto.Write(ktPhoto[k1]);
                bwPhoto.Write(k1Photo[k1]);
                bwPhoto.Write(k2Photo[k1]);
                bwPhoto.Write(focPhoto[k1]);
                bwPhoto.Write(xoPhoto[k1]);
                bwPhoto.Write(yoPhoto[k1]);
                xsPhoto[k1] = 0;
                ysPhoto[k1] = 0;
                zsPhoto[k1] = 0;
                e1Photo[k1] = 0;
                e2Photo[k1] = 0;
                e3Photo[k1] = 0;
                bwPhoto.Write(xsPhoto[k1]);
                bwPhoto.Write(ysPhoto[k1]);
                bwPhoto.Write(zsPhoto[k1]);
                bwPhoto.Write(e1Photo[k1]);
                bwPhoto.Write(e2Photo[k1]);
                bwPhoto.Write(e3Photo[k1]);
                iVariantPhoto[k1] = 0;
                xMovePhoto[k1] = 0;
                yMovePhoto[k1] = 0;
                bwPhoto.Write(iVariantPhoto[k1]);
                bwPhoto.Write(xMovePhoto[k1]);
                bwPhoto.Write(yMovePhoto[k1]);
                numLeftPnt = ktPhoto[k1];
                // Both photos carry the same point names and differ only in using left or right
                // image coordinates; all points are written, including the leading mark entries
                // that the orientation pass leaves out.
                if (k1 == 1)
                {
                    for (i = 1; i <= numLeftPnt; i++)
                    {
                        bwPhoto.Write(pntName[i]);
                        bwPhoto.Write(xLeft[i]);
                        bwPhoto.Write(yLeft[i]);
                    }
                }
                if (k1 == 2)
                {
                    for (i = 1; i <= numLeftPnt; i++)
                    {
                        bwPhoto.Write(pntName[i]);
                        bwPhoto.Write(xRight[i]);
                        bwPhoto.Write(yRight[i]);
                    }
                }
            }
            bwPhoto.Close();
            fsPhoto.Close();
            // Second pass over the aero file from its start, this time keeping each model's header
            // fields in numModel, modLeft, modRight, modMark and modPoint.
            if (File.Exists(curAero))
            {
                FileStream fsAero = new FileStream(curAero, FileMode.Open, FileAccess.Read);
                BinaryReader brAero = new BinaryReader(fsAero);
                if (File.Exists(curOrient))
                    File.Delete(curOrient);
                FileStream fs = new FileStream(curOrient, FileMode.CreateNew);
                BinaryWriter sw = new BinaryWriter(fs);
                try
                {
                    for (k = 1; k <= kModAero; k++)
                    {
                        kPntMod = kModelStrip[k];
                        for (k1 = 1; k1 <= kPntMod; k1++)
                        {
                            numModel[k1] = brAero.ReadInt64();
                            modLeft[k1] = brAero.ReadInt32();
                            modRight[k1] = brAero.ReadInt32();
                            modMark[k1] = brAero.ReadInt32();
                            modPoint[k1] = brAero.ReadInt32();
                            numEBlock = numModel[k1];
                            kphotoTie = modLeft[k1];
                            kphotoRight = modRight[k1];
                            numLeftPnt = modPoint[k1];
                            kpntLeft = 0;
                            for (i = 1; i <= numLeftPnt; i++)
                            {
                                pntName[i] = brAero.ReadString();
                                xLeft[i] = brAero.ReadDouble();
                                yLeft[i] = brAero.ReadDouble();
                                xRight[i] = brAero.ReadDouble();
                                yRight[i] = brAero.ReadDouble();
                                // Only entries after the first modMark ones take part in
                                // orientation; with modMark 4 and 10 points, entries 5..10 become
                                // block points 1..6.
                                if (i > modMark[k1])
                                {
                                    kpntLeft = kpntLeft + 1;
                                    nameBlock[kpntLeft] = pntName[i];
                                    xlBlock[kpntLeft] = xLeft[i];
                                    ylBlock[kpntLeft] = yLeft[i];
                                    xrBlock[kpntLeft] = xRight[i];
                                    yrBlock[kpntLeft] = yRight[i];
                                }
                            }
                            // The focal length, the packed point pairs and the class field remPar
                            // go to Relative, whose five outputs plus cBaseModel and remParModel
                            // are written out below.
                            BorderPointMerger.Relative(focModel, kpntLeft, xlBlock, ylBlock, xrBlock, yrBlock, out aOmgModel, out aPhiModel, out aRepModel, out bOmgModel, out bPhiModel,
                                remPar, out cBaseModel, out remParModel);
                            // When the first four outputs are all zero the method returns at once,
                            // so no later model is written and the curFoto stage does not run.
                            if (aOmgModel == 0 && aPhiModel == 0 && aRepModel == 0 && bOmgModel == 0)
                            {
                                sw.Close();
                                fs.Close();
                                return;
                            }
                            // Orientation record: model number, left and right photo numbers,
                            // seven doubles from Relative, focal, principal x and y, point count,
                            // then name and both image pairs per point; the next stage reads the
                            // same order.
                            sw.Write(numEBlock);
                            sw.Write(kphotoTie);
                            sw.Write(kphotoRight);
                            sw.Write(aOmgModel);
                            sw.Write(aPhiModel);
                            sw.Write(aRepModel);
                            sw.Write(bOmgModel);
                            sw.Write(bPhiModel);
                            sw.Write(cBaseModel);
                            sw.Write(remParModel);
                            sw.Write(focModel);
                            sw.Write(xo);
                            sw.Write(yo);
                            sw.Write(kpntLeft);
                            for (i = 1; i <= kpntLeft; i++)
                            {
                                sw.Write(nameBlock[i]);
                                sw.Write(xlBlock[i]);
                                sw.Write(ylBlock[i]);
                                sw.Write(xrBlock[i]);
                                sw.Write(yrBlock[i]);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fsAero.Close();
                    brAero.Close();
                }
                sw.Close();
                fs.Close();
            }
            if (File.Exists(curOrient))
            {
                FileStream fsNNo = new FileStream(curOrient, FileMode.Open, FileAccess.Read);
                BinaryReader brripCs = new BinaryReader(fsNNo);
                if (File.Exists(curFoto))
                    File.Delete(curFoto);
                FileStream fsAdd = new FileStream(curFoto, FileMode.CreateNew);
                BinaryWriter bwAdd = new BinaryWriter(fsAdd);
                try
                {
                    // Output starts with the strip count; each strip then gets one block of 3D
                    // points.
                    bwAdd.Write(kModAero);
                    for (k = 1; k <= kModAero; k++)
                    {
                        kPntMod = kModelStrip[k];
                        for (k1 = 1; k1 <= kPntMod; k1++)
                        {
                            // The model number at the head of each record is read past, not kept.
                            brripCs.ReadInt64();
                            kphotoTie = brripCs.ReadInt32();
                            kphotoRight = brripCs.ReadInt32();
                            aOmgModel = brripCs.ReadDouble();
                            aPhiModel = brripCs.ReadDouble();
                            aRepModel = brripCs.ReadDouble();
                            bOmgModel = brripCs.ReadDouble();
                            bPhiModel = brripCs.ReadDouble();
                            cBaseModel = brripCs.ReadDouble();
                            remParModel = brripCs.ReadDouble();
                            focModel = brripCs.ReadDouble();
                            xo = brripCs.ReadDouble();
                            yo = brripCs.ReadDouble();
                            kpntLeft = brripCs.ReadInt32();
                            for (i = 1; i <= kpntLeft; i++)
                            {
                                pntName[i] = brripCs.ReadString();
                                xLeft[i] = brripCs.ReadDouble();
                                yLeft[i] = brripCs.ReadDouble();
                                xRight[i] = brripCs.ReadDouble();
                                yRight[i] = brripCs.ReadDouble();
                            }
                            numModel[k1] = numEBlock;
                            modLeft[k1] = kphotoTie;
                            modRight[k1] = kphotoRight;
                            // focTrans and decLine are fixed inputs to Ftmod, which fills the
                            // class-field arrays xBase, yBase, zBase, xFoto, yFoto, zFoto and
                            // factCos; the model's base components are then taken from index k1.
                            focTrans = 1000;
                            decLine = 0;
                            BorderPointMerger.Ftmod(k1, focModel, focTrans, aOmgModel, decLine, aPhiModel, aRepModel, bOmgModel, bPhiModel, kpntLeft, xLeft, yLeft, xRight,
                                yRight, ref xBase, ref yBase, ref zBase, ref xFoto, ref yFoto, ref zFoto, ref factCos);
                            i1 = 1;
                            k2 = kpntLeft;
                            // The left station is placed at the origin with numCC1 set to 1. Basis
                            // receives the base components and the point range 1..kpntLeft,
                            // returns the right station, and fills xBlock, yBlock, zBlock.
                            xsLeft = 0;
                            ysLeft = 0;
                            zsLeft = 0;
                            numCC1 = 1;
                            xBaseModel = xBase[k1];
                            yBaseModel = yBase[k1];
                            zBaseModel = zBase[k1];
                            BorderPointMerger.Basis(xsLeft, ysLeft, zsLeft, out xsRight, out ysRight, out zsRight, xBaseModel, yBaseModel, zBaseModel, numCC1, i1, k2,
                                xFoto, yFoto, zFoto, ref xBlock, ref yBlock, ref zBlock);
                            // An all-zero right station ends the method before this strip's block
                            // is written.
                            if (xsRight == 0 && ysRight == 0 && zsRight == 0)
                            {
                                bwAdd.Close();
                                fsAdd.Close();
                                return;
                            }
                            // Both stations are appended after the model points and named by their
                            // negated photo numbers, so left photo 17 becomes point "-17" at the
                            // origin; 6 model points give a block of 8 entries.
                            kpntLeft = kpntLeft + 1;
                            k1Add = -modLeft[k1];
                            pntName[kpntLeft] = System.Convert.ToString(k1Add);
                            xBlock[kpntLeft] = xsLeft;
                            yBlock[kpntLeft] = ysLeft;
                            zBlock[kpntLeft] = zsLeft;
                            kpntLeft = kpntLeft + 1;
                            k1Add = -modRight[k1];
                            pntName[kpntLeft] = System.Convert.ToString(k1Add);
                            xBlock[kpntLeft] = xsRight;
                            yBlock[kpntLeft] = ysRight;
                            zBlock[kpntLeft] = zsRight;
                        }
                        // Strip block header: strip number, the photos of the first model, and a
                        // point count that includes the two stations; each point then carries a
                        // name with x, y, z.
                        bwAdd.Write(k);
                        bwAdd.Write(modLeft[1]);
                        bwAdd.Write(modRight[1]);
                        bwAdd.Write(kpntLeft);
                        for (k1 = 1; k1 <= kpntLeft; k1++)
                        {
                            bwAdd.Write(pntName[k1]);
                            bwAdd.Write(xBlock[k1]);
                            bwAdd.Write(yBlock[k1]);
                            bwAdd.Write(zBlock[k1]);
                        }
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    brripCs.Close();
                    fsNNo.Close();
                }
                bwAdd.Close();
                fsAdd.Close();
            }
        }

        /// <summary>
        /// Runs relative orientation for every model in every strip. It reads aeroStrip, the camera
        /// store fstoreCam and fileAero, and writes one record per model to frelOrient in the same
        /// layout as OneStereo's curOrient file. Unlike OneStereo it has no single-model check, and
        /// iCond is 0 on every path.
        /// </summary>
        public void RelOrient(out int iCond)
        {
            int kModAero, kPntMod, kModelMod, k1Add, i, k1, k;
            int kpntLeft, limMarks;
            double aRepModel, aOmgModel, aPhiModel, bOmgModel, bPhiModel, remParModel, cBaseModel;
            double xo, yo, focModel;
            double xlPoint, ylPoint, xrPoint, yrPoint;
            string locPoint = "";
            string[] locCam = new string[10], locLeft = new string[10], b0 = new string[10], locTEnd = new string[10], locTRa = new string[10];
            string[] locString = new string[22], dummyMark = new string[22];
            double[] locD = new double[22], dummyD = new double[22];
            iCond = 0;
            kModAero = 0;
            xo = 0;
            yo = 0;
            focModel = 0;
            // When aeroStrip is missing, kModAero stays 0, so a present fileAero still leads to
            // frelOrient being recreated with no records.
            if (File.Exists(aeroStrip))
            {
                FileStream fsLeft = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                BinaryReader brLeft = new BinaryReader(fsLeft);
                try
                {
                    kModAero = brLeft.ReadInt32();
                    for (i = 1; i <= kModAero; i++)
                    {
                        kModelStrip[i] = brLeft.ReadInt32();
                        numCamera[i] = brLeft.ReadInt64();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fsLeft.Close();
                    brLeft.Close();
                }
            }
            if (File.Exists(fileAero))
            {
                FileStream fsRight = new FileStream(fileAero, FileMode.Open, FileAccess.Read);
                BinaryReader brRight = new BinaryReader(fsRight);
                if (File.Exists(frelOrient))
                    File.Delete(frelOrient);
                FileStream fs = new FileStream(frelOrient, FileMode.CreateNew);
                BinaryWriter sw = new BinaryWriter(fs);
                try
                {
                    // Each strip carries its own camera number, so the camera store is reread per
                    // strip to pick that strip's focal length and principal point.
                    for (k = 1; k <= kModAero; k++)
                    {
                        kPntMod = kModelStrip[k];
                        FileStream fsCamera = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
                        BinaryReader brCamera = new BinaryReader(fsCamera);
                        try
                        {
                            kCamera = System.Convert.ToInt32(brCamera.ReadString());
                            for (k1 = 1; k1 <= kCamera; k1++)
                            {
                                locCam[k1] = brCamera.ReadString();
                                locLeft[k1] = brCamera.ReadString();
                                b0[k1] = brCamera.ReadString();
                                locTEnd[k1] = brCamera.ReadString();
                                locTRa[k1] = brCamera.ReadString();
                                locString[k1] = brCamera.ReadString();
                                dummyMark[k1] = brCamera.ReadString();
                                numCam[k1] = System.Convert.ToInt32(locCam[k1]);
                                nameCam[k1] = locLeft[k1];
                                CameraFocal[k1] = System.Convert.ToDouble(b0[k1]);
                                CameraPrincipalX[k1] = System.Convert.ToDouble(locTEnd[k1]);
                                CameraPrincipalY[k1] = System.Convert.ToDouble(locTRa[k1]);
                                markCam[k1] = System.Convert.ToInt32(locString[k1]);
                                CameraDistortionCounts[k1] = System.Convert.ToInt32(dummyMark[k1]);
                                kModelMod = System.Convert.ToInt32(locString[k1]);
                                k1Add = System.Convert.ToInt32(dummyMark[k1]);
                                if (kModelMod > 0)
                                {
                                    for (i = 1; i <= kModelMod; i++)
                                    {
                                        locCam[i] = brCamera.ReadString();
                                        locLeft[i] = brCamera.ReadString();
                                        b0[i] = brCamera.ReadString();
                                        nMark[i] = System.Convert.ToInt32(locCam[i]);
                                        xMark[i] = System.Convert.ToDouble(locLeft[i]);
                                        yMark[i] = System.Convert.ToDouble(b0[i]);
                                    }
                                }

                                if (k1Add > 0)
                                {
                                    for (i = 1; i <= k1Add; i++)
                                    {
                                        locString[i] = brCamera.ReadString();
                                        dummyMark[i] = brCamera.ReadString();
                                        locD[i] = System.Convert.ToDouble(locString[i]);
                                        dummyD[i] = System.Convert.ToDouble(dummyMark[i]);
                                    }
                                }
                                // With no matching camera, the previous strip's constants stay in
                                // place, or zeros for the first strip.
                                if (numCamera[k] == numCam[k1])
                                {
                                    xo = CameraPrincipalX[k1];
                                    yo = CameraPrincipalY[k1];
                                    focModel = CameraFocal[k1];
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
                            brCamera.Close();
                            fsCamera.Close();
                        }

                        // Entries after the first modMark are packed from index 1 into pntName,
                        // xLeft, yLeft, xRight, yRight; values land in locals first, so skipped
                        // entries never touch those shared arrays.
                        for (k1 = 1; k1 <= kPntMod; k1++)
                        {
                            numModel[k1] = brRight.ReadInt64();
                            modLeft[k1] = brRight.ReadInt32();
                            modRight[k1] = brRight.ReadInt32();
                            modMark[k1] = brRight.ReadInt32();
                            modPoint[k1] = brRight.ReadInt32();
                            limMarks = modPoint[k1];
                            kpntLeft = 0;
                            for (i = 1; i <= limMarks; i++)
                            {
                                locPoint = brRight.ReadString();
                                xlPoint = brRight.ReadDouble();
                                ylPoint = brRight.ReadDouble();
                                xrPoint = brRight.ReadDouble();
                                yrPoint = brRight.ReadDouble();
                                if (i > modMark[k1])
                                {
                                    kpntLeft = kpntLeft + 1;
                                    pntName[kpntLeft] = locPoint;
                                    xLeft[kpntLeft] = xlPoint;
                                    yLeft[kpntLeft] = ylPoint;
                                    xRight[kpntLeft] = xrPoint;
                                    yRight[kpntLeft] = yrPoint;
                                }
                            }
                            // The focal length, the packed point pairs and the class field remPar
                            // go to Relative, whose outputs form this model's record.
                            BorderPointMerger.Relative(focModel, kpntLeft, xLeft, yLeft, xRight, yRight, out aOmgModel, out aPhiModel, out aRepModel, out bOmgModel, out bPhiModel,
                                remPar, out cBaseModel, out remParModel);
                            // An all-zero result for the first four outputs ends the method; no
                            // later model is written to frelOrient.
                            if (aOmgModel == 0 && aPhiModel == 0 && aRepModel == 0 && bOmgModel == 0)
                            {
                                fsRight.Close();
                                brRight.Close();
                                return;
                            }
                            sw.Write(numModel[k1]);
                            sw.Write(modLeft[k1]);
                            sw.Write(modRight[k1]);
                            sw.Write(aOmgModel);
                            sw.Write(aPhiModel);
                            sw.Write(aRepModel);
                            sw.Write(bOmgModel);
                            sw.Write(bPhiModel);
                            sw.Write(cBaseModel);
                            sw.Write(remParModel);
                            sw.Write(focModel);
                            sw.Write(xo);
                            sw.Write(yo);
                            sw.Write(kpntLeft);
                            for (i = 1; i <= kpntLeft; i++)
                            {
                                sw.Write(pntName[i]);
                                sw.Write(xLeft[i]);
                                sw.Write(yLeft[i]);
                                sw.Write(xRight[i]);
                                sw.Write(yRight[i]);
                            }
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
                         sw.Close();
                     }
                     fsRight.Close();
                     brRight.Close();
                 }
        }
  }
}
