/*
 * Builds a chain of photogrammetric models for each strip and derives block coordinates from it.
 * ModelPhoto reads strip counts, block points and relative-orientation records, computes model
 * coordinates through MiningGeometry.Ftmod and writes them to fotoAero. ModelsJoin reads fotoAero
 * in that layout, scales and shifts each model onto its predecessor through shared point names,
 * writes one result block per strip to fotoStrip, and then rewrites fotoAero from fileAdd.
 * DifControl matches block points against control coordinates into difControl, which LoadControl
 * averages with iParam 2, and CameraCopy duplicates a camera file. All methods share the class's
 * 1-based arrays, which are reused for each strip and each file.
 */
using System; 
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
// Photostation parameters
  public partial class MyClass
  {
    // Parameters of a photogrphic camera

// ------------------------------------------------------------------
//                  Reference points  
// ------------------------------------------------------------------   
public void ModelPhoto(out int iCond)
{
// iCond stays 0 on success; it becomes -1 when the strip file read fails, BaseDefine returns no
// bases, or the model file read fails.
iCond = 0;
int i, j, k, n, m;
int nStrip = 0;
int j1, k1;
int l = 0;
double baseDist;
double d1, d2, d3;
double omg, fi, kap, bu, bv, by, dispar;
double zKord, scaleFactor, distPhoto;

// Reading data about aerophotos strips
if (File.Exists(aeroStrip) == true)
  {
    // aeroStrip holds an Int32 strip count and then, per strip, an Int32 model count and an Int64
    // camera number, stored from index 1. If the file is missing, nStrip stays 0 and the model
    // loop below writes nothing.
    FileStream fp = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    try 
       { 
// Strips quantity
         nStrip = br.ReadInt32();

// Models quantity in the current strip and camera number
         for (i = 1; i <= nStrip; i++)
            { 
              kModelStrip[i] = br.ReadInt32();
              numCamera[i] = br.ReadInt64();
            }  
        }      
     catch (Exception)
        {
           // A read failure here ends the method with iCond = -1; the finally block still closes
           // both streams.
           Console.WriteLine("The Read operation failed as expected.");
           iCond = -1;
           return;
        } 
     finally 
        {
           br.Close();
           fp.Close();
        }
   } 

// Reading the block
j1 = 0;
k1 = 0;
// A missing aeroBlock leaves j1 at 0, so BaseDefine is skipped and k1 stays 0.
if (File.Exists(aeroBlock) == true)
  {
    FileStream fp = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    try 
       { 
         // The six leading doubles of aeroBlock are read only to reach the point list after them.
         br.ReadDouble();
         br.ReadDouble();  
         br.ReadDouble(); 
         br.ReadDouble();  
         br.ReadDouble(); 
         br.ReadDouble();  
         j1 = br.ReadInt32(); 
         for (i = 1; i <= j1; i++)
            {
              blockName[i] = br.ReadString();
              xBlock[i] = br.ReadDouble(); 
              yBlock[i] = br.ReadDouble();
              zBlock[i] = br.ReadDouble();
            }           
       }      
     catch (Exception)
          {
            // Unlike the strip read, a failure here only prints a message; j1 keeps the count
            // already read, and points read before the failure stay in the arrays.
            Console.WriteLine("The Read operation failed as expected.");
          } 
     finally 
          {
            br.Close();
            fp.Close();
          }
   } 

// Defining of Base types
if (j1 > 1)
  {
   // BaseDefine runs only with at least two block points; it returns k1 and fills the photo
   // arrays. Below, each strip's k1Photo entry serves as the start index into e1Photo, e2Photo and
   // e3Photo.
   MiningGeometry.BaseDefine(j1, blockName, xBlock, yBlock, zBlock, out k1, 
   ref ktPhoto, ref k1Photo, ref k2Photo, ref namePhoto, ref e1Photo, 
   ref e2Photo, ref e3Photo);
   if (k1 == 0) { iCond = -1; return; }
  }

// Opening model file 
if (File.Exists(frelOrient) == true)
  {
    FileStream fp = new FileStream(frelOrient, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    // fotoAero is deleted and recreated, so it holds only the records written in this run.
    if (File.Exists(fotoAero) == true)
        File.Delete(fotoAero);
    FileStream fa = new FileStream(fotoAero, FileMode.CreateNew);
    BinaryWriter bw = new BinaryWriter(fa); 

    try 
      { 
       // Per-model arrays such as numModel and xBase are indexed from 1 for each strip and are
       // overwritten strip by strip; only the file keeps every strip.
       for (j = 1; j <= nStrip; j++)
          {
            // l starts at the strip's k1Photo entry and advances by one per model, so model i
            // compares entries l-1 and l; e.g. k1Photo[j] = 5 makes the first model use entries 5
            // and 6.
            if (k1 > 0) l = k1Photo[j];
            m = kModelStrip[j];
            for (i = 1; i <= m; i++)
               {
                distPhoto = 0;
                if (k1 > 0)
                  {
                   l = l + 1;
                   d1 = e1Photo[l] - e1Photo[l - 1];
                   d2 = e2Photo[l] - e2Photo[l - 1];
                   d3 = e3Photo[l] - e3Photo[l - 1];
                   // Euclidean distance between consecutive entries; e.g. differences 3, 4 and 0
                   // give 5.
                   distPhoto = Math.Sqrt(d1 * d1 + d2 * d2 + d3 * d3);
                  }

                // Each record holds an Int64 model number, two Int32 values, eight doubles, two
                // doubles that are skipped, an Int32 point count, and per point a name plus left
                // and right image x, y. Every field must be read in this order to keep the stream
                // aligned.
                numModel[i] = br.ReadInt64();
                modLeft[i] = br.ReadInt32();
                modRight[i] = br.ReadInt32();
                baseDist = br.ReadDouble(); 
                omg = br.ReadDouble(); 
                fi = br.ReadDouble(); 
                kap = br.ReadDouble(); 
                bu = br.ReadDouble();
                bv = br.ReadDouble(); 
                by = br.ReadDouble(); 
                dispar = br.ReadDouble();  
                br.ReadDouble();
                br.ReadDouble(); 
                k = br.ReadInt32(); 
                for (n = 1; n <= k; n++)
                   {
                     pntName[n] = br.ReadString();
                     xLeft[n] = br.ReadDouble(); 
                     yLeft[n] = br.ReadDouble();
                     xRight[n] = br.ReadDouble();
                     yRight[n] = br.ReadDouble();
                   }

                // zKord falls back to 1000 when no distance is available, that is, when k1 is 0 or
                // the two entries coincide.
                zKord = 1000;
                if (distPhoto > 0) zKord = distPhoto;  
                scaleFactor = 0;
                // Ftmod receives the model index i and the image points and fills xBase, yBase,
                // zBase at i and xFoto, yFoto, zFoto for points 1..k; these are written
                // immediately after.
                MiningGeometry.Ftmod(i, dispar, zKord, baseDist, scaleFactor, 
                omg, fi, kap, bu, k, 
                xLeft, yLeft, xRight, yRight, 
                ref xBase, ref yBase, ref zBase, ref xFoto, ref yFoto, 
                ref zFoto, ref factCos);

             // Record data to the file fotoAero
                bw.Write(j);
                // Together with the strip number written just before, this forms the fotoAero
                // record that ModelsJoin reads: Int32 strip, Int64 model number, Int32 point
                // count, base x, y, z, then name and x, y, z per point.
                bw.Write(numModel[i]);
                bw.Write(k);
                bw.Write(xBase[i]);
                bw.Write(yBase[i]);
                bw.Write(zBase[i]);
                   for (n = 1; n <= k; n++)
                     {
                      bw.Write(pntName[n]);
                      bw.Write(xFoto[n]);
                      bw.Write(yFoto[n]);
                      bw.Write(zFoto[n]);
                     }
                }
          }
     }      
   catch (Exception)
        {
         Console.WriteLine("The Read operation failed as expected.");
         // After a failure fotoAero keeps only the records written so far, and iCond = -1 reports
         // it.
         iCond = -1;
        } 
   finally 
        {
         fp.Close();
         br.Close();
        } 
   fa.Close();
   bw.Close();
  }
} // End of the ModelPhoto procedure

// ------------------------------------------------------------------
//                         Models Join  
// ------------------------------------------------------------------ 
public void ModelsJoin(out int iCond)
{
// iCond ends as -1 when two neighbouring models share no point name or the join pass throws. It
// stays 0 on the early returns taken when Basis yields an all-zero point.
iCond = 0;
int i, j, k, n, m, i1, i2, i3;
int mStrip, ngr1;
int k1, k2;
int l, k3, kTmp, kTmp2;
int id1;
double x, y, z, x1, y1, z1, x2, y2, z2;
double d1, d2;
string nStr, r1, r2, r3, r4;
string s1, s3 = "";
double xShift, yShift, zShift;
string strTmp;

  id1 = 0;
  k3 = 0;
  n = 0;
  k2 = n;
  k1 = n;
  m = n;

// Read data into aerophotos pairs from the file  
  if (File.Exists(aeroStrip) == true)
   {
    // This reads the same strip file as ModelPhoto, but here a failure only prints a message, and
    // id1 keeps the count already read.
    FileStream fp = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    try 
       { 
         id1 = br.ReadInt32();
      
         for (n = 1; n <= id1; n++)
            { 
              kModelStrip[n] = br.ReadInt32();
              numCamera[n] = br.ReadInt64();
            }  
     }      
   catch (Exception)
          {
           Console.WriteLine("The Read operation failed as expected.");
          } 
   finally 
          {
           br.Close();
           fp.Close();
          }
   }

// Chain join ------------------------------------------------------
  kTmp2 = 0;

  if (File.Exists(fotoAero) == true)
   {
    // fotoStrip and fileAdd are both recreated before anything is written to them.
    FileStream fp = new FileStream(fotoAero, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    if (File.Exists(fotoStrip) == true)
        File.Delete(fotoStrip);
    FileStream fa = new FileStream(fotoStrip, FileMode.CreateNew);
    BinaryWriter bw = new BinaryWriter(fa); 
    if (File.Exists(fileAdd) == true)
        File.Delete(fileAdd);
    FileStream fa1 = new FileStream(fileAdd, FileMode.CreateNew);
    BinaryWriter bw1 = new BinaryWriter(fa1);
    try 
      { 
       // fotoStrip starts with the strip count, followed by one block per strip written at the end
       // of the strip loop.
       bw.Write(id1);

      // Cycle on the photostation strip 
       for (j = 1; j <= id1; j++)
          {
           k = 0;
           // k runs across all models of the strip and collects their points into one flat 1-based
           // list.
           mStrip = kModelStrip[j];

      // First cycle on the photos of the photostation
           for (i = 1; i <= mStrip; i++)
              {
               // The leading strip number is read only to advance the stream; m is reused later.
               m = br.ReadInt32();
               numModel[i] = br.ReadInt64();
               n = br.ReadInt32();
               xBase[i] = br.ReadDouble();
               yBase[i] = br.ReadDouble();
               zBase[i] = br.ReadDouble();
               for (l = 1; l <= n; l++)
                  {
                   s1 = br.ReadString();
                   x = br.ReadDouble();
                   y = br.ReadDouble();
                   z = br.ReadDouble();
                   k = k + 1;
                   nFotoModel[k] = numModel[i];
                   fotoName[k] = s1;   
                   xFoto[k] = x;
                   yFoto[k] = y;  
                   zFoto[k] = z;
                  }
               // kp1Foto and kp2Foto give each model's first and last index in the flat list; e.g.
               // 6 points in model 1 and 8 in model 2 give the ranges 1..6 and 7..14.
               if (i == 1) 
                  {
                   kp1Foto[i] = 1;
                   kp2Foto[i] = n;
                  }
               if (i > 1) 
                  {
                   kp1Foto[i] = kp2Foto[i - 1] + 1;
                   kp2Foto[i] = kp2Foto[i - 1] + n;
                  }
              }

  // Second cycle define a common points and image points coordinates
   for (i3 = 1; i3 <= 10; i3++)
      {
       // The loop runs up to 10 passes, and each pass rebuilds the chain from model 1 with k3
       // reset to 0. A pass that flags an outlying point stops early, so the next pass repeats the
       // chain without that point; a pass that flags nothing ends the loop.
       ngr1 = 0;
       k3 = 0;
       for (i = 1; i <= mStrip; i++)
          {
      // First photostation
           if(i == 1)
             {
              // The first model fixes the frame: its station is the origin with scale 1. Basis
              // converts points i1..i2, shifted by the model's base, into xBlock, yBlock, zBlock
              // and returns the second station in x2, y2, z2.
              i1 = kp1Foto[i];
              i2 = kp2Foto[i];
              x1 = 0;
              y1 = 0;
              z1 = 0;
              d1 = 1;
              xShift = xBase[i];
              yShift = yBase[i];
              zShift = zBase[i];
              MiningGeometry.Basis(x1, y1, z1, out x2, out y2, out z2, 
              xShift, yShift, zShift, d1, i1, i2, xFoto, yFoto, zFoto, 
              ref xBlock, ref yBlock, ref zBlock);
              // An all-zero result from Basis ends the method at once; iCond stays 0 and fileAdd
              // is never copied back to fotoAero.
              if ((x2 == 0) && (y2 == 0) && (z2 == 0)) return;
              k3 = k3 + 1;
        
        // Base line point
              m = Convert.ToInt32(numModel[i] / 10000);
              // numModel is split by 10000 into quotient and remainder; e.g. 120013 gives 12 for
              // this first station and 13 for the second. Both numbers are stored negated.
              numPhoto[k3] = -m;
              xsPhoto[k3] = x1;
              ysPhoto[k3] = y1;
              zsPhoto[k3] = z1;
              scaleFoto[i] = d1;

        // Second point
              k3 = k3 + 1;
              m = Convert.ToInt32(numModel[i] - m * 10000);
              numPhoto[k3] = -m;
              xsPhoto[k3] = x2;
              ysPhoto[k3] = y2;
              zsPhoto[k3] = z2;
              // continue skips the chaining branch for model 1.
              continue;
             }

     // Second and next photostations
           if(i > 1)
             {           
              // i1..i2 is the previous model's range and k1..k2 is the current model's range.
              i1 = kp1Foto[i - 1];
              i2 = kp2Foto[i - 1];
              k1 = kp1Foto[i];
              k2 = kp2Foto[i];
              kTmp = 0;
              scaleFoto[i] = 0;
              // Each point of the previous model is matched to the first same-named point in the
              // current model. Each match adds the previous point's height above the previous
              // base, times the previous scale, divided by the current point's height; e.g. 100,
              // scale 1 and height 50 add 2.
              for (k = i1; k <= i2; k++)
                 {
                  for (n = k1; n <= k2; n++)
                     {
                      if(fotoName[k] == fotoName[n]) 
                        {
                         kTmp = kTmp + 1;
                         d1 = zFoto[k] - zBase[i - 1];
                         d2 = d1 * scaleFoto[i - 1] / zFoto[n];
                         scaleFoto[i] = scaleFoto[i] + d2;
                         break;
                        }
                     }
                 }
              // With no common point the chain breaks: the user is warned and the method returns
              // with iCond = -1.
              if (kTmp == 0)
                  {
                   r1 = Convert.ToString(numModel[i - 1]);
                   r2 = Convert.ToString(numModel[i]);
                   r3 = "Models: " + r1 + "-" + r2;
                   r4 = r3 + "  Common points are absent";
                   MessageBox.Show(r4, "Models' Join", 
                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                   iCond = -1;
                   return;
                  }
              // The mean of the per-point ratios becomes the current model's scale.
              scaleFoto[i] = scaleFoto[i] / kTmp;
            
             // Correction to some points
              d1 = scaleFoto[i];
              xShift = xBase[i];
              yShift = yBase[i];
              zShift = zBase[i];
              // The chain continues from the last stored station (xsPhoto at k3), so each model's
              // station depends on every earlier one in this pass.
              x1 = xsPhoto[k3];
              y1 = ysPhoto[k3];
              z1 = zsPhoto[k3];

              MiningGeometry.Basis(x1, y1, z1, out x2, out y2, out z2, 
              xShift, yShift, zShift, d1, k1, k2, xFoto, yFoto, zFoto, 
              ref xBlock, ref yBlock, ref zBlock);
              if ((x2 == 0) && (y2 == 0) && (z2 == 0)) return;
              k3 = k3 + 1;

              // Only the remainder of the model number names the new station.
              m = Convert.ToInt32(numModel[i] / 10000);
              n = Convert.ToInt32(numModel[i] - m * 10000);
              numPhoto[k3] = -n;
              xsPhoto[k3] = x2;
              ysPhoto[k3] = y2;
              zsPhoto[k3] = z2;

              // With more than two common points, ModelPrecise recomputes the new station from the
              // shared names and replaces the Basis result.
              if (kTmp > 2)
                  {
                  MiningGeometry.ModelPrecise(i1, i2, k1, k2, ref fotoName, 
                  ref xBlock, ref yBlock, ref zBlock, 
                  ref x2, ref y2, ref z2);
                  xsPhoto[k3] = x2;
                  ysPhoto[k3] = y2;
                  zsPhoto[k3] = z2;
                  }
              // For each shared name, the distance between its xBlock, yBlock, zBlock values in
              // the previous and current model goes to pBlock, and the name goes to namePhoto.
              n = 0;
              for (k = i1; k <= i2; k++)
                 {
                  for (l = k1; l <= k2; l++)
                     {
                      if(fotoName[k] == fotoName[l]) 
                        {
                         x1 = xBlock[l] - xBlock[k];
                         y1 = yBlock[l] - yBlock[k];
                         z1 = zBlock[l] - zBlock[k];
                         n = n + 1;
                         pBlock[n] = Math.Sqrt(x1 * x1 + y1 * y1 + z1 * z1);
                         namePhoto[n] = fotoName[k];
                         break;
                        }
                     }
                 }
              // With more than three common points, the largest distance is compared with twice
              // the mean; e.g. 0.1, 0.1, 0.1 and 0.9 have a mean of 0.3, and 0.9 > 0.6 flags the
              // last point.
              if (n > 3)
                  {
                   y1 = 0;
                   x1 = 0;
                   for (k = 1; k <= n; k++)
                      {
                       if(pBlock[k] > x1)
                         {
                          x1 = pBlock[k];
                          s3 = namePhoto[k];
                         }
                       y1 = y1 + pBlock[k];
                      }
                   y1 = y1 / n;
                   if (x1 > (2 * y1))
                       {
                       // The flagged point in the current model is renamed by appending the model
                       // index, an underscore and its name, so later passes no longer match it.
                       // nameTmp1 keeps the suffix and nameTmp2 keeps the original name.
                       for (l = k1; l <= k2; l++)
                          {
                           if (s3 == fotoName[l]) 
                             {
                              ngr1 = ngr1 + 1;
              nStr = Convert.ToString(i);
              strTmp = nStr + "_" + s3;   
              kTmp2 = kTmp2 + 1;
              nameTmp1[kTmp2] = strTmp;
              nameTmp2[kTmp2] = fotoName[l];
              fotoName[l] = fotoName[l] + strTmp;   
              break;                             
                             }
                          }
                       }
                  }
              // At most one point is flagged per pass, and the rest of the pass is abandoned.
              if (ngr1 > 0) break;
             }
         }
      if (ngr1 == 0) break;
     }

// Record data to the join file 
     for (i = 1; i <= mStrip; i++)
        {
         // fileAdd gets one record per model in fotoAero's layout, but the first Int32 holds the
         // model index and the points carry their xBlock, yBlock, zBlock values. Flagged points
         // keep their suffixed names in this file.
         i1 = kp1Foto[i]; 
         i2 = kp2Foto[i];
         bw1.Write(i);
         bw1.Write(numModel[i]);
         n = i2 - i1 + 1;
         bw1.Write(n);
         bw1.Write(xBase[i]);
         bw1.Write(yBase[i]);
         bw1.Write(zBase[i]);
         for (m = i1; m <= i2; m++)
            {
             bw1.Write(fotoName[m]);
             bw1.Write(xBlock[m]);
             bw1.Write(yBlock[m]);
             bw1.Write(zBlock[m]);
            }
        }

// Record data to the join file in the end ---------------
 n = kp2Foto[mStrip];
 // The k3 station points are appended after the strip's last point and are named by their negated
 // numbers as strings, e.g. "-13".
 for (i = 1; i <= k3; i++)
    {
     namePhoto[i] = Convert.ToString(numPhoto[i]);
     n = n + 1;
     fotoName[n] = namePhoto[i];
     xBlock[n] = xsPhoto[i];
     yBlock[n] = ysPhoto[i];
     zBlock[n] = zsPhoto[i];
    }
  // i1 and i2 are the first and last station numbers of the chain, written without sign.
  i1 = Math.Abs(numPhoto[1]);                  
  i2 = Math.Abs(numPhoto[k3]);  
  // Each fotoStrip block holds the Int32 strip index, the first and last station numbers, the
  // entry count n, and then name and x, y, z per entry.
  bw.Write(j);
  bw.Write(i1);
  bw.Write(i2);
  bw.Write(n);

   for (i = 1; i <= n; i++)
      {
       // Suffixed names are restored before writing. kTmp2 is not reset between strips, so renames
       // from earlier strips are checked as well.
       if(kTmp2 > 0)
         {
         for (k = 1; k <= kTmp2; k++)
            {
             if(nameTmp2[k] + nameTmp1[k] == fotoName[i])
                {
                 fotoName[i] = nameTmp2[k]; 
                }
            }
          }

         bw.Write(fotoName[i]);
         bw.Write(xBlock[i]);
         bw.Write(yBlock[i]);
         bw.Write(zBlock[i]);
        }

// End cycle of aerophotos strip
       }

// Close streams           
    }
   catch (Exception)
        {
         Console.WriteLine("The Read operation failed as expected.");
         // A failure ends the method with iCond = -1 before fileAdd is copied, and the finally
         // block closes all six streams.
         iCond = -1;
         return;
        } 
   finally 
        {
         fa.Close();
         bw.Close();
         fp.Close();
         br.Close();
         fa1.Close();
         bw1.Close();
        } 
  }
// End of entry from file fotoAero


// Record of repeated join data to the file fotoAero 
  if (File.Exists(fileAdd) == true)
    {
     // fileAdd replaces fotoAero record by record, so later reads of fotoAero see joined xBlock
     // coordinates instead of ModelPhoto's model coordinates. The loop depends on kModelStrip
     // giving the same counts used when fileAdd was written.
     FileStream fp = new FileStream(fileAdd, FileMode.Open, FileAccess.Read); 
     BinaryReader br = new BinaryReader(fp);
     if (File.Exists(fotoAero) == true)
        File.Delete(fotoAero);
     FileStream fa = new FileStream(fotoAero, FileMode.CreateNew);
     BinaryWriter bw = new BinaryWriter(fa); 
    try 
      { 
    
       for (j = 1; j <= id1; j++)
          {
           mStrip = kModelStrip[j];

      // First cycle on the photos of the photostation
           for (i = 1; i <= mStrip; i++)
              {
               m = br.ReadInt32();
               numModel[i] = br.ReadInt64();
               n = br.ReadInt32();
               xBase[i] = br.ReadDouble();
               yBase[i] = br.ReadDouble();
               zBase[i] = br.ReadDouble();
               bw.Write(m);
               bw.Write(numModel[i]);
               bw.Write(n);
               bw.Write(xBase[i]);
               bw.Write(yBase[i]);
               bw.Write(zBase[i]);
               for (l = 1; l <= n; l++)
                  {
                   s1 = br.ReadString();
                   x = br.ReadDouble();
                   y = br.ReadDouble();
                   z = br.ReadDouble();
                   bw.Write(s1);
                   bw.Write(x);
                   bw.Write(y);
                   bw.Write(z);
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
                      fa.Close();
                      bw.Close();
                      fp.Close();
                      br.Close();
                    } 
  }
} // End of the ModelsJoin procedure

// ------------------------------------------------------------------
//              Differences of control and design coordinates  
// ------------------------------------------------------------------
public void DifControl()
{
int i, k;
int n1 = 0;
int n;

// Reading the block
n = 0;
// This uses the same aeroBlock layout as ModelPhoto; a missing file leaves n at 0.
if (File.Exists(aeroBlock) == true)
  {
    FileStream fp = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    try 
       { 
         br.ReadDouble();
         br.ReadDouble();  
         br.ReadDouble(); 
         br.ReadDouble();  
         br.ReadDouble(); 
         br.ReadDouble();  
         n = br.ReadInt32(); 
         for (i = 1; i <= n; i++)
            {
              blockName[i] = br.ReadString();
              xBlock[i] = br.ReadDouble(); 
              yBlock[i] = br.ReadDouble();
              zBlock[i] = br.ReadDouble();
            }           
       }      
   catch (Exception)
        {
          Console.WriteLine("The Read operation failed as expected.");
        } 
   finally 
        {
          br.Close();
          fp.Close();
        }
   } 

// Reading control coordinates
 if (File.Exists(fileGeo) == true)
   {
    // fileGeo holds an Int32 count, then name, x, y, z per control point. The comparison and the
    // output below run only when this file exists.
    FileStream fp = new FileStream(fileGeo, FileMode.Open, FileAccess.Read); 
    BinaryReader br = new BinaryReader(fp);
    try 
       { 
         n1 = br.ReadInt32(); 
         for (i = 1; i <= n1; i++)
            {
              nameContr[i] = br.ReadString();
              xContr[i] = br.ReadDouble(); 
              yContr[i] = br.ReadDouble();
              zContr[i] = br.ReadDouble();
            }           
       }      
     catch (Exception)
          {
            Console.WriteLine("The Read operation failed as expected.");
          } 
     finally 
          {
            br.Close();
            fp.Close();
          }

//  Calculation of identical points to the block and control
    MiningGeometry.DifCoord(n1, nameContr, xContr,yContr, zContr, n,
    blockName, xBlock, yBlock, zBlock, out k, ref nameCheck,   
    ref xBase, ref yBase, ref zBase, ref zCheck);
    // DifCoord's result count k: when it is 0, nothing is written and any older difControl file is
    // left as it was.
    if (k == 0) return;

// Write to the file
    if (File.Exists(difControl) == true)
        File.Delete(difControl);
    FileStream fa = new FileStream(difControl, FileMode.CreateNew);
    BinaryWriter bw = new BinaryWriter(fa); 
    // difControl layout is an Int32 count, then a name and three doubles per point, as LoadControl
    // reads it with iParam 2.
    bw.Write(k);
    for (i = 1; i <= k; i++)
        {
          bw.Write(nameCheck[i]);
          bw.Write(xBase[i]);
          bw.Write(yBase[i]);
          bw.Write(zBase[i]);
        }           
    bw.Close();
    fa.Close();
   } 
} // End of the DifControl procedure

// ------------------------------------------------------------------
//                  Load of reference points            
// ------------------------------------------------------------------
public void LoadControl(int iParam, out int kControl, string[] tmpName, 
                        double[] xBase, double[] yBase, double[] zBase,
                        out double dx, out double dy, out double dz)
{
// The array parameters xBase, yBase and zBase hide the class fields of the same names, so results
// go into the caller's arrays, which must reach the count stored in the file.
int i;
int n1 = 0;
int n2 = 0;
kControl = 0;
dx = 0;
dy = 0;
dz = 0;
double nXY = 0;
double nZ = 0;

// Adjusting the block to GPs
if (iParam == 1)
  {
   // difTarget uses the same layout as difControl.
   if (File.Exists(difTarget) == true)
    {
     FileStream fp = new FileStream(difTarget, FileMode.Open, FileAccess.Read); 
     BinaryReader br = new BinaryReader(fp);
     try 
       { 
        n1 = br.ReadInt32();
        if(n1 > 0)
          {
           for (i = 1; i <= n1; i++)
              {
               tmpName[i] = br.ReadString();
               xBase[i] = br.ReadDouble(); 
               yBase[i] = br.ReadDouble();
               zBase[i] = br.ReadDouble();
               // Each row adds to the means it has values for. All three nonzero counts toward x,
               // y and z; only z zero counts toward x and y; x and y both zero with z nonzero
               // counts toward z. Rows matching none of these, e.g. x nonzero with y zero, are
               // read but not averaged.
               if ((xBase[i] != 0) && (yBase[i] != 0) && (zBase[i] != 0))
                  {
                   dx = dx + Math.Abs(xBase[i]); 
                   dy = dy + Math.Abs(yBase[i]); 
                   dz = dz + Math.Abs(zBase[i]);
                   nXY = nXY + 1;
                   nZ = nZ + 1;
                   continue;
                  }  
               if ((xBase[i] != 0) && (yBase[i] != 0) && (zBase[i] == 0))
                  {
                   dx = dx + Math.Abs(xBase[i]); 
                   dy = dy + Math.Abs(yBase[i]); 
                   nXY = nXY + 1;
                   continue;
                  }  
               if ((xBase[i] == 0) && (yBase[i] == 0) && (zBase[i] != 0))
                  {    
                   dz = dz + Math.Abs(zBase[i]);
                   nZ = nZ + 1;
                   continue;
                  }  
               }
            }
         }      
       catch (Exception)
        {
         // After a failure the means are still formed from the rows read before it.
         Console.WriteLine("The Read operation failed as expected.");
        } 
     finally 
        {
         fp.Close();
         br.Close();
        }
     // These are means of absolute values; e.g. rows (0.2, -0.4, 0.1) and (0.4, 0.2, 0) give dx
     // 0.3, dy 0.3 and dz 0.1.
     if (nXY > 0)
       {
        dx = dx / nXY;
        dy = dy / nXY;
       }
     if (nZ > 0) dz = dz / nZ;
    }
    // kControl is the count read from the file, including rows left out of the means, and 0 when
    // the file is missing.
    kControl = n1;
   }

// Estimation of block adjustment to control coordinates
if (iParam == 2)
  {
   // iParam 2 repeats the same reading and averaging on difControl; any other iParam leaves every
   // output at 0.
   if (File.Exists(difControl) == true)
      {
       FileStream fp = new FileStream(difControl, FileMode.Open, FileAccess.Read); 
       BinaryReader br = new BinaryReader(fp);
       try 
         { 
           n2 = br.ReadInt32();
           if(n2 > 0)
             {
              for (i = 1; i <= n2; i++)
                 {
                  tmpName[i] = br.ReadString();
                  xBase[i] = br.ReadDouble(); 
                  yBase[i] = br.ReadDouble();
                  zBase[i] = br.ReadDouble();
                  if ((xBase[i] != 0) && (yBase[i] != 0) && (zBase[i] != 0))
                     {
                      dx = dx + Math.Abs(xBase[i]); 
                      dy = dy + Math.Abs(yBase[i]); 
                      dz = dz + Math.Abs(zBase[i]);
                      nXY = nXY + 1;
                      nZ = nZ + 1;
                      continue;
                     }  
                  if ((xBase[i] != 0) && (yBase[i] != 0) && (zBase[i] == 0))
                     {
                      dx = dx + Math.Abs(xBase[i]); 
                      dy = dy + Math.Abs(yBase[i]); 
                      nXY = nXY + 1;
                      continue;
                     }  
                  if ((xBase[i] == 0) && (yBase[i] == 0) && (zBase[i] != 0))
                     {    
                      dz = dz + Math.Abs(zBase[i]);
                      nZ = nZ + 1;
                      continue;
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
              br.Close();
              fp.Close();
              }
      if (nXY > 0)
        {
         dx = dx / nXY;
         dy = dy / nXY;
        }
      if (nZ > 0) dz = dz / nZ; 
     }
   kControl = n2;
  }  
}

// ------------------------------------------------------------------
//                      Copy of a camera file             
// ------------------------------------------------------------------
public void CameraCopy(string sCamera1, string sCamera2)
{
// The file is copied field by field, so the destination holds only what was parsed, in the same
// order.
if (File.Exists(sCamera1) == false) return;
// Any existing destination is removed first because it is opened with CreateNew, which fails when
// the file exists.
if (File.Exists(sCamera2) == true)
    File.Delete(sCamera2);

// Reading file data 
string strName, strType, strRun, strIorien1, strIorien2, 
       strCor1, strCor2, strValue;
int nIorien1 = 0;
int nIorien2 = 0;
   FileStream fp = new FileStream(sCamera1, FileMode.Open, FileAccess.Read); 
   BinaryReader br = new BinaryReader(fp);
   FileStream fa = new FileStream(sCamera2, FileMode.CreateNew);
   BinaryWriter bw = new BinaryWriter(fa); 
   try 
      { 
      // The first string is the camera count, which is also kept in the kCamera field.
      strValue = br.ReadString();
      kCamera = Convert.ToInt32(strValue);
      bw.Write(strValue);
      for (int i = 1; i <=  kCamera; i++)
         {
           strName = br.ReadString();
           strType = br.ReadString();
           strRun = br.ReadString();
           strIorien1 = br.ReadString();
           strIorien2 = br.ReadString();
           strCor1 = br.ReadString();
           strCor2 = br.ReadString();
           bw.Write(strName);
           bw.Write(strType);
           bw.Write(strRun);
           bw.Write(strIorien1);
           bw.Write(strIorien2);
           bw.Write(strCor1);
           bw.Write(strCor2);
           // The sixth and seventh strings of each camera give the number of string triples and
           // string pairs that follow it. A non-numeric count throws into the catch, leaving the
           // destination with what was copied so far.
           nIorien1 = Convert.ToInt32(strCor1);
           nIorien2 = Convert.ToInt32(strCor2);
           if (nIorien1 > 0)
              {
               for (int j = 1; j <= nIorien1; j++)
                  {
                   strName = br.ReadString();
                   strType = br.ReadString();
                   strRun = br.ReadString();
                   bw.Write(strName);
                   bw.Write(strType);
                   bw.Write(strRun);
                  }
               }
            if (nIorien2 > 0)
               {
                for (int j = 1; j <= nIorien2; j++)
                   {
                    strIorien1 = br.ReadString();
                    strIorien2 = br.ReadString();
                    bw.Write(strIorien1);
                    bw.Write(strIorien2);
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
             fp.Close();
             br.Close();
             bw.Close();
             fa.Close();
          }
   }
// End of the CameraCopy procedure

}  // End of the class MyClass
}
