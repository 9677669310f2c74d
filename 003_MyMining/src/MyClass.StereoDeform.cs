/*
 * Applies corrections to stereo-model image coordinates, turns them into differences between
 * neighbouring models, and joins strip point sets into one block, all through binary files named
 * by fields. StereoDeform copies aeroSource into curModel and reads camera data from fstoreCam
 * strip by strip. It corrects each model's points for fiducials, radial distortion, refraction and
 * earth curvature into fileAdd, then copies fileAdd back into curModel. DifInterior pairs each
 * model with the next model of its strip and writes differences of shared points to difMeasure.
 * StripsJoin chains each strip onto the previous one through AbsOrient and writes freeBlock. All
 * work arrays are fields indexed from 1, filled by one step and read by the next.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyMining
{
public partial class MyClass
{

// grows the camera fields (numCam ... CameraDistortionCounts) to hold kCamera cameras
void CameraFieldsGrow(int kCamera)
{
if(kCamera<numCam.Length) return;
Array.Resize(ref numCam,kCamera+1);
Array.Resize(ref nameCam,kCamera+1);
Array.Resize(ref CameraFocalLength,kCamera+1);
Array.Resize(ref CameraPrincipalX,kCamera+1);
Array.Resize(ref CameraPrincipalY,kCamera+1);
Array.Resize(ref markCam,kCamera+1);
Array.Resize(ref CameraDistortionCounts,kCamera+1);
}

/// <summary>
/// Sets iCond to -1 when any camera is not found, a read fails or PhotoCorrect reports an error;
/// curModel is replaced by corrected data only when iCond stays 0.
/// </summary>
public void StereoDeform(out int iCond,string curModel)
{
int a,b,c,d,e,h,i,j,k,l,m,n,p;
// The str buffers hold one camera's text fields; they grow below when the stored camera count
// reaches their length.
string [] str1 =new string[10];
string [] str2 =new string[10];
string [] str3 =new string[10];
string [] str4 =new string[10];
string [] str5 =new string[10];
string [] str6 =new string[22];
string [] str7 =new string[22];
double [] fF   =new double [22];
double [] fI   =new double [22];
double dZ1=0,dZ2=0,dTmp=0;
double xo=0,yo=0,Fok=0,dX=0,dY=0;
b=0; k=0; p=0;
iCond=0;
Cursor.Current=Cursors.WaitCursor;

// aeroStrip layout is an Int32 strip count, then for each strip an Int32 model count and an Int64
// camera number; when the file is absent, k stays 0 and every later strip loop runs zero times.
if(File.Exists(aeroStrip))
  {
   FileStream fs010 = new FileStream(aeroStrip, FileMode.Open,FileAccess.Read);
   BinaryReader f010 = new BinaryReader(fs010);
   try
    {
     k=f010.ReadInt32();
     for(e=1;e<=k;e++)
       { kModelStrip[e]=f010.ReadInt32();
         numCamera[e]=f010.ReadInt64(); }
    }
   catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
   finally             { f010.Close(); fs010.Close();}
  }

// Copies aeroSource into a fresh curModel record by record, so the correction pass below reads
// from curModel and never from the source.
if(File.Exists(aeroSource))
 {
  FileStream fs010 = new FileStream(aeroSource, FileMode.Open,FileAccess.Read);
  BinaryReader f010 = new BinaryReader(fs010);
  if(File.Exists(curModel)) File.Delete(curModel);
  FileStream f011 = new FileStream(curModel, FileMode.CreateNew);
  BinaryWriter b011 = new BinaryWriter(f011);
  try
    {
     for(m=1;m<=k;m++)
       {
        n=kModelStrip[m];
        for(l=1;l<=n;l++)
          {
           // Model record layout used by every pass: Int64 model number, Int32 left and right
           // photo numbers, Int32 fiducial count, Int32 point count, then per point a name and
           // left x, left y, right x, right y.
           nMod=f010.ReadInt64();
           nLeft=f010.ReadInt32();
           nRight=f010.ReadInt32();
           b=f010.ReadInt32();
           i=f010.ReadInt32();
           for(h=1;h<=i;h++)
             {
              pntName[h]=f010.ReadString();
              xLeft[h]=f010.ReadDouble();
              yLeft[h]=f010.ReadDouble();
              xRight[h]=f010.ReadDouble();
              yRight[h]=f010.ReadDouble();
             }
           b011.Write(nMod);
           b011.Write(nLeft);
           b011.Write(nRight);
           b011.Write(b);
           b011.Write(i);
           for(h=1;h<=i;h++)
             {
              b011.Write(pntName[h]);
              b011.Write(xLeft[h]);
              b011.Write(yLeft[h]);
              b011.Write(xRight[h]);
              b011.Write(yRight[h]);
             }
          }
       }
    }
  catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
  finally             { fs010.Close(); f010.Close();}
  f011.Close(); b011.Close();
 }


// c counts the control points from aeroBlock; it stays 0 without that file, which turns off the
// refraction and earth-curvature step.
c=0;
if(File.Exists(aeroBlock))
  {
   FileStream fs021 = new FileStream(aeroBlock, FileMode.Open,FileAccess.Read);
   BinaryReader f021 = new BinaryReader(fs021);
   try
    { f021.ReadDouble();
      f021.ReadDouble();
      f021.ReadDouble();
      f021.ReadDouble();
      f021.ReadDouble();
      f021.ReadDouble();
      c=f021.ReadInt32();
      for(e=1;e<=c;e++)
        {
         blockName[e]=f021.ReadString();
         xBlock[e]=f021.ReadDouble();
         yBlock[e]=f021.ReadDouble();
         zBlock[e]=f021.ReadDouble();
        }
    }
   catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
   finally             { f021.Close(); fs021.Close();}

  }

// Second pass: reads the copy in curModel, corrects each model of each strip and writes it to
// fileAdd.
if(File.Exists(curModel))
 {
  FileStream fs010 = new FileStream(curModel, FileMode.Open,FileAccess.Read);
  BinaryReader f010 = new BinaryReader(fs010);
  if(File.Exists(fileAdd)) File.Delete(fileAdd);
  FileStream f011 = new FileStream(fileAdd, FileMode.CreateNew);
  BinaryWriter b011 = new BinaryWriter(f011);
  try
    {
      for(m=1;m<=k;m++)
       {
        n=kModelStrip[m];
        // b = -1 marks that no camera in fstoreCam matches this strip's camera number yet.
        b=-1;
        // fstoreCam is reopened for every strip, so the camera search always starts at its first
        // camera.
        FileStream fs210 = new FileStream(fstoreCam, FileMode.Open, FileAccess.Read);
        BinaryReader f210 = new BinaryReader(fs210);
        try
          {
           // Every value in fstoreCam, counts included, is a string converted here; Convert uses
           // the current culture for the doubles.
           kCamera=Convert.ToInt32(f210.ReadString());
           if(kCamera>=str1.Length)
             {
              Array.Resize(ref str1,kCamera+1);
              Array.Resize(ref str2,kCamera+1);
              Array.Resize(ref str3,kCamera+1);
              Array.Resize(ref str4,kCamera+1);
              Array.Resize(ref str5,kCamera+1);
             }
           if(kCamera>=str6.Length)
             {
              Array.Resize(ref str6,kCamera+1);
              Array.Resize(ref str7,kCamera+1);
             }
           CameraFieldsGrow(kCamera);
           // Each camera entry has seven fields followed by its fiducial rows and distortion
           // pairs, which must be read even for non-matching cameras to reach the next entry.
           for(l=1;l<=kCamera;l++)
             {
              str1[l]=f210.ReadString();
              str2[l]=f210.ReadString();
              str3[l]=f210.ReadString();
              str4[l]=f210.ReadString();
              str5[l]=f210.ReadString();
              str6[l]=f210.ReadString();
              str7[l]=f210.ReadString();
              numCam[l]=Convert.ToInt32(str1[l]);
              nameCam[l]=str2[l];
              CameraFocalLength[l]=Convert.ToDouble(str3[l]);
              CameraPrincipalX[l]=Convert.ToDouble(str4[l]);
              CameraPrincipalY[l]=Convert.ToDouble(str5[l]);
              markCam[l]=Convert.ToInt32(str6[l]);
              CameraDistortionCounts[l]=Convert.ToInt32(str7[l]);
              a=Convert.ToInt32(str6[l]);
              p=Convert.ToInt32(str7[l]);
              // Fiducial rows reuse the start of str1..str3; the values end up in nMark, xMark and
              // yMark.
              if(a>0)
                 for(e=1;e<=a;e++)
                   {
                    str1[e]=f210.ReadString();
                    str2[e]=f210.ReadString();
                    str3[e]=f210.ReadString();
                    nMark[e]=Convert.ToInt32(str1[e]);
                    xMark[e]=Convert.ToDouble(str2[e]);
                    yMark[e]=Convert.ToDouble(str3[e]);
                   }
              // Distortion pairs go into fF and fI, which RadialDist receives whole.
              if(p>0)
                 for(e=1;e<=p;e++)
                   {
                    str6[e]=f210.ReadString();
                    str7[e]=f210.ReadString();
                    fF[e]=Convert.ToDouble(str6[e]);
                    fI[e]=Convert.ToDouble(str7[e]);
                   }
              // On a match the loop stops, so nMark, xMark, yMark, fF, fI and p still hold this
              // camera's values; b becomes its fiducial count.
              if(numCamera[m]==numCam[l])
                 {
                  b=a;
                  xo=CameraPrincipalX[l];
                  yo=CameraPrincipalY[l];
                  Fok=CameraFocalLength[l];
                  break;
                 }
             }
          }
       catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
       finally             { f210.Close(); fs210.Close();}
       // A strip whose camera is absent ends the whole pass, so the strips after it are not
       // written to fileAdd.
       if(b<0) { iCond=-1; break; }
       for(l=1;l<=n;l++)
             {
              numModel[l]=f010.ReadInt64();
              modLeft[l]=f010.ReadInt32();
              modRight[l]=f010.ReadInt32();
              modMark[l]=f010.ReadInt32();
              modPoint[l]=f010.ReadInt32();
              b011.Write(numModel[l]);
              b011.Write(modLeft[l]);
              b011.Write(modRight[l]);
              b011.Write(modMark[l]);
              b011.Write(modPoint[l]);
              // The first a points of a model are its measured fiducials; the correction loops
              // below start at a+1 and leave them unchanged.
              a=modMark[l];
              i=modPoint[l];
              for(h=1;h<=i;h++)
                {
                 pntName[h]=f010.ReadString();
                 xLeft[h]=f010.ReadDouble();
                 yLeft[h]=f010.ReadDouble();
                 xRight[h]=f010.ReadDouble();
                 yRight[h]=f010.ReadDouble();
                }
              // Corrections run only when both the camera and the model have at least four
              // fiducials; otherwise the points are written unchanged.
              if(b>3 && a>3)
                 {
                  // PhotoCorrect rewrites the left coordinates in place; a negative j marks
                  // failure and -99 returns with no message.
                  MiningGeometry.PhotoCorrect(b,nMark,xMark,yMark,xo,yo,a,i,ref xLeft,ref yLeft,out j);
                  if(j<0) iCond=-1;
                  if(j==-99) return;
                  // Returning here skips the copy back into curModel.
                  if(j==-1)
                     {
                      System.Windows.Forms.MessageBox.Show("Fiducials number < 4", "Aerotriangulation",
                       MessageBoxButtons.OK,MessageBoxIcon.Warning);
                     return;
                     }
                  if(j==-2)
                     {
                      System.Windows.Forms.MessageBox.Show("Fiducials number != 4 and != 8", "Aerotriangulation",
                      MessageBoxButtons.OK,MessageBoxIcon.Warning);
                     return;
                     }
                  if(j==-3)
                     {
                      System.Windows.Forms.MessageBox.Show("Fiducials - Different coordinates system", "Aerotriangulation",
                       MessageBoxButtons.OK,MessageBoxIcon.Warning);
                     return;
                     }
                  // The right image goes through the same fiducial transform and the same error
                  // handling.
                  MiningGeometry.PhotoCorrect(b,nMark,xMark,yMark,xo,yo,a,i,ref xRight,ref yRight,out j);
                  if(j<0) iCond=-1;
                  if(j==-99) return;
                  if(j==-1)
                     {
                      System.Windows.Forms.MessageBox.Show("Fiducials number < 4", "Aerotriangulation",
                       MessageBoxButtons.OK,MessageBoxIcon.Warning);
                     return;
                     }
                  if(j==-2)
                     {
                      System.Windows.Forms.MessageBox.Show("Fiducials number != 4 and != 8", "Aerotriangulation",
                       MessageBoxButtons.OK,MessageBoxIcon.Warning);
                     return;
                     }
                  if(j==-3)
                     {
                      System.Windows.Forms.MessageBox.Show("Fiducials - Different coordinates system", "Aerotriangulation",
                      MessageBoxButtons.OK,MessageBoxIcon.Warning);
                     return;
                     }
                  // Radial distortion is applied only when the camera has distortion pairs, and
                  // only to measured points.
                  if(p>0)
                    {
                     for(h=a+1;h<=i;h++)
                               {
                                MiningGeometry.RadialDist(fF, fI, xLeft[h], yLeft[h], out dX, out dY);
                                xLeft[h] = dX; yLeft[h] = dY;
                                MiningGeometry.RadialDist(fF, fI, xRight[h], yRight[h], out dX, out dY);
                                xRight[h] = dX; yRight[h] = dY;
                               }
                    }
                  // For each measured point, the control list supplies the point's own height dZ1
                  // by exact name match. It supplies the left and right station heights dZ2 and
                  // dTmp from entries whose names parse as negative numbers; for example an entry
                  // "-12" with z 1500 gives dZ2 = 1500 when modLeft is 12.
                  if(c>0)
                    {
                      for(h=a+1;h<=i;h++)
                       {
                         for(e=1;e<=c;e++)
                           if(blockName[e]==pntName[h]) { dZ1=zBlock[e]; }
                                 else
                                 {
                                     // A name is accepted as a number when it contains a '-' or is
                                     // all digits; the TryParse below then decides.
                                     sTmp = blockName[e];
                                     int chk=0;
                                     for (int bb = 0; bb < sTmp.Length; bb++)
                                     {
                                         if(sTmp.IndexOf('-')>-1) break;
                                         if (!char.IsDigit(sTmp[bb])) { chk++; break; }
                                     }
                                     // Heights are not reset between points or models, so a value
                                     // found earlier carries over when no entry matches.
                                     if(chk<=0 && int.TryParse(blockName[e], out d))
                                     {
                                      if(d<0)
                                      {
                                       d=Math.Abs(d);
                                       if(modLeft[l]==d) dZ2=zBlock[e];
                                       else
                                        {
                                         if(modRight[l]==d) dTmp=zBlock[e];
                                        }
                                       }

                                    }
                                 }
  
                      // A station height whose value times 0.001 exceeds 14 (dZ2 = 15000 gives 15)
                      // stops the point loop, so the remaining points of this model get no
                      // refraction or curvature step.
                      if(0.001*dZ2>14 || 0.001*dTmp> 14) break;

                                 // Refraction is applied before earth curvature; each uses the
                                 // focal length, that image's station height and the point height.
                                 MiningGeometry.Refraction(xLeft[h], yLeft[h],Fok,dZ2,dZ1, out dX, out dY);
                                 xLeft[h] = dX; yLeft[h] = dY;
                                 MiningGeometry.Refraction(xRight[h], yRight[h], Fok, dTmp, dZ1, out dX, out dY);
                                 xRight[h] = dX; yRight[h] = dY;

                                 MiningGeometry.EarthCurv(xLeft[h], yLeft[h], Fok, dZ2, dZ1, out dX, out dY);
                                 xLeft[h] = dX; yLeft[h] = dY;
                                 MiningGeometry.EarthCurv(xRight[h], yRight[h], Fok, dTmp, dZ1, out dX, out dY);
                                 xRight[h] = dX; yRight[h] = dY;
                       }
                    }
                  }
                // All points, fiducials included, are written, so fileAdd keeps the same record
                // layout and counts as curModel.
                for(h=1;h<=i;h++)
                {
                 b011.Write(pntName[h]);
                 b011.Write(xLeft[h]);
                 b011.Write(yLeft[h]);
                 b011.Write(xRight[h]);
                 b011.Write(yRight[h]);
                }
                         
              }

          }
    }
     catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); iCond=-1; }
     finally             { fs010.Close(); f010.Close(); b011.Close(); f011.Close();}
     f011.Close(); b011.Close();
   } 

// Final copy of fileAdd into a recreated curModel, done only when every earlier step left iCond at
// 0.
if(iCond==0 && File.Exists(fileAdd))
   {
    FileStream fs010 = new FileStream(fileAdd, FileMode.Open,FileAccess.Read);
    BinaryReader f010 = new BinaryReader(fs010);
    if(File.Exists(curModel)) File.Delete(curModel);
    FileStream f011 = new FileStream(curModel, FileMode.CreateNew);
    BinaryWriter b011 = new BinaryWriter(f011);
    try
      {
       for(m=1;m<=k;m++)
         {
          n=kModelStrip[m];
          for(l=1;l<=n;l++)
            {
             nMod=f010.ReadInt64();
             nLeft=f010.ReadInt32();
             nRight=f010.ReadInt32();
             b=f010.ReadInt32();
             i=f010.ReadInt32();
             for(h=1;h<=i;h++)
               {
                pntName[h]=f010.ReadString();
                xLeft[h]=f010.ReadDouble();
                yLeft[h]=f010.ReadDouble();
                xRight[h]=f010.ReadDouble();
                yRight[h]=f010.ReadDouble();
               }
             b011.Write(nMod);
             b011.Write(nLeft);
             b011.Write(nRight);
             b011.Write(b);
             b011.Write(i);
             for(h=1;h<=i;h++)
               {
                b011.Write(pntName[h]);
                b011.Write(xLeft[h]);
                b011.Write(yLeft[h]);
                b011.Write(xRight[h]);
                b011.Write(yRight[h]);
               }
            }
         }
      }
    catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
    finally             { fs010.Close(); f010.Close();}
    f011.Close(); b011.Close();
   }

}

/// <summary>
/// kMod returns the total number of models over all strips; iCond becomes -1 on a read failure or
/// when a model pair has no common points.
/// </summary>
public void DifInterior(out int iCond,out int kMod)
{
int a,b,c,d,e,h,i,j,l,m,n,p,q;
long w ,x;
string t1="",t2="";
int kErr,kStrip;
string s1="";
iCond=0;
kStrip=0;
d=0;
kErr=0;
s1="Errors: ";
i=0;
// Reads the same strip header as StereoDeform and sums the model counts into i.
if(File.Exists(aeroStrip))
  {
   FileStream fs010 = new FileStream(aeroStrip, FileMode.Open,FileAccess.Read);
   BinaryReader f010 = new BinaryReader(fs010);
   try
    {
     kStrip=f010.ReadInt32();
     for(b=1;b<=kStrip;b++)
       { kModelStrip[b]=f010.ReadInt32();
         numCamera[b]=f010.ReadInt64();
         i+=kModelStrip[b];
        }
    }
   catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
   finally             { f010.Close(); fs010.Close();}
   }
kMod=i;
// With a single model there is no pair to compare, so no file is written.
if(i==1) return;
if(File.Exists(fileAero))
 {
  FileStream f011 = new FileStream(fileAero, FileMode.Open,FileAccess.Read);
  BinaryReader b011 = new BinaryReader(f011);
  if(File.Exists(fileAdd)) File.Delete(fileAdd);
  FileStream f012 = new FileStream(fileAdd, FileMode.CreateNew);
  BinaryWriter b012 = new BinaryWriter(f012);
  try
    {
     // Writes each strip's models except the first into fileAdd, so the n-th record there is the
     // model after the n-th model of fileAero within the same strip.
     for(h=1;h<=kStrip;h++)
       {
        j=kModelStrip[h];
        for(e=1;e<=j;e++)
          {
           w=b011.ReadInt64();
           q=b011.ReadInt32();
           n=b011.ReadInt32();
           p=b011.ReadInt32();
           d=b011.ReadInt32();
           for(c=1;c<=d;c++)
             {
              pntName[c]=b011.ReadString();
              xLeft[c]=b011.ReadDouble();
              yLeft[c]=b011.ReadDouble();
              xRight[c]=b011.ReadDouble();
              yRight[c]=b011.ReadDouble();
             }
           if(e>1)
             {
              b012.Write(w);
              b012.Write(q);
              b012.Write(n);
              b012.Write(p);
              b012.Write(d);
              for(c=1;c<=d;c++)
                {
                 b012.Write(pntName[c]);
                 b012.Write(xLeft[c]);
                 b012.Write(yLeft[c]);
                 b012.Write(xRight[c]);
                 b012.Write(yRight[c]);
                }
             }
          }
       }
    }
  catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); iCond=-1; }
  finally             { f011.Close(); b011.Close();}
  f012.Close();
  b012.Close();
 }
// Reads fileAero and fileAdd side by side; model e of a strip is paired with model e+1 while e is
// less than the strip's model count, so the last model reads nothing from fileAdd.
if(File.Exists(fileAero))
  {
  FileStream f011 = new FileStream(fileAero, FileMode.Open,FileAccess.Read);
  BinaryReader b011 = new BinaryReader(f011);
  if(File.Exists(fileAdd))
    {
     FileStream f013 = new FileStream(fileAdd, FileMode.Open,FileAccess.Read);
     BinaryReader b013 = new BinaryReader(f013);
     if(File.Exists(difMeasure)) File.Delete(difMeasure);
     FileStream f014 = new FileStream(difMeasure, FileMode.CreateNew);
     BinaryWriter b014 = new BinaryWriter(f014);
     try
      {
       for(h=1;h<=kStrip;h++)
         {
          j=kModelStrip[h];
          if(j>=1)
            {
             for(e=1;e<=j;e++)
               {
                w=b011.ReadInt64();
                q=b011.ReadInt32();
                n=b011.ReadInt32();
                m=b011.ReadInt32();
                l=b011.ReadInt32();
                for(c=1;c<=l;c++)
                  {
                   pntName[c]=b011.ReadString();
                   xLeft[c]=b011.ReadDouble();
                   yLeft[c]=b011.ReadDouble();
                   xRight[c]=b011.ReadDouble();
                   yRight[c]=b011.ReadDouble();
                  }
                // x receives the number of the following model.
                if(e<j)
                  {
                   a=0;
                   x=b013.ReadInt64();
                   q=b013.ReadInt32();
                   n=b013.ReadInt32();
                   p=b013.ReadInt32();
                   d=b013.ReadInt32();
                   for(c=1;c<=d;c++)
                     {
                      nameAdd[c]=b013.ReadString();
                      xAdd[c]=b013.ReadDouble();
                      yAdd[c]=b013.ReadDouble();
                      xRes[c]=b013.ReadDouble();
                      yRes[c]=b013.ReadDouble();
                     }
                   // Only points after the fiducial counts (m in this model, p in the next) are
                   // compared, and each point takes its first name match.
                   for(b=m+1;b<=l;b++)
                     for(c=p+1;c<=d;c++)
                       if(pntName[b]==nameAdd[c])
                         {
                          a++;
                          nameDif[a]=pntName[b];
                          // The difference is this model's right-image coordinate minus the next
                          // model's left-image coordinate for the same point.
                          DifferenceX[a]=xRight[b]-xAdd[c];
                          DifferenceY[a]=yRight[b]-yAdd[c];
                          break;
                         }
                   // A pair with no common points adds its model numbers to the error text and
                   // writes no record to difMeasure.
                   if(a==0)
                     {
                      kErr++;
                      t1=Convert.ToString(w);
                      t2=Convert.ToString(x);
                      s1+="Models "+t1+"-"+t2+"-Pass points are absent;";
                      iCond=-1;
                      continue;
                     }
                   // difMeasure record layout: Int32 point count, Int64 numbers of both models,
                   // then per point a name and x and y differences.
                   b014.Write(a);
                   b014.Write(w);
                   b014.Write(x);
                   for(b=1;b<=a;b++)
                     {
                      b014.Write(nameDif[b]);
                      b014.Write(DifferenceX[b]);
                      b014.Write(DifferenceY[b]);
                     }
                  }
               }
            }
         }
      }
    catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); iCond=-1; }
    finally             { f011.Close(); b011.Close();}
    f013.Close(); b013.Close(); f014.Close(); b014.Close();
   }
 }
// All missing-pair errors are shown together in one message after both files are processed.
if(kErr>0)
    {
     MessageBox.Show(s1, "Interior Orientation",
            MessageBoxButtons.OK,MessageBoxIcon.Warning);
     iCond=-1;
    }
}

/// <summary>
/// Sets iCond to -1 only when AbsOrient returns 0, in which case freeBlock is not written.
/// </summary>
public void StripsJoin(out int iCond)
{
int a,b,c,d,e,h,i,j,k,m,n,p,q,r,w,x,y,z;
double ttX,ttY,ttZ,tX1,tX2,tY2,tZ2,dTmp;
string t1="",t2="";

iCond=0;
i=0;
y=0;
Cursor.Current=Cursors.WaitCursor;
// fotoStrip layout is an Int32 strip count, then per strip four Int32 values and that many points
// of name, x, y, z. Points of all strips go into one flat array; kp1Foto and kp2Foto keep each
// strip's first and last index, so strips of 5 and 7 points take 1..5 and 6..12.
if(File.Exists(fotoStrip))
    {
     FileStream fs010 = new FileStream(fotoStrip, FileMode.Open,FileAccess.Read);
     BinaryReader f010 = new BinaryReader(fs010);
     c=0;
     try
      {
       i=f010.ReadInt32();
       for(d=1;d<=i;d++)
         {
          m=f010.ReadInt32();
          k=f010.ReadInt32();
          j=f010.ReadInt32();
          e=f010.ReadInt32();
          for(a=1;a<=e;a++)
            {
             t1=f010.ReadString();
             ttX=f010.ReadDouble();
             ttY=f010.ReadDouble();
             ttZ=f010.ReadDouble();
             c++;
             blockName[c]=t1;
             xBlock[c]=ttX;
             yBlock[c]=ttY;
             zBlock[c]=ttZ;
            }
          k1Photo[d]=k;
          k2Photo[d]=j;
          if(d==1) { kp1Foto[d]=1; kp2Foto[d]=e; }
          if(d>1) { kp1Foto[d]=kp2Foto[d-1]+1; kp2Foto[d]=kp2Foto[d-1]+e; }
         }
      }
    catch (Exception)   { System.Console.WriteLine("The Read operation failed as expected."); }
    finally             { f010.Close(); fs010.Close();}
    }
// With fewer than two strips nothing is joined, and strip 1 is written unchanged.
if(i<2)
  {
   if(File.Exists(freeBlock)) File.Delete(freeBlock);
   FileStream f100 = new FileStream(freeBlock, FileMode.CreateNew);
   BinaryWriter b100 = new BinaryWriter(f100);
   b100.Write(i);
   b100.Write(k1Photo[1]);
   b100.Write(k2Photo[1]);
   b100.Write(kp1Foto[1]);
   b100.Write(kp2Foto[1]);
   p=kp1Foto[1];
   q=kp2Foto[1];
   for(a=p;a<=q;a++)
     {
      b100.Write(blockName[a]);
      b100.Write(xBlock[a]);
      b100.Write(yBlock[a]);
      b100.Write(zBlock[a]);
     }
   b100.Close(); f100.Close();
   return;
  }
h=0;
// Up to ten passes; each pass joins strips 2..i in order, so strip d is fitted to strip d-1 after
// d-1 has already been transformed in that same pass.
for(m=1;m<=10;m++)
  {
   k=0;
   e=0;
   n=0;
   for(d=2;d<=i;d++)
     {
      p=kp1Foto[d-1];
      q=kp2Foto[d-1];
      r=kp1Foto[d];
      w=kp2Foto[d];
      // Points with the same name in both strips become the control set, using the previous
      // strip's coordinates.
      for(a=p;a<=q;a++)
        for(b=r;b<=w;b++)
          if(blockName[a]==blockName[b])
            {
             k++;
             nameBlock[k]=blockName[a];
             e1Photo[k]=xBlock[a];
             e2Photo[k]=yBlock[a];
             e3Photo[k]=zBlock[a];
             break;
            }
      // Every point of strip d is passed to AbsOrient for transformation.
      for(b=r;b<=w;b++)
        {
         e++;
         fotoName[e]=blockName[b];
         xFoto[e]=xBlock[b];
         yFoto[e]=yBlock[b];
         zFoto[e]=zBlock[b];
        }
      MiningGeometry.AbsOrient(k,nameBlock,e1Photo,e2Photo,e3Photo,e,fotoName,
                         xFoto,yFoto,zFoto,ref tmpName1,ref xPhoto,ref yPhoto,ref tmpName2,ref xBase,ref yBase,ref zBase,
                         out j,ref nameFin,ref xFin,ref yFin,ref zFin);
      if(j==0)  { iCond=-1; return; }
      a=0;
      // The transformed points overwrite strip d's slots in order, so later strips are fitted to
      // these new coordinates.
      for(b=r;b<=w;b++)
        {
         a++;
         blockName[b]=nameFin[a];
         xBlock[b]=xFin[a];
         yBlock[b]=yFin[a];
         zBlock[b]=zFin[a];
        }
      k=0;
      e=0;
      z=0;
      dTmp=0;
      // For each common point, the distance between its two strip positions is summed into dTmp
      // and kept in scaleFoto, with numPhoto holding its index in strip d.
      for(a=p;a<=q;a++)
        for(b=r;b<=w;b++)
          if(blockName[a]==blockName[b])
            {
             tX2=xBlock[b]-xBlock[a];
             tY2=yBlock[b]-yBlock[a];
             tZ2=zBlock[b]-zBlock[a];
             tX1=Math.Sqrt(tX2*tX2+tY2*tY2+tZ2*tZ2);
             dTmp+=tX1;
             z++;
             namePhoto[z]=blockName[a];
             scaleFoto[z]=tX1;
             numPhoto[z]=b;
            }
      // With no common points z is 0, dTmp becomes NaN, and the outlier test below fails.
      dTmp/=z;
      tX1=0;
      for(a=1;a<=z;a++)
        {
         // scaleFoto now holds each distance's absolute deviation from the mean, and tX1 their
         // mean.
         scaleFoto[a]=Math.Abs(scaleFoto[a]-dTmp);
         tX1+=scaleFoto[a];
        }
      tX1/=z;
      dTmp=0;
      // Picks the point with the largest deviation; t1 is its name and y its index in strip d.
      for(a=1;a<=z;a++)
          if(scaleFoto[a]>dTmp)
            {
             t1=namePhoto[a];
             dTmp=scaleFoto[a];
             y=numPhoto[a];
            }
      // A point is an outlier when its deviation is over three times the mean deviation and there
      // are more than three common points. For example, nine distances of 0 and one of 10 give a
      // mean of 1, deviations 1 (nine times) and 9, mean deviation 1.8; 9 > 5.4, so it is flagged.
      if(dTmp>3d*tX1 && z>3)
        {
         // The outlier in strip d is renamed to "d_name" so it no longer matches in the next pass;
         // each renaming is recorded in nameTmp1 and nameTmp2.
         for(b=r;b<=w;b++)
           {
            x=1;
            if(blockName[b]==t1) x=0;
            if(x==0 && y==b)
              {
               n++;
               t1=Convert.ToString(d);
               t2=t1+"_"+blockName[b];
               h++;
               nameTmp1[h]=t2;
               nameTmp2[h]=blockName[b];
               blockName[b]=t2;
               break;
              }
           }
        }
     }
   // Passing stops early once a pass renames no point.
   if(n==0) break;
  }
// Gives renamed points their names back, while their coordinates keep the transformed values.
for(d=2;d<=i;d++)
  {
   p=kp1Foto[d-1];
   q=kp2Foto[d-1];
   r=kp1Foto[d];
   w=kp2Foto[d];
   for(a=p;a<=q;a++)
     for(b=r;b<=w;b++)
       {
        if(h>0)
          for(c=1;c<=h;c++)
            if(nameTmp1[c]==blockName[b])  blockName[b]=nameTmp2[c];
        if(blockName[a]==blockName[b])
           {
            tX2=xBlock[b]-xBlock[a];
            tY2=yBlock[b]-yBlock[a];
            tZ2=zBlock[b]-zBlock[a];
           }
       }
  }
// freeBlock holds the strip count, then per strip the two header numbers, the index range and its
// points with joined coordinates.
if(File.Exists(freeBlock)) File.Delete(freeBlock);
FileStream f110 = new FileStream(freeBlock, FileMode.CreateNew);
BinaryWriter b110 = new BinaryWriter(f110);
b110.Write(i);
for(d=1;d<=i;d++)
  {
   b110.Write(k1Photo[d]);
   b110.Write(k2Photo[d]);
   b110.Write(kp1Foto[d]);
   b110.Write(kp2Foto[d]);
   p=kp1Foto[d];
   q=kp2Foto[d];
   for(a=p;a<=q;a++)
     {
      b110.Write(blockName[a]);
      b110.Write(xBlock[a]);
      b110.Write(yBlock[a]);
      b110.Write(zBlock[a]);
     }
  }
f110.Close(); b110.Close();
}

}
}
