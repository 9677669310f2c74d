/*
 * Converts stereo model measurements into per-photo point lists and writes them to one binary
 * photo file. First it reads the strip file for each strip's model count and camera number. It
 * then splits every model's measured points into a left-photo list and a right-photo list and
 * writes both to the intermediate file fileAdd. Next it reads fileAdd back strip by strip, looks
 * up the strip's camera for focal length and principal point, and merges neighbouring models into
 * one list per photo. Each photo's projection centre comes from the block point whose
 * hyphen-marked name matches the photo number. All tables are class fields indexed from 1, and
 * they are filled in this fixed order, since each stage reads what the one before it stored.
 */
namespace MyProfile
{
    public partial class MyClass
    {
// output = aerial phototriangulation in strip
        public void StereoToMono(out int iCond)
        {
// input: aeroStrip, fileAero, fstoreCam, aeroBlock (for control points, if it exists)
// output: aerialPhoto
            int iDone, ind1, ind2;
            int i, j, k, m, n;
            int n1, n2, m1, n7, ii4, nChk, n1str;
            int i1, i2;
            int i1Right, i2Right;
            int iChk, iPhoto;
            // These text buffers are indexed from 1, so they hold at most nine camera records or
            // fiducial marks; slot 0 is never used.
            string[] strLine = new string[10];
            string[] sLine1 = new string[10];
            string[] sLine2 = new string[10];
            string[] sLine3 = new string[10];
            string[] sLine4 = new string[10];
            // With index 0 unused, the distortion buffers hold up to 21 value pairs per camera.
            string[] sLine5 = new string[22];
            string[] sLine6 = new string[22];
            double[] xDistortion = new double[22];
            double[] yDistortion = new double[22];

//			reading the number of models and the camera number of each strip
            iCond = 0;
            iChk = 0;
            n = 0;
            ii4 = 0;
            double xoTmp, yoTmp, focTmp;
            // These camera values carry over from one strip to the next, so a strip whose camera
            // number is not found keeps the previous strip's values, or 0.0 for the first strip.
            xoTmp = yoTmp = focTmp = 0.0;
            string resStr;
            // Without the strip file nothing is read or written, and the caller gets -1.
            if (System.IO.File.Exists(aeroStrip) == false)
            {
                System.Windows.Forms.MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                iCond = -1;
                return;
            }
            System.IO.FileStream fsCheck = new System.IO.FileStream(aeroStrip, System.IO.FileMode.Open,
                System.IO.FileAccess.Read);
            System.IO.BinaryReader fsReadCheck = new System.IO.BinaryReader(fsCheck);
            using (fsCheck)
            {
                using (fsReadCheck)
                {
                    // A short read is caught below; the method then stops and the caller gets -1.
                    try
                    {
                        // Strip file layout: an int strip count, then for each strip an int model
                        // count and a long camera number.
                        n = fsReadCheck.ReadInt32();
                        for (i = 1; i <= n; i++)
                        {
                            kModelStrip[i] = fsReadCheck.ReadInt32();
                            numCamera[i] = fsReadCheck.ReadInt64();
                        }
                    }
                    catch (System.Exception excTS)
                    {
                        System.Console.WriteLine("The Read operation failed as expected.");
                        iCond = -1;
                        return;
                    }
                }
            }
// Read model point info, and write the point lists for left-/right-photo
            if (System.IO.File.Exists(fileAero) == false)
            {
                System.Windows.Forms.MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                iCond = -1;
                return;
            }
            System.IO.FileStream fs = new System.IO.FileStream(fileAero, System.IO.FileMode.Open,
                System.IO.FileAccess.Read);
            System.IO.BinaryReader fsRead = new System.IO.BinaryReader(fs);
            // fileAdd is rebuilt on every call; it is deleted first because FileMode.CreateNew
            // throws if the file already exists.
            if (System.IO.File.Exists(fileAdd))
            {
                System.IO.File.Delete(fileAdd);
            }
            System.IO.FileStream fsAdd = new System.IO.FileStream(fileAdd, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter fsWriteAdd = new System.IO.BinaryWriter(fsAdd);
            using (fs)
            {
                using (fsRead)
                {
                    try
                    {
                        // Models are read strip by strip, each strip giving kModelStrip[i] records
                        // in file order. A model record holds its number, left and right photo
                        // numbers, mark count and point count, then per point a name and four
                        // doubles: left x, y and right x, y.
                        for (i = 1; i <= n; i++)
                        {
                            n1 = kModelStrip[i];
                            for (j = 1; j <= n1; j++)
                            {
                                numModel[j] = fsRead.ReadInt64();
                                modLeft[j] = fsRead.ReadInt32();
                                modRight[j] = fsRead.ReadInt32();
                                modMark[j] = fsRead.ReadInt32();
                                modPoint[j] = fsRead.ReadInt32();
                                n2 = modPoint[j];
                                m = 0; // right total
                                iChk = 0; // left total
                                // All n2 points must be read to stay aligned in the stream, even
                                // the ones that are dropped.
                                for (k = 1; k <= n2; k++)
                                {
                                    resStr = fsRead.ReadString();
                                    double xLeftTmp = fsRead.ReadDouble();
                                    double yLeftTmp = fsRead.ReadDouble();
                                    double xRightTmp = fsRead.ReadDouble();
                                    double yRightTmp = fsRead.ReadDouble();
                                    // Points numbered up to modMark[j] are dropped and the rest go
                                    // to both lists, so the two counts always match. Example:
                                    // modPoint 8 and modMark 2 keep points 3 to 8, giving iChk = m
                                    // = 6.
                                    if (k > modMark[j])
                                    {
                                        iChk++;
                                        nameTmp1[iChk] = resStr;
                                        xLeft[iChk] = xLeftTmp;
                                        yLeft[iChk] = yLeftTmp;
                                        m++;
                                        nameTmp2[m] = resStr;
                                        xRight[m] = xRightTmp;
                                        yRight[m] = yRightTmp;
                                    }
                                }
                                // Each model becomes one fileAdd record: left photo number, point
                                // count and (name, x, y) entries, then the same for the right
                                // photo.
                                fsWriteAdd.Write(modLeft[j]);
                                fsWriteAdd.Write(iChk);
                                for (k = 1; k <= iChk; k++)
                                {
                                    fsWriteAdd.Write(nameTmp1[k]);
                                    fsWriteAdd.Write(xLeft[k]);
                                    fsWriteAdd.Write(yLeft[k]);
                                }
                                fsWriteAdd.Write(modRight[j]);
                                fsWriteAdd.Write(m);
                                for (k = 1; k <= m; k++)
                                {
                                    fsWriteAdd.Write(nameTmp2[k]);
                                    fsWriteAdd.Write(xRight[k]);
                                    fsWriteAdd.Write(yRight[k]);
                                }
                            }
                        }
                    }
                    catch (System.Exception excMono)
                    {
                        System.Console.WriteLine("The Read operation failed as expected.");
                        iCond = -1;
                    }
                }
            }
            // Closing the stream flushes fileAdd before it is reopened for reading below.
            fsAdd.Close();
            fsWriteAdd.Close();
            if (iCond == -1)
            {
                return;
            }
// Read camera file, and build the point list of each photo
            n7 = 0;
            iPhoto = 0;
            if (System.IO.File.Exists(fileAdd) == false)
            {
                System.Windows.Forms.MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                iCond = -1;
                return;
            }
            System.IO.FileStream fsAdd1 = new System.IO.FileStream(fileAdd, System.IO.FileMode.Open,
                System.IO.FileAccess.Read);
            System.IO.BinaryReader fsReadAdd1 = new System.IO.BinaryReader(fsAdd1);
            if (System.IO.File.Exists(fstoreCam) == false)
            {
                System.Windows.Forms.MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                fsReadAdd1.Close();
                iCond = -1;
                return;
            }
            System.IO.FileStream fsOpen;
            System.IO.BinaryReader fsReadOpen;
            using (fsAdd1)
            {
                using (fsReadAdd1)
                {
                    try
                    {
                        // fileAdd records are read in the same strip and model order they were
                        // written, so strip i takes exactly kModelStrip[i] records.
                        for (i = 1; i <= n; i++)
                        {
                            n1 = kModelStrip[i];
                            // The camera file is reopened for every strip, so each lookup starts
                            // at its first camera record.
                            fsOpen = new System.IO.FileStream(fstoreCam, System.IO.FileMode.Open,
                                System.IO.FileAccess.Read);
                            fsReadOpen = new System.IO.BinaryReader(fsOpen);
                            using (fsOpen)
                            {
                                using (fsReadOpen)
                                {
                                    try
                                    {
                                        // Camera file layout: the camera count as text, then per
                                        // camera seven strings (number, name, focal, principal x,
                                        // principal y, mark count, distortion count), followed by
                                        // the mark triples and distortion pairs. Every value is
                                        // text parsed with Convert under the current culture.
                                        kCamera = System.Convert.ToInt32(fsReadOpen.ReadString());
                                        for (j = 1; j <= kCamera; j++)
                                        {
                                            strLine[j] = fsReadOpen.ReadString();
                                            sLine1[j] = fsReadOpen.ReadString();
                                            sLine2[j] = fsReadOpen.ReadString();
                                            sLine3[j] = fsReadOpen.ReadString();
                                            sLine4[j] = fsReadOpen.ReadString();
                                            sLine5[j] = fsReadOpen.ReadString();
                                            sLine6[j] = fsReadOpen.ReadString();
                                            numCam[j] = System.Convert.ToInt32(strLine[j]);
                                            nameCam[j] = sLine1[j];
                                            CameraFocal[j] = System.Convert.ToDouble(sLine2[j]);
                                            CameraPrincipalX[j] = System.Convert.ToDouble(sLine3[j]);
                                            CameraPrincipalY[j] = System.Convert.ToDouble(sLine4[j]);
                                            markCam[j] = System.Convert.ToInt32(sLine5[j]);
                                            CameraDistortionCounts[j] = System.Convert.ToInt32(sLine6[j]);
                                            m = System.Convert.ToInt32(sLine5[j]);
                                            m1 = System.Convert.ToInt32(sLine6[j]);
                                            if (m > 0)
                                            {
                                                for (k = 1; k <= m; k++)
                                                {
                                                    // Mark records reuse strLine, sLine1 and sLine2 at
                                                    // indices 1 to m, overwriting this camera's raw
                                                    // text; only the parsed field arrays keep those
                                                    // values.
                                                    strLine[k] = fsReadOpen.ReadString();
                                                    sLine1[k] = fsReadOpen.ReadString();
                                                    sLine2[k] = fsReadOpen.ReadString();
                                                    nMark[k] = System.Convert.ToInt32(strLine[k]);
                                                    xMark[k] = System.Convert.ToDouble(sLine1[k]);
                                                    yMark[k] = System.Convert.ToDouble(sLine2[k]);
                                                } //for k
                                            }
                                            if (m1 > 0)
                                            {
                                                for (k = 1; k <= m1; k++)
                                                {
                                                    sLine5[k] = fsReadOpen.ReadString();
                                                    sLine6[k] = fsReadOpen.ReadString();
                                                    xDistortion[k] = System.Convert.ToDouble(sLine5[k]);
                                                    yDistortion[k] = System.Convert.ToDouble(sLine6[k]);
                                                } //for k
                                            }
                                            // The search stops at the first camera whose number
                                            // equals the strip's camera, so later camera records
                                            // are not read for this strip.
                                            if (numCamera[i] == numCam[j])
                                            {
                                                xoTmp = CameraPrincipalX[j];
                                                yoTmp = CameraPrincipalY[j];
                                                focTmp = CameraFocal[j];
                                                break;
                                            }
                                        }
                                    }
                                    catch (System.Exception exs2)
                                    {
                                        System.Console.WriteLine("The Read operation failed as expected.");
                                    }
                                }
                            }
                            // Both halves of the record are read before any branching, which keeps
                            // the stream aligned for the next model.
                            for (j = 1; j <= n1; j++)
                            {
                                i1 = fsReadAdd1.ReadInt32();
                                i2 = fsReadAdd1.ReadInt32();
                                for (k = 1; k <= i2; k++)
                                {
                                    nameTmp1[k] = fsReadAdd1.ReadString();
                                    xLeft[k] = fsReadAdd1.ReadDouble();
                                    yLeft[k] = fsReadAdd1.ReadDouble();
                                }
                                i1Right = fsReadAdd1.ReadInt32();
                                i2Right = fsReadAdd1.ReadInt32();
                                for (k = 1; k <= i2Right; k++)
                                {
                                    nameTmp2[k] = fsReadAdd1.ReadString();
                                    xRight[k] = fsReadAdd1.ReadDouble();
                                    yRight[k] = fsReadAdd1.ReadDouble();
                                }
                                // For the first model of a strip, the left photo takes the model's
                                // left list unchanged. The right list is held in nameAdd/xAdd/yAdd
                                // to seed the next photo.
                                if (j == 1)
                                {
                                    iPhoto++;
                                    ktPhoto[iPhoto] = i2;
                                    numPhoto[iPhoto] = i1;
                                    focPhoto[iPhoto] = focTmp;
                                    xoPhoto[iPhoto] = xoTmp;
                                    yoPhoto[iPhoto] = yoTmp;
                                    for (k = 1; k <= i2; k++)
                                    {
                                        n7++;
                                        namePhoto[n7] = nameTmp1[k];
                                        xPhoto[n7] = xLeft[k];
                                        yPhoto[n7] = yLeft[k];
                                    }
                                    if (j == n1)
                                    {
                                        iPhoto++;
                                        ktPhoto[iPhoto] = i2Right;
                                        numPhoto[iPhoto] = i1Right;
                                        focPhoto[iPhoto] = focTmp;
                                        xoPhoto[iPhoto] = xoTmp;
                                        yoPhoto[iPhoto] = yoTmp;
                                        for (k = 1; k <= i2Right; k++)
                                        {
                                            n7++;
                                            namePhoto[n7] = nameTmp2[k];
                                            xPhoto[n7] = xRight[k];
                                            yPhoto[n7] = yRight[k];
                                        }
                                    }
                                    ii4 = i2Right;
                                    for (k = 1; k <= i2Right; k++)
                                    {
                                        nameAdd[k] = nameTmp2[k];
                                        xAdd[k] = xRight[k];
                                        yAdd[k] = yRight[k];
                                    }
                                }
                                else
                                {
                                    // For later models the left photo is the previous model's
                                    // right photo. Its list starts with the held right points and
                                    // adds each left point whose name is not already there.
                                    // Example: held A, B, C and left B, C, D give ii4 = 4 (A, B,
                                    // C, D), and A, B, C keep the previous model's coordinates.
                                    for (k = 1; k <= i2; k++)
                                    {
                                        nChk = 0;
                                        // The name search is linear over the held entries and
                                        // stops at the first match; nChk is only 0 or 1.
                                        for (m = 1; m <= ii4; m++)
                                        {
                                            if (nameTmp1[k] == nameAdd[m])
                                            {
                                                nChk++;
                                                break;
                                            }
                                        }
                                        if (nChk == 0)
                                        {
                                            ii4++;
                                            nameAdd[ii4] = nameTmp1[k];
                                            xAdd[ii4] = xLeft[k];
                                            yAdd[ii4] = yLeft[k];
                                        }
                                    } // for k
                                    // This merged photo takes its number from the current model's
                                    // left photo i1.
                                    iPhoto++;
                                    ktPhoto[iPhoto] = ii4;
                                    numPhoto[iPhoto] = i1;
                                    focPhoto[iPhoto] = focTmp;
                                    xoPhoto[iPhoto] = xoTmp;
                                    yoPhoto[iPhoto] = yoTmp;
                                    for (k = 1; k <= ii4; k++)
                                    {
                                        n7++;
                                        namePhoto[n7] = nameAdd[k];
                                        xPhoto[n7] = xAdd[k];
                                        yPhoto[n7] = yAdd[k];
                                    }
                                    // The last model of a strip also emits its right photo as a
                                    // photo of its own, which closes that strip's chain.
                                    if (j == n1)
                                    {
                                        iPhoto++;
                                        ktPhoto[iPhoto] = i2Right;
                                        numPhoto[iPhoto] = i1Right;
                                        focPhoto[iPhoto] = focTmp;
                                        xoPhoto[iPhoto] = xoTmp;
                                        yoPhoto[iPhoto] = yoTmp;
                                        for (k = 1; k <= i2; k++)
                                        {
                                            n7++;
                                            namePhoto[n7] = nameTmp2[k];
                                            xPhoto[n7] = xRight[k];
                                            yPhoto[n7] = yRight[k];
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise this model's right points are held for merging
                                        // with the next model's left points.
                                        ii4 = i2Right;
                                        for (k = 1; k <= i2Right; k++)
                                        {
                                            nameAdd[k] = nameTmp2[k];
                                            xAdd[k] = xRight[k];
                                            yAdd[k] = yRight[k];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception exs3)
                    {
                        System.Console.WriteLine("The Read operation failed as expected.");
                    }
                }
            }
            // k1Photo and k2Photo give each photo's inclusive, 1-based slice of the flat point
            // arrays. Example: ktPhoto 6, 9, 5 gives slices 1–6, 7–15 and 16–20.
            k1Photo[1] = 1;
            k2Photo[1] = ktPhoto[1];
            if (iPhoto > 1)
            {
                for (k = 2; k <= iPhoto; k++)
                {
                    k1Photo[k] = k2Photo[k - 1] + 1;
                    k2Photo[k] = k2Photo[k - 1] + ktPhoto[k];
                }
            }
            // iDone stays 0 when there is no block file, so every projection centre is written as
            // zero.
            iDone = 0;

            // Read block points for terrain info
            if (System.IO.File.Exists(aeroBlock))
            {
                System.IO.FileStream fs3 = new System.IO.FileStream(aeroBlock, System.IO.FileMode.Open,
                    System.IO.FileAccess.Read);
                System.IO.BinaryReader fsRead3 = new System.IO.BinaryReader(fs3);
                using (fs3)
                {
                    using (fsRead3)
                    {
                        try
                        {
                            // The block file starts with six doubles, which are read only to reach
                            // the point count.
                            var xRoe = fsRead3.ReadDouble();
                            var yRoe = fsRead3.ReadDouble();
                            var zRoe = fsRead3.ReadDouble();
                            var cend1 = fsRead3.ReadDouble();
                            var cend2 = fsRead3.ReadDouble();
                            var cend3 = fsRead3.ReadDouble();
                            iDone = fsRead3.ReadInt32();
                            for (i = 1; i <= iDone; i++)
                            {
                                blockName[i] = fsRead3.ReadString();
                                xBlock[i] = fsRead3.ReadDouble();
                                yBlock[i] = fsRead3.ReadDouble();
                                zBlock[i] = fsRead3.ReadDouble();
                            }
                        }
                        catch (System.Exception exsB)
                        {
                            System.Console.WriteLine("The Read operation failed as expected.");
                        }
                    }
                }
            }
            // aerialPhoto is replaced completely, for the same CreateNew reason as fileAdd.
            if (System.IO.File.Exists(aerialPhoto))
            {
                System.IO.File.Delete(aerialPhoto);
            }
            System.IO.FileStream fsWr = new System.IO.FileStream(aerialPhoto, System.IO.FileMode.CreateNew);
            System.IO.BinaryWriter fsWriteWr = new System.IO.BinaryWriter(fsWr);
            // Output layout: the photo count, then per photo its number, point count, slice
            // bounds, focal, principal x and y, centre x, y, z, three angles, a variant int, two
            // shifts, and its (name, x, y) points.
            fsWriteWr.Write(iPhoto);
            for (i = 1; i <= iPhoto; i++)
            {
                // Centres are reset to zero first, so a photo with no matching block point is
                // written with (0, 0, 0).
                xsPhoto[i] = 0.0;
                ysPhoto[i] = 0.0;
                zsPhoto[i] = 0.0;
                for (j = 1; j <= iDone; j++)
                {
                    // Only block names containing '-' count as photo centres. Trim removes hyphens
                    // only at the ends, so "-12" becomes 12. A name that does not then parse as an
                    // int is skipped.
                    n1str = blockName[j].IndexOf('-');
                    if (n1str > -1)
                    {
                        resStr = blockName[j].Trim(new[] {'-'});
                        if (int.TryParse(resStr, out n1str) && n1str == numPhoto[i])
                        {
                            // The first matching block point sets the centre, and the search stops
                            // there.
                            xsPhoto[i] = xBlock[j];
                            ysPhoto[i] = yBlock[j];
                            zsPhoto[i] = zBlock[j];
                            break;
                        }
                    }
                }
                ind1 = k1Photo[i];
                ind2 = k2Photo[i];
                fsWriteWr.Write(numPhoto[i]);
                fsWriteWr.Write(ktPhoto[i]);
                fsWriteWr.Write(k1Photo[i]);
                fsWriteWr.Write(k2Photo[i]);
                fsWriteWr.Write(focPhoto[i]);
                fsWriteWr.Write(xoPhoto[i]);
                fsWriteWr.Write(yoPhoto[i]);
                fsWriteWr.Write(xsPhoto[i]);
                fsWriteWr.Write(ysPhoto[i]);
                fsWriteWr.Write(zsPhoto[i]);
                // The three angles, the variant flag and the two shifts are always written as zero
                // here.
                e1Photo[i] = 0.0;
                e2Photo[i] = 0.0;
                e3Photo[i] = 0.0;
                fsWriteWr.Write(e1Photo[i]);
                fsWriteWr.Write(e2Photo[i]);
                fsWriteWr.Write(e3Photo[i]);
                iVariantPhoto[i] = 0;
                xMovePhoto[i] = 0.0;
                yMovePhoto[i] = 0.0;
                fsWriteWr.Write(iVariantPhoto[i]);
                fsWriteWr.Write(xMovePhoto[i]);
                fsWriteWr.Write(yMovePhoto[i]);
                ind1 = k1Photo[i];
                ind2 = k2Photo[i];
                // A photo whose ktPhoto is 0 has k2Photo one less than k1Photo, so this loop
                // writes no points for it.
                for (j = ind1; j <= ind2; j++)
                {
                    fsWriteWr.Write(namePhoto[j]);
                    fsWriteWr.Write(xPhoto[j]);
                    fsWriteWr.Write(yPhoto[j]);
                }
            }
            // The writer is closed before its stream; this flushes the file and releases it.
            fsWriteWr.Close();
            fsWr.Close();
        } // void StereoToMono
    } // class
} // MyProfile
