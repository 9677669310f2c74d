/*
 * Converts stereo-model image measurements into per-photo point lists and writes them to the
 * aerialPhoto file. StereoToMono reads the strip layout from aeroStrip and copies each model's
 * left and right measurements, minus its first modMark points, from fileAero into the intermediate
 * fileAdd. It then reads fileAdd back strip by strip, looking up each strip's camera in fstoreCam.
 * Adjacent models share a photo, so points measured on that photo in both models are merged by
 * name. Per-photo index ranges are computed, photo positions are taken from aeroBlock where a
 * point name matches a photo number, and everything is written with arrays used from index 1.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace MyMining
{
    public partial class MyClass
    {
        /// <summary>
        /// Results go to class fields and files; iCond stays 0 on success and becomes -1 when
        /// aeroStrip, fileAero, fileAdd or fstoreCam is missing or when reading aeroStrip, fileAero
        /// or fstoreCam fails.
        /// </summary>
        public void StereoToMono(out int iCond)
        {
            // Locals are reused as counters across phases; k2 is the strip count, r1 the photo
            // count, k4 the running point total and k3 the size of the pending shared-photo
            // buffer.
            int i, l, k, j, n, m, p1, q1, r1,w,x,y,z,k1,k2,k3,k4,r2,n1;
            double xo, yo, xl, yl, xr, yr, focus;
            string nameTmp,a123;
            // Scratch string arrays for camera-file fields, grown below when kCamera needs more
            // slots, and reused for mark records.
            string[] a = new string[10];
            string[] b = new string[10];
            string[] f = new string[10];
            string[] h = new string[10];
            string[] d = new string[10];

            // xk and yk first hold each camera's mark and distortion counts as read, then are
            // reused for distortion value pairs, which are converted into xx and yy.
            string[] xk = new string[22];
            string[] yk = new string[22];
            double[] xx = new double[22];
            double[] yy = new double[22];

            
            nameTmp = "";
            iCond = 0;
            k3 = k2 = 0;
            // focus, xo and yo carry over between strips, so a strip whose camera number is not
            // found in fstoreCam keeps the previous strip's values, or zero for the first strip.
            yo = xo = yl = xr = yr = focus = 0;

            if (!(File.Exists(aeroStrip)))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;return;
            }
            FileStream aFile = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
            BinaryReader readFile11 = new BinaryReader(aFile);
            //
            // Reading a strip definition
            //
            try
            {
                // aeroStrip layout: strip count, then per strip its model count and camera number,
                // stored from index 1.
                k2 = readFile11.ReadInt32();

                for (i = 1; i <= k2; i++)
                {
                    kModelStrip[i] = readFile11.ReadInt32();
                    numCamera[i] = readFile11.ReadInt64();

                }
            }
            catch (Exception x1)
            {
                // Any read failure, including a file holding fewer than k2 entries, ends the
                // method with iCond = -1.
                System.Console.WriteLine("The Read operation failed as expected.");
                iCond = -1;
                return;
            }
            finally
            {
                aFile.Close();
                readFile11.Close();
            }
            if (!(File.Exists(fileAero)))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
            FileStream aFile1 = new FileStream(fileAero, FileMode.Open, FileAccess.Read);
            BinaryReader readFile12 = new BinaryReader(aFile1);

            // fileAdd is rebuilt each run; FileMode.CreateNew throws if the file still exists, so
            // the delete must come first.
            if (File.Exists(fileAdd))
            {
                File.Delete(fileAdd);
            }
            FileStream aFile2 = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter writeFile11 = new BinaryWriter(aFile2);

            try
            {
                for (i = 1; i <= k2; i++)
                {
                    j = kModelStrip[i];
                    for (p1 = 1; p1 <= j; p1++)
                    {
                        // fileAero record per model: model number, left and right photo numbers, a
                        // mark count, the point count, then that many name, left x/y, right x/y
                        // records. Models follow strip order, so the kModelStrip counts drive this
                        // read.
                        numModel[p1] = readFile12.ReadInt64();

                        modLeft[p1] = readFile12.ReadInt32();
                        modRight[p1] = readFile12.ReadInt32();
                        modMark[p1] = readFile12.ReadInt32();
                        modPoint[p1] = readFile12.ReadInt32();
                        n = modPoint[p1];

                        k = 0;l = 0;
                        for (q1 = 1; q1 <= n; q1++)
                        {
                            nameTmp = readFile12.ReadString();
                            xl = readFile12.ReadDouble();
                            yl = readFile12.ReadDouble();
                            xr = readFile12.ReadDouble();
                            yr = readFile12.ReadDouble();
                            // The first modMark points of each model are skipped; e.g. modPoint 10
                            // and modMark 4 keep points 5 to 10, so k = l = 6. k and l always grow
                            // together, so each model writes equal left and right counts.
                            if (q1 > modMark[p1])
                            {
                                k++;nameTmp1[k] = nameTmp;
                                xLeft[k] = xl;yLeft[k] = yl;
                                l++;nameTmp2[l] = nameTmp;
                                xRight[l] = xr;yRight[l] = yr;
                            }
                        }
                        // fileAdd record per model: left photo number, count, name/x/y list, then
                        // right photo number, count, name/x/y list.
                        writeFile11.Write(modLeft[p1]);writeFile11.Write(k);
                        for (m = 1; m <= k; m++)
                        {
                            writeFile11.Write(nameTmp1[m]);
                            writeFile11.Write(xLeft[m]);writeFile11.Write(yLeft[m]);
                        }
                        writeFile11.Write(modRight[p1]);writeFile11.Write(l);
                        for (m = 1; m <= l; m++)
                        {
                            writeFile11.Write(nameTmp2[m]);
                            writeFile11.Write(xRight[m]);writeFile11.Write(yRight[m]);
                        }
                    }
                }
            }
            catch (Exception x1)
            {
                System.Console.WriteLine("The Read operation failed as expected.");
                // The writer is still closed below before the method returns with -1.
                iCond = -1;
            }
            finally
            {
                aFile1.Close();
                readFile12.Close();
            }
            writeFile11.Close();aFile2.Close();
            if (iCond == -1) return;
            r1 = 0;k4 = 0;
            
            if (!(File.Exists(fileAdd)))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
            FileStream aFile3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader readFile13 = new BinaryReader(aFile3);
            if (!(File.Exists(fstoreCam)))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                readFile13.Close();
                aFile3.Close();
                iCond = -1;
                return;
            }
            try
            {
                // Second pass in the same strip order; each strip's models are read back from
                // fileAdd in sequence, so these loop bounds must match the ones used when writing
                // it.
                for (i = 1; i <= k2; i++)
                {
                    j = kModelStrip[i];
                    // fstoreCam is reopened for every strip so the camera search starts at its
                    // first record; the break below leaves the rest unread.
                    FileStream aFile23 = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
                    BinaryReader tReader1 = new BinaryReader(aFile23);
                    try
                    {
                        // fstoreCam is read entirely as strings: the camera count, then per camera
                        // seven fields (number, name, focal length, principal x, principal y, mark
                        // count, distortion count) followed by its mark triples and distortion
                        // pairs.
                        kCamera = Convert.ToInt32(tReader1.ReadString());
                        // Indices run 1 to kCamera, so kCamera + 1 slots are needed.
                        if (kCamera >= a.Length)
                        {
                            Array.Resize(ref a, kCamera + 1); Array.Resize(ref b, kCamera + 1);
                            Array.Resize(ref f, kCamera + 1); Array.Resize(ref h, kCamera + 1);
                            Array.Resize(ref d, kCamera + 1);
                        }
                        if (kCamera >= xk.Length)
                        {
                            Array.Resize(ref xk, kCamera + 1); Array.Resize(ref yk, kCamera + 1);
                        }
                        CameraFieldsGrow(kCamera);
                        for (p1 = 1; p1 <= kCamera; p1++)
                        {
                            a[p1] = tReader1.ReadString();b[p1] = tReader1.ReadString();
                            f[p1] = tReader1.ReadString();h[p1] = tReader1.ReadString();
                            d[p1] = tReader1.ReadString();xk[p1] = tReader1.ReadString();
                            yk[p1] = tReader1.ReadString();
                            numCam[p1] = Convert.ToInt32(a[p1]);
                            nameCam[p1] = b[p1];
                            CameraFocalLength[p1] = Convert.ToDouble(f[p1]);
                            CameraPrincipalX[p1] = Convert.ToDouble(h[p1]);
                            CameraPrincipalY[p1] = Convert.ToDouble(d[p1]);
                            markCam[p1] = Convert.ToInt32(xk[p1]);
                            CameraDistortionCounts[p1] = Convert.ToInt32(yk[p1]);
                            

                            // Mark and distortion records are read even for cameras that do not
                            // match, so the next camera's fields start at the right position.
                            x = Convert.ToInt32(xk[p1]);
                            y = Convert.ToInt32(yk[p1]);
                            if (x > 0)
                            {
                                for (q1 = 1; q1 <= x; q1++)
                                {
                                    // Overwriting a, b and f here does not disturb the current
                                    // camera, whose fields were already converted above.
                                    a[q1] = tReader1.ReadString();
                                    b[q1] = tReader1.ReadString();
                                    f[q1] = tReader1.ReadString();
                                    nMark[q1] = Convert.ToInt32(a[q1]);
                                    xMark[q1] = Convert.ToDouble(b[q1]);
                                    yMark[q1] = Convert.ToDouble(f[q1]);
                                }
                            }
                            if (y > 0)
                            {
                                for (q1 = 1; q1 <= y; q1++)
                                {
                                    xk[q1] = tReader1.ReadString();
                                    yk[q1] = tReader1.ReadString();
                                    xx[q1] = Convert.ToDouble(xk[q1]);
                                    yy[q1] = Convert.ToDouble(yk[q1]);
                                }
                            }
                            // numCamera[i] is the strip's camera from aeroStrip; the first camera
                            // with that number supplies focus and principal point for every photo
                            // of the strip.
                            if (numCamera[i] == numCam[p1])
                            {
                                focus = CameraFocalLength[p1];
                                xo = CameraPrincipalX[p1];
                                yo = CameraPrincipalY[p1];
                                break;
                            }

                        }
                    }
                    catch (Exception aa1)
                    {
                        // The return passes through the outer finally, which still closes fileAdd.
                        System.Console.WriteLine("The Read operation failed as expected.");
                        iCond = -1;
                        return;
                    }
                    finally
                    {
                        aFile23.Close();
                        tReader1.Close();
                    }
                   
                    
                    // Consecutive models share a photo: model p1's right photo is model p1+1's
                    // left photo. A strip of j models thus yields j + 1 photos; e.g. models (1,2)
                    // and (2,3) give photos 1, 2 and 3.
                    for (p1 = 1; p1 <= j; p1++)
                    {
                        n = readFile13.ReadInt32();

                        k = readFile13.ReadInt32();
                        for (q1 = 1; q1 <= k; q1++)
                        {
                            nameTmp1[q1] = readFile13.ReadString();
                            xLeft[q1] = readFile13.ReadDouble();yLeft[q1] = readFile13.ReadDouble();
                        }
                        r2 = readFile13.ReadInt32();
                        m = readFile13.ReadInt32();
                        for (q1 = 1; q1 <= m; q1++)
                        {
                            nameTmp2[q1] = readFile13.ReadString();
                            xRight[q1] = readFile13.ReadDouble();yRight[q1] = readFile13.ReadDouble();
                        }
                        // First model: its left photo is emitted with its own points, and its
                        // right points become the pending buffer (nameAdd, xAdd, yAdd, size k3)
                        // for the shared photo.
                        if (p1 == 1)
                        {
                            r1++;
                            ktPhoto[r1] = k;
                            numPhoto[r1] = n;
                            focPhoto[r1] = focus;
                            xoPhoto[r1] = xo;
                            yoPhoto[r1] = yo;
                            for (q1 = 1; q1 <= k; q1++)
                            {
                                k4++;
                                namePhoto[k4] = nameTmp1[q1];
                                xPhoto[k4] = xLeft[q1];yPhoto[k4] = yLeft[q1];
                            }
                            k3 = m;
                            for (q1 = 1; q1 <= m; q1++)
                            {
                                nameAdd[q1] = nameTmp2[q1];
                                xAdd[q1] = xRight[q1];yAdd[q1] = yRight[q1];
                            }
                            // A one-model strip has no following model, so its right photo is
                            // emitted at once.
                            if (p1 == j)
                            {
                                r1++;
                                ktPhoto[r1] = m;
                                numPhoto[r1] = r2;
                                focPhoto[r1] = focus;
                                xoPhoto[r1] = xo;
                                yoPhoto[r1] = yo;
                                for (q1 = 1; q1 <= m; q1++)
                                {
                                    k4++;
                                    namePhoto[k4] = nameTmp2[q1];
                                    xPhoto[k4] = xRight[q1];yPhoto[k4] = yRight[q1];
                                }
                            }
                        }
                        else
                        {
                            // Later models: the left photo is the previous model's right photo, so
                            // its points are merged into the buffer, adding only names not already
                            // there; e.g. buffer {A,B} plus left {B,C} gives {A,B,C} and k3 = 3.
                            for (q1 = 1; q1 <= k; q1++)
                            {
                                n1 = 0;
                                for (l = 1; l <= k3; l++)
                                {
                                    if (nameTmp1[q1] == nameAdd[l])
                                    {
                                        n1++;break;
                                    }
                                }
                                if (n1 == 0)
                                {
                                    k3++;
                                    nameAdd[k3] = nameTmp1[q1];
                                    xAdd[k3] = xLeft[q1];yAdd[k3] = yLeft[q1];
                                }
                            }
                            r1++;
                            ktPhoto[r1] = k3;
                            numPhoto[r1] = n;
                            focPhoto[r1] = focus;
                            xoPhoto[r1] = xo;
                            yoPhoto[r1] = yo;
                            for (q1 = 1; q1 <= k3; q1++)
                            {
                                k4++;
                                namePhoto[k4] = nameAdd[q1];
                                xPhoto[k4] = xAdd[q1];yPhoto[k4] = yAdd[q1];
                            }
                            // The last model also emits its right photo; the copy loop runs to k,
                            // which equals m because fileAdd stores equal left and right counts
                            // per model.
                            if (p1 == j)
                            {
                                r1++;
                                ktPhoto[r1] = m;
                                numPhoto[r1] = r2;
                                focPhoto[r1] = focus;
                                xoPhoto[r1] = xo;
                                yoPhoto[r1] = yo;
                                for (q1 = 1; q1 <= k; q1++)
                                {
                                    k4++;
                                    namePhoto[k4] = nameTmp2[q1];
                                    xPhoto[k4] = xRight[q1];yPhoto[k4] = yRight[q1];
                                }
                            }
                            else
                            {
                                // Otherwise this model's right points become the buffer for the
                                // next model's shared photo.
                                k3 = m;
                                for (q1 = 1; q1 <= m; q1++)
                                {
                                    nameAdd[q1] = nameTmp2[q1];
                                    xAdd[q1] = xRight[q1];
                                    yAdd[q1] = yRight[q1];
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception x1)
            {
                // A failure here is only logged; iCond is unchanged and the photos gathered so far
                // are still written.
                System.Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                aFile3.Close();
                readFile13.Close();
            }

            // namePhoto, xPhoto and yPhoto hold all photos' points back to back in k4 order;
            // k1Photo and k2Photo give each photo's first and last index. E.g. counts 5, 3, 4 give
            // ranges 1-5, 6-8, 9-12.
            k1Photo[1] = 1;k2Photo[1] = ktPhoto[1];

            if (r1 > 1)
            {
                for (i = 2; i <= r1; i++)
                {
                    k1Photo[i] = k2Photo[i - 1] + 1;
                    k2Photo[i] = k2Photo[i - 1] + ktPhoto[i];
                }
            }
            
            z = 0;
            // aeroBlock is optional: without it z stays 0 and every photo position below stays
            // zero.
            if (File.Exists(aeroBlock))
            {FileStream aFile4 = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
               BinaryReader readFile14 = new BinaryReader(aFile4);

            try
            {
              // Six leading doubles are skipped; then come the point count and name/x/y/z records.
              readFile14.ReadDouble();readFile14.ReadDouble();
              readFile14.ReadDouble();readFile14.ReadDouble();
              readFile14.ReadDouble();readFile14.ReadDouble();
              z = readFile14.ReadInt32();

              for (i = 1; i <= z; i++)
              {
                 blockName[i] = readFile14.ReadString();
                 xBlock[i] = readFile14.ReadDouble();
                 yBlock[i] = readFile14.ReadDouble();
                 zBlock[i] = readFile14.ReadDouble();
              }
          }
          catch (Exception x1)
          {
              System.Console.WriteLine("The Read operation failed as expected.");
          }
          finally
          {
              aFile4.Close();
              readFile14.Close();
          }
          }

         if (File.Exists(aerialPhoto))
         {
            File.Delete(aerialPhoto);
         }

          FileStream aFile5 = new FileStream(aerialPhoto, FileMode.CreateNew);
          BinaryWriter writeFile12 = new BinaryWriter(aFile5);

          writeFile12.Write(r1);

          for (p1 = 1; p1 <= r1; p1++)
          {
              xsPhoto[p1] = 0;
              ysPhoto[p1] = 0;
              zsPhoto[p1] = 0;

              for (i = 1; i <= z; i++)
              {
                  // Only names containing a dash are considered; Trim removes dashes only at the
                  // ends, so "12-" yields 12 and matches photo 12, while "1-2" does not parse.
                  l = blockName[i].IndexOf('-');
                  if (l > -1)
                  {
                      a123 = blockName[i];
                      nameTmp = a123.Trim('-');
                      // The out value reuses l; the first matching block point gives the photo its
                      // xs, ys and zs.
                      if (int.TryParse (nameTmp, out l) && l == numPhoto[p1])
                      {
                          xsPhoto[p1] = xBlock[i];
                          ysPhoto[p1] = yBlock[i];
                          zsPhoto[p1] = zBlock[i];
                          break;
                      }
                  }

              }

              w=k1Photo[p1];x=k2Photo[p1];
              // aerialPhoto starts with the photo count r1; each photo record holds number, point
              // count, first and last point index, focus, xo, yo, xs, ys, zs, three e values,
              // variant and x/y move, then its name/x/y points.
              writeFile12.Write(numPhoto[p1]);
              writeFile12.Write(ktPhoto[p1]);
              writeFile12.Write(k1Photo[p1]);
              writeFile12.Write(k2Photo[p1]);
              writeFile12.Write(focPhoto[p1]);
              writeFile12.Write(xoPhoto[p1]);
              writeFile12.Write(yoPhoto[p1]);
              writeFile12.Write(xsPhoto[p1]);
              writeFile12.Write(ysPhoto[p1]);
              writeFile12.Write(zsPhoto[p1]);
              // The e, variant and move values are reset to zero in the class arrays as well as in
              // the file.
              e1Photo[p1] = 0;
              e2Photo[p1] = 0;
              e3Photo[p1] = 0;
              writeFile12.Write(e1Photo[p1]);
              writeFile12.Write(e2Photo[p1]);
              writeFile12.Write(e3Photo[p1]);
              iVariantPhoto[p1] = 0;
              xMovePhoto[p1] = 0;
              yMovePhoto[p1] = 0;
              writeFile12.Write(iVariantPhoto[p1]);
              writeFile12.Write(xMovePhoto[p1]);
              writeFile12.Write(yMovePhoto[p1]);
              w = k1Photo[p1];x = k2Photo[p1];
              for (k1 = w; k1 <= x; k1++)
              {
                  writeFile12.Write(namePhoto[k1]);
                  writeFile12.Write(xPhoto[k1]);
                  writeFile12.Write(yPhoto[k1]);
              }
          }
          writeFile12.Close();
          aFile5.Close();

        }
     }
  }
