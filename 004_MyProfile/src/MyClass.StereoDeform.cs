/*
 * Corrects the measured image coordinates of stereo models and joins flight strips into one block,
 * passing all data between steps through binary files. StereoDeform copies the source models into
 * curModel and looks up each strip's camera. It then applies fiducial, radial-distortion,
 * refraction and earth-curvature corrections, and leaves the result in curModel by way of fileAdd.
 * DifInterior reads the models in fileAero and, for each pair of neighbouring models in a strip,
 * writes the differences of their shared pass points to difMeasure. StripsJoin chains strip j onto
 * strip j-1 by absolute orientation, repeats this to drop outlier points, and writes freeBlock.
 * All three methods share the class arrays, indexed from 1, and a strip table read from aeroStrip
 * or fotoStrip.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        ////////////////////////////////////////////////////////////////////////
        public void StereoDeform(out int iCond, string curModel)             //
        ////////////////////////////////////////////////////////////////////////
        {
            // iCond is set to 0 here and no later line changes it. Failed fiducial corrections end
            // the method after a message box, or silently for result -99.
            iCond = 0;

            // Number of strips, read from aeroStrip; it stays 0 if that file is missing, and then
            // every later pass copies or corrects nothing.
            int n = 0;
            // Holds a model's mark count while copying, and later the fiducial count of the
            // strip's matched camera, which gates PhotoCorrect.
            int kTest = 0;
            // Number of block points read from aeroBlock. It stays 0 when that file is missing,
            // which turns off the refraction and earth-curvature corrections.
            int kTest1 = 0;
            // Starts as the fiducial count of the camera being read, then is replaced by each
            // model's own mark count. Points 1..kMark of a model are its measured marks.
            int kMark = 0;
            // Size of the distortion table of the last camera read. Because the camera loop stops
            // on a match, it is the matched camera's table.
            int kDist = 0;
            int k, n1 = 0;

            double x0Cam = 0;
            double y0Cam = 0;
            double fCam = 0;
            // Heights of the left and right photo centres and of the current ground point. They
            // are not reset between points or models, so a point with no matching block name
            // reuses the last height found (0 at the start).
            double zBlockLeft = 0;
            double zBlockRight = 0;
            double z0Block = 0;

            // Scratch strings for one camera record; the fiducial and distortion readers below
            // reuse the first slots of these arrays for their own fields.
            string[] typeCam = new string[10];
            string[] nameCamera = new string[10];
            string[] foCam = new string[10];
            string[] xoCamer = new string[10];
            string[] yoCamer = new string[10];
            string[] markCamer = new string[22];
            string[] dstrCamer = new string[22];
            // Radial distortion table of the camera being read, stored as pairs and passed whole
            // to RadialDist.
            double[] xMarkTmp = new double[22];
            double[] yMarkTmp = new double[22];

            Cursor.Current = Cursors.WaitCursor;

/////////////
            if (File.Exists(aeroStrip))
            {
                // Strip table: a count n, then for each strip its model count and camera number.
                // Every later pass walks the model files strip by strip and model by model from
                // this table, so those files must hold the models in the same order and number.
                FileStream fs = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                try
                {
                    n = r.ReadInt32();
                    for (k = 1; k <= n; k++)
                    {
                        kModelStrip[k] = r.ReadInt32();
                        numCamera[k] = r.ReadInt64();
                    }
                }

                catch (Exception e)
                {
                    // A read failure is only written to the console; loading stops at that point
                    // and the later passes use whatever was read before it.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
            }
////////////////////////////////

            if (File.Exists(aeroSource))
            {
                // First pass copies the source models unchanged into curModel, record by record,
                // so the correction pass below can read curModel while writing fileAdd.
                FileStream fs = new FileStream(aeroSource, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
////////
                if (File.Exists(curModel))
                {
                    // The old file is deleted first because FileMode.CreateNew throws when the
                    // file already exists.
                    File.Delete(curModel);
                }
                FileStream fs1 = new FileStream(curModel, FileMode.CreateNew);
                BinaryWriter w1 = new BinaryWriter(fs1);
////////

                try
                {
                    for (int i = 1; i <= n; i++)
                    {
                        n1 = kModelStrip[i];
                        for (k = 1; k <= n1; k++)
                        {
                            // Model record layout used by every model file here: a long model
                            // number, the left and right photo numbers, the mark count and the
                            // point count. Then, for each point, its name followed by left x, y
                            // and right x, y.
                            nMod = r.ReadInt64();
                            nLeft = r.ReadInt32();
                            nRight = r.ReadInt32();
                            kTest = r.ReadInt32();
                            int nPoint = r.ReadInt32();

                            for (int j = 1; j <= nPoint; j++)
                            {
                                pntName[j] = r.ReadString();
                                xLeft[j] = r.ReadDouble();
                                yLeft[j] = r.ReadDouble();
                                xRight[j] = r.ReadDouble();
                                yRight[j] = r.ReadDouble();
                            }
///////
                            w1.Write(nMod);
                            w1.Write(nLeft);
                            w1.Write(nRight);
                            w1.Write(kTest);
                            w1.Write(nPoint);
                            for (int j = 1; j <= nPoint; j++)
                            {
                                w1.Write(pntName[j]);
                                w1.Write(xLeft[j]);
                                w1.Write(yLeft[j]);
                                w1.Write(xRight[j]);
                                w1.Write(yRight[j]);
                            }
///////
                        }
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
                w1.Close();
                fs1.Close();
            }

/////////////
            kTest1 = 0;
            // Block file: four header doubles and two more that are skipped, then kTest1 named
            // points with x, y and z. This method uses only their names and heights.
            if (File.Exists(aeroBlock))
            {
                FileStream fs = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                double x0, y0, xl, yl;
                try
                {
                    x0 = r.ReadDouble();
                    y0 = r.ReadDouble();
                    xl = r.ReadDouble();
                    yl = r.ReadDouble();
                    r.ReadDouble();
                    r.ReadDouble();
                    kTest1 = r.ReadInt32();
                    for (k = 1; k <= kTest1; k++)
                    {
                        blockName[k] = r.ReadString();
                        xBlock[k] = r.ReadDouble();
                        yBlock[k] = r.ReadDouble();
                        zBlock[k] = r.ReadDouble();
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
            }

/////////////

            if (File.Exists(curModel))
            {
                // Correction pass: reads curModel and writes the corrected models to fileAdd in
                // the same record layout.
                FileStream fs = new FileStream(curModel, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
////////
                if (File.Exists(fileAdd))
                {
                    File.Delete(fileAdd);
                }

                FileStream fs1 = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter w1 = new BinaryWriter(fs1);
////////

                try
                {
                    for (int i = 1; i <= n; i++)
                    {
                        n1 = kModelStrip[i];
////////
                        FileStream fs2 = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
                        BinaryReader r1 = new BinaryReader(fs2);
                        try
                        {
                            // The camera file is all strings: a count, then seven fields per
                            // camera (number, name, focal length, principal point x and y,
                            // fiducial count, distortion count). Each camera's fiducials and
                            // distortion pairs follow its fields and are read even for cameras
                            // that do not match, so the reader stays in step.
                            kCamera = Convert.ToInt32(r1.ReadString());
                            for (k = 1; k <= kCamera; k++)
                            {
                                typeCam[k] = r1.ReadString();
                                nameCamera[k] = r1.ReadString();
                                foCam[k] = r1.ReadString();
                                xoCamer[k] = r1.ReadString();
                                yoCamer[k] = r1.ReadString();
                                markCamer[k] = r1.ReadString();
                                dstrCamer[k] = r1.ReadString();

                                // Convert parses with the current culture, so the decimal
                                // separator in the camera file has to match it.
                                numCam[k] = Convert.ToInt32(typeCam[k]);
                                nameCam[k] = nameCamera[k];
                                CameraFocal[k] = Convert.ToDouble(foCam[k]);
                                CameraPrincipalX[k] = Convert.ToDouble(xoCamer[k]);
                                CameraPrincipalY[k] = Convert.ToDouble(yoCamer[k]);
                                markCam[k] = Convert.ToInt32(markCamer[k]);
                                CameraDistortionCounts[k] = Convert.ToInt32(dstrCamer[k]);

                                kMark = Convert.ToInt32(markCamer[k]);
                                kDist = Convert.ToInt32(dstrCamer[k]);

                                if (kMark > 0)
                                {
                                    // Each fiducial is a number with calibrated x and y. They land
                                    // in nMark, xMark and yMark at 1..kMark, overwriting the
                                    // values of the camera read before.
                                    for (int j = 1; j <= kMark; j++)
                                    {
                                        typeCam[j] = r1.ReadString();
                                        nameCamera[j] = r1.ReadString();
                                        foCam[j] = r1.ReadString();

                                        nMark[j] = Convert.ToInt32(typeCam[j]);
                                        xMark[j] = Convert.ToDouble(nameCamera[j]);
                                        yMark[j] = Convert.ToDouble(foCam[j]);
                                    }
                                }

                                if (kDist > 0)
                                {
                                    // Each distortion entry is a pair of numbers stored in
                                    // xMarkTmp and yMarkTmp at 1..kDist.
                                    for (int j = 1; j <= kDist; j++)
                                    {
                                        markCamer[j] = r1.ReadString();
                                        dstrCamer[j] = r1.ReadString();

                                        xMarkTmp[j] = Convert.ToDouble(markCamer[j]);
                                        yMarkTmp[j] = Convert.ToDouble(dstrCamer[j]);
                                    }
                                }

                                // The strip's camera number from aeroStrip selects the camera. On
                                // a match, its fiducial count, principal point and focal length
                                // are kept and the loop stops, so the fiducial and distortion
                                // arrays now hold this camera's data.
                                if (numCamera[i] == numCam[k])
                                {
                                    kTest = kMark;
                                    x0Cam = CameraPrincipalX[k];
                                    y0Cam = CameraPrincipalY[k];
                                    fCam = CameraFocal[k];
                                    break;
                                }
                            }
                        }

                        catch (Exception e)
                        {
                            Console.WriteLine("The Read operation failed as expected.");
                        }
                        finally
                        {
                            r1.Close();
                            fs2.Close();
                        }
////////

                        for (k = 1; k <= n1; k++)
                        {
                            // The model header is written before correction and passes through
                            // unchanged; only the point coordinates change.
                            numModel[k] = r.ReadInt64();
                            modLeft[k] = r.ReadInt32();
                            modRight[k] = r.ReadInt32();
                            modMark[k] = r.ReadInt32();
                            modPoint[k] = r.ReadInt32();
///////
                            w1.Write(numModel[k]);
                            w1.Write(modLeft[k]);
                            w1.Write(modRight[k]);
                            w1.Write(modMark[k]);
                            w1.Write(modPoint[k]);
///////
                            kMark = modMark[k];
                            int nPoint = modPoint[k];
                            for (int j = 1; j <= nPoint; j++)
                            {
                                pntName[j] = r.ReadString();
                                xLeft[j] = r.ReadDouble();
                                yLeft[j] = r.ReadDouble();
                                xRight[j] = r.ReadDouble();
                                yRight[j] = r.ReadDouble();
                            }
/////////////
                            if (kTest > 3 && kMark > 3)
                            {
                                // Corrects the left photo's coordinates in place from the
                                // fiducials. Result -99 ends the method without a message; -1, -2
                                // and -3 end it after telling the user which fiducial check
                                // failed.
                                BorderPointMerger.PhotoCorrect(kTest, nMark, xMark, yMark, x0Cam, y0Cam, kMark, 
                                                    nPoint, ref xLeft, ref yLeft, out int kRes);
                                if (kRes == -99)
                                {
                                    return;
                                }

                                if (kRes == -1)
                                {
                                    MessageBox.Show("Fiducials number < 4",
                                        "Aerotriangulation", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                                    return;
                                }

                                if (kRes == -2)
                                {
                                    MessageBox.Show("Fiducials number != 4 and != 8",
                                        "Aerotriangulation", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                                    return;
                                }

                                if (kRes == -3)
                                {
                                    MessageBox.Show("Fiducials - Different coordinates system",
                                        "Aerotriangulation", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                                    return;
                                }

                                // Same fiducial correction for the right photo, with the same
                                // result codes.
                                BorderPointMerger.PhotoCorrect(kTest, nMark, xMark, yMark, x0Cam, y0Cam, kMark, 
                                                    nPoint, ref xRight, ref yRight, out kRes);
                                if (kRes == -99)
                                {
                                    return;
                                }

                                if (kRes == -1)
                                {
                                    MessageBox.Show("Fiducials number < 4",
                                        "Aerotriangulation", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                                    return;
                                }

                                if (kRes == -2)
                                {
                                    MessageBox.Show("Fiducials number != 4 and != 8",
                                        "Aerotriangulation", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                                    return;
                                }

                                if (kRes == -3)
                                {
                                    MessageBox.Show("Fiducials - Different coordinates system",
                                        "Aerotriangulation", MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation);
                                    return;
                                }

                                // Radial distortion is applied only to the points after the first
                                // kMark, leaving the marks themselves as they are.
                                if (kDist > 0)
                                {
                                    for (int j = kMark + 1; j <= nPoint; j++)
                                    {
                                        BorderPointMerger.RadialDist(xMarkTmp, yMarkTmp, xLeft[j], yLeft[j],
                                                          out double ya, out double yb);
                                        xLeft[j] = ya;
                                        yLeft[j] = yb;

                                        BorderPointMerger.RadialDist(xMarkTmp, yMarkTmp, xRight[j], yRight[j],
                                            out ya, out yb);
                                        xRight[j] = ya;
                                        yRight[j] = yb;
                                    }
                                }

                                // Refraction and earth curvature need heights, so they run only
                                // when aeroBlock supplied block points.
                                if (kTest1 > 0)
                                {
                                    for (int j = kMark + 1; j <= nPoint; j++)
                                    {
                                        // Scans every block point. An exact name match gives the
                                        // ground height z0Block; any other name is checked for
                                        // being a photo-centre record.
                                        for (int j1 = 1; j1 <= kTest1; j1++)
                                        {
                                            if (blockName[j1] == pntName[j])
                                            {
                                                z0Block = zBlock[j1];
                                            }
                                            else
                                            {
                                                // A name is parsed as a number when it contains '-'
                                                // or is all digits. The '-' test breaks out with k1
                                                // still 0, and the first non-digit sets k1 to 1. For
                                                // example, "-15" and "12" are parsed, while "A12" is
                                                // skipped.
                                                sTmp = blockName[j1];
                                                int k1 = 0;
                                                for (int kk = 0; kk < sTmp.Length; ++kk)
                                                {
                                                    if (sTmp.IndexOf('-') > -1)
                                                    {
                                                        break;
                                                    }
                                                    if (char.IsDigit(sTmp[kk]) == false)
                                                    {
                                                        k1 = k1 + 1;
                                                        break;
                                                    }
                                                }

                                                if (k1 <= 0 && int.TryParse(blockName[j1], out int kNum))
                                                {
                                                    // Only negative numbers mark photo centres: the
                                                    // absolute value is compared with the model's left
                                                    // and right photo numbers. For example, block point
                                                    // "-15" with z 2500, in a model whose left photo is
                                                    // 15, sets zBlockLeft to 2500.
                                                    if (kNum < 0)
                                                    {
                                                        kNum = Math.Abs(kNum);
                                                        if (modLeft[k] == kNum)
                                                        {
                                                            zBlockLeft = zBlock[j1];
                                                        }
                                                        else if (modRight[k] == kNum)
                                                        {
                                                            zBlockRight = zBlock[j1];
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Both photo heights, scaled by 0.001, must be at most 14,
                                        // so heights up to 14000 in block units pass and zero
                                        // heights pass. The first point that fails this check
                                        // stops the loop, so it and the later points of this model
                                        // are written without these two corrections.
                                        if (0.001 * zBlockLeft <= 14 && 0.001 * zBlockRight <= 14)
                                        {
                                            // Refraction is applied before earth curvature, each
                                            // to the left and then the right photo. Each call
                                            // takes the focal length, that photo's height and the
                                            // point's ground height, and its outputs replace the
                                            // point's coordinates.
                                            BorderPointMerger.Refraction(xLeft[j], yLeft[j], fCam, zBlockLeft, 
                                                              z0Block, out double ya, out double yb);
                                            xLeft[j] = ya;
                                            yLeft[j] = yb;

                                            BorderPointMerger.Refraction(xRight[j], yRight[j], fCam, zBlockRight, 
                                                              z0Block, out ya, out yb);
                                            xRight[j] = ya;
                                            yRight[j] = yb;

                                            BorderPointMerger.EarthCurv(xLeft[j], yLeft[j], fCam, zBlockLeft, 
                                                             z0Block, out ya, out yb);
                                            xLeft[j] = ya;
                                            yLeft[j] = yb;

                                            BorderPointMerger.EarthCurv(xRight[j], yRight[j], fCam, zBlockRight, 
                                                             z0Block, out ya, out yb);
                                            xRight[j] = ya;
                                            yRight[j] = yb;
                                        }
                                        else { break; }
                                    }
                                }
                            }
/////////////
                            for (int j = 1; j <= nPoint; j++)
                            {
                                w1.Write(pntName[j]);
                                w1.Write(xLeft[j]);
                                w1.Write(yLeft[j]);
                                w1.Write(xRight[j]);
                                w1.Write(yRight[j]);
                            }
                        }
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    w1.Close();
                    File.Delete(fileAdd);
                }
                finally
                {
                    r.Close();
                    fs.Close();
                    w1.Close();
                    fs1.Close();
                }
            }
////////
            if (File.Exists(fileAdd))
            {
                // Final pass copies fileAdd back over curModel, so the corrected models end up
                // under curModel and fileAdd keeps an identical copy.
                FileStream fs = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
////////
                if (File.Exists(curModel))
                {
                    File.Delete(curModel);
                }
                FileStream fs1 = new FileStream(curModel, FileMode.CreateNew);
                BinaryWriter w1 = new BinaryWriter(fs1);
////////
                try
                {
                    for (int i = 1; i <= n; i++)
                    {
                        n1 = kModelStrip[i];
                        for (k = 1; k <= n1; k++)
                        {
                            nMod = r.ReadInt64();
                            nLeft = r.ReadInt32();
                            nRight = r.ReadInt32();
                            kTest = r.ReadInt32();
                            int nPoint = r.ReadInt32();

                            for (int j = 1; j <= nPoint; j++)
                            {
                                pntName[j] = r.ReadString();
                                xLeft[j] = r.ReadDouble();
                                yLeft[j] = r.ReadDouble();
                                xRight[j] = r.ReadDouble();
                                yRight[j] = r.ReadDouble();
                            }
///////
                            w1.Write(nMod);
                            w1.Write(nLeft);
                            w1.Write(nRight);
                            w1.Write(kTest);
                            w1.Write(nPoint);
                            for (int j = 1; j <= nPoint; j++)
                            {
                                w1.Write(pntName[j]);
                                w1.Write(xLeft[j]);
                                w1.Write(yLeft[j]);
                                w1.Write(xRight[j]);
                                w1.Write(yRight[j]);
                            }
///////
                        }
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
                w1.Close();
                fs1.Close();
            }
        }

        ////////////////////////////////////////////////////////////////////////
        public void DifInterior(out int iCond, out int kMod)                 //
        ////////////////////////////////////////////////////////////////////////
        {
            // iCond ends at -1 if any neighbouring pair of models shares no pass point. kMod
            // returns the total number of models over all strips.
            iCond = 0;
            string sTmp1, sTmp2, sTmp3;
            sTmp1 = "";
            sTmp2 = "";
            // Collects one phrase per failing model pair, so all failures are reported in a single
            // message at the end.
            sTmp3 = "Errors: ";

            int kStrip = 0, kTest = 0;
            int kTest1;
            int kModel = 0;
            int kErr = 0;
            int kLeft, kRight, kMark, kMark1, kCheckMark;
            long model, model1;
            kMod = 0;
            if (File.Exists(aeroStrip))
            {
                FileStream fs = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                try
                {
                    kStrip = r.ReadInt32();
                    for (int i = 1; i <= kStrip; i++)
                    {
                        kModelStrip[i] = r.ReadInt32();
                        numCamera[i] = r.ReadInt64();
                        // Sums the model counts of all strips into kTest.
                        kTest = kTest + kModelStrip[i];
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
            }

            kMod = kTest;
            // A lone model has no neighbour, so no differences are computed and difMeasure is left
            // as it was.
            if (kTest == 1)
            {
                return;
            }
////////////////////////////////
            if (File.Exists(fileAero))
            {
                // Copies every model except the first of each strip into fileAdd. Reading fileAero
                // and fileAdd side by side then pairs model i with model i+1 of the same strip.
                // For example, a strip with models 101, 102 and 103 puts 102 and 103 in fileAdd.
                FileStream fs = new FileStream(fileAero, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
////////
                if (File.Exists(fileAdd))
                {
                    File.Delete(fileAdd);
                }

                FileStream fs1 = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter w1 = new BinaryWriter(fs1);
////////

                try
                {
                    for (int i1 = 1; i1 <= kStrip; i1++)
                    {
                        kTest1 = kModelStrip[i1];
                        for (int i = 1; i <= kTest1; i++)
                        {
                            model = r.ReadInt64();
                            kLeft = r.ReadInt32();
                            kRight = r.ReadInt32();
                            kTest = r.ReadInt32();
                            kModel = r.ReadInt32();
                            for (int j = 1; j <= kModel; j++)
                            {
                                pntName[j] = r.ReadString();
                                xLeft[j] = r.ReadDouble();
                                yLeft[j] = r.ReadDouble();
                                xRight[j] = r.ReadDouble();
                                yRight[j] = r.ReadDouble();
                            }

                            if (i > 1)
                            {
                                w1.Write(model);
                                w1.Write(kLeft);
                                w1.Write(kRight);
                                w1.Write(kTest);
                                w1.Write(kModel);
                                for (int j = 1; j <= kModel; j++)
                                {
                                    w1.Write(pntName[j]);
                                    w1.Write(xLeft[j]);
                                    w1.Write(yLeft[j]);
                                    w1.Write(xRight[j]);
                                    w1.Write(yRight[j]);
                                }
                            }
///////
                        }
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
                w1.Close();
                fs1.Close();
            }

//////
            if (File.Exists(fileAero))
            {
////
                FileStream fs = new FileStream(fileAero, FileMode.Open, FileAccess.Read);
                // Difference pass: fileAero and fileAdd are read together, and r1 advances only
                // when the current model has a successor in its strip.
                BinaryReader r = new BinaryReader(fs);
////

                if (File.Exists(fileAdd))
                {
                    FileStream fs1 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader r1 = new BinaryReader(fs1);
////

                    if (File.Exists(difMeasure))
                    {
                        File.Delete(difMeasure);
                    }

                    FileStream fs2 = new FileStream(difMeasure, FileMode.CreateNew);
                    BinaryWriter w2 = new BinaryWriter(fs2);
////

                    try
                    {
                        for (int i1 = 1; i1 <= kStrip; i1++)
                        {
                            kTest1 = kModelStrip[i1];
                            // A strip with a single model yields no pairs.
                            if (kTest1 > 0)
                            {
                                for (int i = 1; i <= kTest1; i++)
                                {
                                    model = r.ReadInt64();
                                    kLeft = r.ReadInt32();
                                    kRight = r.ReadInt32();
                                    kMark = r.ReadInt32();
                                    kModel = r.ReadInt32();
                                    for (int j = 1; j <= kModel; j++)
                                    {
                                        pntName[j] = r.ReadString();
                                        xLeft[j] = r.ReadDouble();
                                        yLeft[j] = r.ReadDouble();
                                        xRight[j] = r.ReadDouble();
                                        yRight[j] = r.ReadDouble();
                                    }

                                    // The last model of a strip has no successor. fileAdd holds
                                    // one record fewer per strip, and this condition consumes
                                    // exactly those records.
                                    if (i < kTest1)
                                    {
                                        int kPoint = 0;

                                        model1 = r1.ReadInt64();
                                        kLeft = r1.ReadInt32();
                                        kRight = r1.ReadInt32();
                                        kMark1 = r1.ReadInt32();
                                        kCheckMark = r1.ReadInt32();

                                        for (int j = 1; j <= kCheckMark; j++)
                                        {
                                            nameAdd[j] = r1.ReadString();
                                            xAdd[j] = r1.ReadDouble();
                                            yAdd[j] = r1.ReadDouble();
                                            xRes[j] = r1.ReadDouble();
                                            yRes[j] = r1.ReadDouble();
                                        }

                                        // Only points after each model's marks are matched, and
                                        // the first equal name in the next model is used. The
                                        // right photo of model i is the left photo of model i+1,
                                        // so each difference compares two measurements of one
                                        // point on one photo. For example, xRight 12.340 in model
                                        // 101 and xLeft 12.310 in model 102 give DifferenceX
                                        // 0.030.
                                        for (int j = kMark + 1; j <= kModel; j++)
                                        {
                                            for (int k = kMark1 + 1; k <= kCheckMark; k++)
                                            {
                                                if (pntName[j] == nameAdd[k])
                                                {
                                                    kPoint = kPoint + 1;
                                                    nameDif[kPoint] = pntName[j];
                                                    DifferenceX[kPoint] = xRight[j] - xAdd[k];
                                                    DifferenceY[kPoint] = yRight[j] - yAdd[k];
                                                    break;
                                                }
                                            }
                                        }

                                        // No shared pass point: the pair is recorded, iCond
                                        // becomes -1, nothing is written for the pair, and the
                                        // next pair of this strip is checked.
                                        if(kPoint == 0)
                                        {
                                            kErr = kErr + 1;
                                            sTmp1 = Convert.ToString(model);
                                            sTmp2 = Convert.ToString(model1);
                                            sTmp3 = sTmp3 + "Models " + sTmp1 + "-" + sTmp2 + 
                                                    "-Pass points are absent;";
                                            iCond = -1;
                                            continue;
                                        }

                                        // difMeasure record: point count, both model numbers, then
                                        // a name and the x and y differences for each point.
                                        w2.Write(kPoint);
                                        w2.Write(model);
                                        w2.Write(model1);
                                        for (int j = 1; j <= kPoint; j++)
                                        {
                                            w2.Write(nameDif[j]);
                                            w2.Write(DifferenceX[j]);
                                            w2.Write(DifferenceY[j]);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    catch (Exception e)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        fs.Close();
                        r.Close();
                    }
                    fs1.Close();
                    r1.Close();
                    fs2.Close();
                    w2.Close();
                }
            }
            // Shows every collected error at once and marks the whole run as failed.
            if (kErr > 0)
            {
                MessageBox.Show(sTmp3, "Interior Orientation", MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                iCond = -1;
            }
        }

        ////////////////////////////////////////////////////////////////////////
        public void StripsJoin(out int iCond)                                //
        ////////////////////////////////////////////////////////////////////////
        {
            // iCond is left at 0. A failed orientation ends the method without rewriting
            // freeBlock.
            iCond = 0;

            int kTest = 0;
            int kTest1 = 0;
            int kStrip = 0;
            int kPoint = 0;
            int kCam = 0;
            int kDif = 0;
            string sTmp1 = "";
            string sTmp2 = "";

///////////////////
            kStrip = 0;
            Cursor.Current = Cursors.WaitCursor;

            if (File.Exists(fotoStrip))
            {
                // fotoStrip holds the strip count, then for each strip three ints and nFoto named
                // points with x, y and z. All strips' points are appended to one set of block
                // arrays from index 1, and kp1Foto/kp2Foto give each strip's inclusive range. For
                // example, strips of 40 and 35 points get the ranges 1..40 and 41..75.
                FileStream fs = new FileStream(fotoStrip, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fs);
                int nFoto;
                int nn = 0;
                double x1, y1, z1;
                try
                {
                    kStrip = r.ReadInt32();
                    for (int i = 1; i <= kStrip; i++)
                    {
                        // The first int is read and discarded. The second is kept as k1Photo and
                        // the third as k2Photo; both are copied unchanged into freeBlock.
                        kTest = r.ReadInt32();
                        kTest = r.ReadInt32();
                        kTest1= r.ReadInt32();
                        nFoto = r.ReadInt32();
                        for (int j = 1; j <= nFoto; j++)
                        {
                            sTmp1 = r.ReadString();
                            x1 = r.ReadDouble();
                            y1 = r.ReadDouble();
                            z1 = r.ReadDouble();
                            nn = nn + 1;
                            blockName[nn] = sTmp1;
                            xBlock[nn] = x1;
                            yBlock[nn] = y1;
                            zBlock[nn] = z1;
                        }
                        k1Photo[i] = kTest;
                        k2Photo[i] = kTest1;
                        if (i == 1)
                        {
                            kp1Foto[i] = 1;
                            kp2Foto[i] = nFoto;
                        }
                        if (i > 1)
                        {
                            kp1Foto[i] = kp2Foto[i - 1] + 1;
                            kp2Foto[i] = kp2Foto[i - 1] + nFoto;
                        }
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    r.Close();
                    fs.Close();
                }
            }
            ///////////////
            if (kStrip < 2)
            {
                // With fewer than two strips there is nothing to join, so freeBlock gets strip 1
                // exactly as read.
                if (File.Exists(freeBlock))
                {
                    File.Delete(freeBlock);
                }

                FileStream fs = new FileStream(freeBlock, FileMode.CreateNew);
                BinaryWriter w = new BinaryWriter(fs);

                w.Write(kStrip);
                w.Write(k1Photo[1]);
                w.Write(k2Photo[1]);
                w.Write(kp1Foto[1]);
                w.Write(kp2Foto[1]);
                for (int i = kp1Foto[1]; i <= kp2Foto[1]; i++)
                {
                    w.Write(blockName[i]);
                    w.Write(xBlock[i]);
                    w.Write(yBlock[i]);
                    w.Write(zBlock[i]);
                }
                w.Close();
                fs.Close();
                return;
            }
            ////////////////
            for (int i = 1; i <= 10; ++i)
            {
                // Each pass orients strips 2..kStrip in order, each onto the previous strip, which
                // was already transformed earlier in the same pass, so every strip ends up in
                // strip 1's system. Passes repeat, at most ten times, while any outlier was
                // renamed, and the coordinates overwritten in one pass are the input of the next.
                kTest1 = 0;
                kTest = 0;
                kPoint = 0;
                for (int j = 2; j <= kStrip; j++)
                {
                    // n1..n2 is the previous strip's range in the block arrays, and n3..n4 is the
                    // current strip's range.
                    int n1 = kp1Foto[j - 1];
                    int n2 = kp2Foto[j - 1];
                    int n3 = kp1Foto[j];
                    int n4 = kp2Foto[j];
                    ////////////////////////////
                    for (int k = n1; k <= n2; k++)
                    {
                        for (int k1 = n3; k1 <= n4; k1++)
                        {
                            // Control points are the names found in both strips, taken with the
                            // previous strip's coordinates. The break makes a name repeated in the
                            // current strip count only once.
                            if (blockName[k] == blockName[k1])
                            {
                                kTest1 = kTest1 + 1;
                                nameBlock[kTest1] = blockName[k];
                                e1Photo[kTest1] = xBlock[k];
                                e2Photo[kTest1] = yBlock[k];
                                e3Photo[kTest1] = zBlock[k];
                                break;
                            }
                        }
                    }
                    /////////////////////////////
                    for (int k = n3; k <= n4; k++)
                    {
                        // All points of the current strip, in range order, are passed in to be
                        // transformed.
                        kTest = kTest + 1;
                        fotoName[kTest] = blockName[k];
                        xFoto[kTest] = xBlock[k];
                        yFoto[kTest] = yBlock[k];
                        zFoto[kTest] = zBlock[k];
                    }
                    //////////////////////////////

                    BorderPointMerger.AbsOrient(kTest1, nameBlock, e1Photo, e2Photo, e3Photo, kTest,
                                     fotoName, xFoto, yFoto, zFoto, ref tmpName1, ref xPhoto, ref yPhoto, 
                                     ref tmpName2, ref xBase, ref yBase, ref zBase, out int kResult, ref nameFin, 
                                     ref FinalLineX, ref FinalLineY, ref zFin);

                    // A result of 0 means the orientation failed; the method returns at once and
                    // freeBlock is not written.
                    if (kResult == 0)
                    {
                        return;
                    }
                    ////////////////////////////
                    kTest = 0;
                    // Transformed points are written back by position, so the n-th output replaces
                    // the n-th point of the strip's range, name included.
                    for (int k = n3; k <= n4; k++)
                    {
                        kTest = kTest + 1;
                        blockName[k] = nameFin[kTest];
                        xBlock[k] = FinalLineX[kTest];
                        yBlock[k] = FinalLineY[kTest];
                        zBlock[k] = zFin[kTest];
                    }
                    kTest1 = 0;
                    kTest = 0;
                    int kTest2 = 0;
                    double delta1 = 0;
                    // Residual check: for each shared name, takes the 3D distance between the
                    // previous strip's point and the transformed point. delta1 becomes their mean,
                    // and delta2 becomes the mean absolute deviation from that mean.
                    for (int k = n1; k <= n2; k++)
                    {
                        for (int k1 = n3; k1 <= n4; k1++)
                        {
                            if (blockName[k] == blockName[k1])
                            {
                                double xRaz = xBlock[k1] - xBlock[k];
                                double yRaz = yBlock[k1] - yBlock[k];
                                double zRaz = zBlock[k1] - zBlock[k];
                                double delta = Math.Sqrt(xRaz * xRaz + yRaz * yRaz + zRaz * zRaz);
                                delta1 = delta1 + delta;
                                kTest2 = kTest2 + 1;
                                namePhoto[kTest2] = blockName[k];
                                scaleFoto[kTest2] = delta;
                                numPhoto[kTest2] = k1;
                            }
                        }
                    }
                    // With no shared points this divides zero by zero, the averages are not
                    // finite, the comparison below is false, and nothing is renamed.
                    delta1 = delta1 / kTest2;
                    double delta2 = 0;
                    for (int k = 1; k <= kTest2; ++k)
                    {
                        scaleFoto[k] = Math.Abs(scaleFoto[k] - delta1);
                        delta2 = delta2 + scaleFoto[k];
                    }
                    delta2 = delta2 / kTest2;
                    delta1 = 0;
                    // Finds the shared point whose distance deviates most from the mean; kCam is
                    // its index in the block arrays.
                    for (int k = 1; k <= kTest2; ++k)
                    {
                        if (scaleFoto[k] > delta1)
                        {
                            sTmp1 = namePhoto[k];
                            delta1 = scaleFoto[k];
                            kCam = numPhoto[k];
                        }
                    }
                    // The point is an outlier when its deviation exceeds three times the mean
                    // deviation and more than three points are shared. For example, distances of
                    // 0.1 five times and 1.1 once give mean 0.25, deviations 0.15 and 0.85, and
                    // mean deviation 0.267; since 0.85 > 0.80, the point is renamed.
                    if (delta1 > 3 * delta2 && kTest2 > 3)
                    {
                        for (int k = n3; k <= n4; k++)
                        {
                            int kName = 1;
                            if (blockName[k] == sTmp1)
                            {
                                kName = 0;
                            }
                            // The point is renamed only in the current strip, as strip number,
                            // underscore and name ("3_105" for point 105 in strip 3). It then no
                            // longer matches the previous strip in later passes, and the old and
                            // new names are kept for restoring. At most one point per strip is
                            // renamed in each pass.
                            if (kName == 0 && kCam == k)
                            {
                                kPoint = kPoint + 1;
                                sTmp1 = Convert.ToString(j);
                                sTmp2 = sTmp1 + "_" + blockName[k];
                                kDif = kDif + 1;
                                nameTmp1[kDif] = sTmp2;
                                nameTmp2[kDif] = blockName[k];
                                blockName[k] = sTmp2;
                                break;
                            }
                        }
                    }
                }
                // If no point was renamed in any strip, the joined block is stable and the passes
                // stop.
                if (kPoint == 0)
                {
                    break;
                }
            }

            // Gives renamed points back their original names, so freeBlock keeps the names from
            // fotoStrip; renamed points all lie in strips 2..kStrip.
            for (int j = 2; j <= kStrip; j++)
            {
                int n1 = kp1Foto[j - 1];
                int n2 = kp2Foto[j - 1];
                int n3 = kp1Foto[j];
                int n4 = kp2Foto[j];
                for (int k = n1; k <= n2; k++)
                {
                    for (int k1 = n3; k1 <= n4; k1++)
                    {
                        if (kDif > 0)
                        {
                            for (int kk = 1; kk <= kDif; kk++)
                            {
                                if (nameTmp1[kk] == blockName[k1])
                                {
                                    blockName[k1] = nameTmp2[kk];
                                }
                            }
                        }
                    }
                }
            }
///////////////
            if (File.Exists(freeBlock))
            {
                File.Delete(freeBlock);
            }

            // freeBlock layout: the strip count, then for each strip its two header ints, its
            // range in the block arrays, and its points with name, x, y and z, now all in strip
            // 1's system.
            FileStream fs1 = new FileStream(freeBlock, FileMode.CreateNew);
            BinaryWriter w1 = new BinaryWriter(fs1);
            w1.Write(kStrip);
            for (int i = 1; i <= kStrip; i++)
            {
                w1.Write(k1Photo[i]);
                w1.Write(k2Photo[i]);
                w1.Write(kp1Foto[i]);
                w1.Write(kp2Foto[i]);
                for (int j = kp1Foto[i]; j <= kp2Foto[i]; j++)
                {
                    w1.Write(blockName[j]);
                    w1.Write(xBlock[j]);
                    w1.Write(yBlock[j]);
                    w1.Write(zBlock[j]);
                }
            }
            fs1.Close();
            w1.Close();
        }
    }
}
