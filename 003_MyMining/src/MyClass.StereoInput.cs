/*
 * Reads a user-chosen text file of stereo point measurements, checks each model block and packs
 * the accepted models into the binary scratch file fileAdd. It then copies those models into
 * curModel and writes the number of models in each strip to curStrip. The shared arrays pntName,
 * xLeft, yLeft, xRight and yRight hold one model at a time between each read and write.
 * kModelStrip holds how many models each strip has, so every later pass must walk strips, then
 * models, in the same order the records were written. When iKindMeasure > 1, ParallaxToCoord
 * passes each model through MiningGeometry.Fiducial and rewrites curModel, and the result is then
 * copied to aeroSource. The remaining methods read other binary files, each with its own record
 * layout, into caller-supplied 1-based arrays and return how many entries they filled.
 */
using System; 
using System.Windows.Forms; 
using System.IO; 

namespace MyMining 
{ 
	public partial class MyClass
	{       

	   /// <summary>
	   /// Each model in the text file is a header line whose second field is the model number, then
	   /// point lines of name plus four coordinates, then a line whose name parses to zero or a
	   /// negative integer, which closes the model. A header of zero or below right after a written
	   /// model closes the strip. iCond ends as 0 on success, -1 if any line was rejected, and -99
	   /// if the dialog is cancelled.
	   /// </summary>
	   public void StereoInput(out int  iCond, int  iKindMeasure,
            string curModel, string curStrip)
       { 
          // открывание файла 
          string[] string_List = new string[10];
          string textLine = ""; 
          iCond = 0; 
          // minArray starts at 999999 and is passed by ref to each array call. Whatever value it
          // holds afterwards is the upper bound later checked against numLeft before a point is
          // stored.
          minArray = 999999; 
          MiningGeometry.stringArray(pntName, ref minArray); 
          MiningGeometry.doubleArray(xLeft, ref minArray); 
          MiningGeometry.doubleArray(yLeft, ref minArray); 
          MiningGeometry.doubleArray(xRight, ref minArray); 
          MiningGeometry.doubleArray(yRight, ref minArray); 
          // FilePath() is called before fileAdd and the other path fields are read below.
          FilePath(); 

          long model; 
          int idel; 
          int iPhoto; 
          int i;
          string tmpS;
          string tmpName;
          double tmpXr;
          // Each rejected line appends its number, or a model message, followed by a comma. The
          // whole text is shown once at the end if lineErr > 0.
          string errorLine = "Lines Number with error: "; 
          OpenFileDialog openFileDialog1 = new OpenFileDialog(); 
          openFileDialog1.Title = "Stereoscopic Data"; 
          openFileDialog1.Filter = "All files (*.*)|*.*"; 
          string fileName = ""; 
          openFileDialog1.FileName = fileName; 
          openFileDialog1.FilterIndex = 2; 
          openFileDialog1.RestoreDirectory = true; 
          if (openFileDialog1.ShowDialog() == DialogResult.OK)
          {
             // FileMode.CreateNew throws when the file already exists, so any fileAdd left from a
             // previous run is deleted first.
             if (File.Exists(fileAdd))
             {
                FileInfo fi = new FileInfo(fileAdd);
                fi.Delete();
             }
             FileStream fit = new FileStream(fileAdd,
                                  FileMode.CreateNew);
             BinaryWriter binWriter = new BinaryWriter(fit); 
             // Получает выбранный файл открыв диалоговое окно.
             Stream str; 
             // The stream from OpenFile is only closed later. The text itself is read through a
             // separate StreamReader opened on the chosen file name.
             if ((str = openFileDialog1.OpenFile()) != null)
             { 
                Cursor.Current = Cursors.WaitCursor; 
                fileName = openFileDialog1.FileName; 
                StreamReader sReader = new StreamReader(fileName); 
                int lineErr = 0; 
                // newMod counts end-of-model lines seen since the last ordinary point. It is
                // exactly 1 right after a model has been written, which is what lets the next
                // header with model <= 0 close the strip.
                int newMod = 0; 
                int j = 0; 
                // iModel counts lines within the current model and restarts at 0 after each
                // written model, so 1 always means a header line.
                int iModel = 0; 
                int iFactor = 0; 
                int number = 0; 
                iPhoto = 0; 
                int  numLeft = 0; 
                int  numRight = 0; 
                int num = 0; 
                tmpS = " "; 
                double tmpXr1= 0;
                double tmpYr1= 0; 
                double tmpXr2= 0; 
                double tmpYr2= 0; 
                model = 0;
                int newGeo = 0;
                // numArray counts models written for the current strip. newGeo counts closed
                // strips and is the 1-based index into kModelStrip.
                int numArray = 0; 

                try
                {
                while ((textLine = sReader.ReadLine()) != null)
                {
                   iModel++; 
                   // Only lines giving idel == 5 go on. Fields string_List[1] to string_List[5]
                   // are read below without further length checks.
                   MiningGeometry.ShareString(textLine, 50, new Char[] { ' ', ',' }, out idel, out string_List); 
                   if (idel != 5) 
                   {
                        lineErr++; 
                        // The number recorded is iModel, so it counts lines from the start of the
                        // current model, not from the start of the file.
                        tmpS = Convert.ToString(iModel); 
                        errorLine += tmpS; 
                        errorLine += ","; 
                        // The eleventh rejected line stops the whole read. Up to ten errors are
                        // collected and reported together.
                        if (lineErr > 10)
                        {
                            iCond = -99;
                            break;
                        }
                        else
                        continue; 
                   } 

                   if (iModel == 1 ) 
                   {      
                      // The header's second field must parse as a 64-bit integer. A header that
                      // fails counts as an error, and the next line is then treated as a point
                      // line because iModel has moved past 1.
                      if (!Int64.TryParse(string_List[1], out model))
                      {
                        lineErr++;
                        tmpS = Convert.ToString(iModel); 
                        errorLine += tmpS; 
                        errorLine += ","; 
                        if (lineErr > 10)
                        {
                            iCond = -99; 
                            break;
                        }
                        else
                        continue; 
                      }
                      // A non-positive header directly after a written model closes the strip.
                      // kModelStrip[newGeo] receives that strip's model count, and all per-model
                      // counters restart.
                      if (newMod == 1 && model <= 0 )
                      {
                         newGeo++; 
                         kModelStrip[newGeo] = numArray;
                         iModel = 0;
                         numArray = 0; 
                         newMod = 0;
                         numRight = 0; 
                         numLeft = 0; 
                         continue;
                      }  
                      // Model numbers from 1 to 10000 are rejected. A value of zero or below that
                      // does not follow a written model is not rejected and falls through with
                      // number 0.
                      if (model > 0 && model <= 10000)
                      {
                        lineErr++;
                        tmpS = Convert.ToString(iModel); 
                        errorLine += tmpS; 
                        errorLine += ","; 
                        if (lineErr > 10)
                        {
                            iCond = -99; 
                            break;
                        }
                        else
                        continue; 
                      }
                      newMod = 0;
                      // The model number is split into the part above and below 10000. For
                      // example, 120345 gives number 12 and iPhoto 345.
                      number = (int) (model / 10000);
                      iPhoto = (int) (model  - 10000 * number); 
                      continue;
                   }
                         
                         tmpXr = 0;
                      // tmpXr classifies the point name rather than holding a coordinate. An
                      // all-digit name becomes its integer value, and any other name that will not
                      // parse becomes 9999. Names containing '-' skip the digit scan, so "-3"
                      // parses to -3 and marks the end of a model, while "A-1" fails to parse and
                      // becomes an ordinary point with 9999.
                      if (iModel > 1)
                      {
                         tmpS = string_List[1];
                         idel = 0; 
                         for ( i = 0; i < tmpS.Length; i++)
                         {
                            if (tmpS.IndexOf('-') > -1)
                               break; 
                            if (char.IsDigit(tmpS[i]) == false)
                            {
                               idel += 1;
                               break; 
                            }
                         }
                         // An empty name passes the digit scan because the loop never runs, but it
                         // fails TryParse and so is treated as an ordinary point.
                         if (idel == 0 && !int.TryParse(string_List[1], out num))
                           idel = 1;
                         if (idel == 0)
                           tmpXr = num; 
                         if (idel > 0)
                           tmpXr = 9999; 
                         // All four coordinates must parse, even on an end-of-model line, or the
                         // line is rejected.
                         if (!double.TryParse(string_List[2], out tmpXr1) || !double.TryParse(string_List[3], out tmpYr1) ||
                             !double.TryParse(string_List[4], out tmpXr2) || !double.TryParse(string_List[5], out tmpYr2))
                         {
                            lineErr++;
                            tmpS = Convert.ToString(iModel); 
                            errorLine += tmpS; 
                            errorLine += ","; 
                            if (lineErr > 10)
                            {
                                iCond = -99; 
                                break;
                            }
                            else
                            continue; 
                         }
                      }

                      // A positive classification is an ordinary point. It resets newMod, so a
                      // later end line can again start a model write.
                      if (tmpXr > 0)
                      {
                         newMod = 0; 
                         // Rows whose four coordinates are all zero are dropped without an error.
                         if (tmpXr1 != 0 || tmpYr1 != 0 ||
                                   tmpXr2 != 0 || tmpYr2 != 0 )
                         {
                            numLeft += 1;
                            // Exceeding minArray shows a message and leaves the read loop without
                            // setting iCond or lineErr. Processing then continues with the models
                            // already written.
                            if (numLeft > minArray)
                            {
                              MessageBox.Show("Index array StereoInput");
                              break; 
                            }             
                            // Points are stored 1-based, so numLeft is both the count and the last
                            // filled index.
                            pntName[numLeft] = tmpS; 
                            xLeft[numLeft] = tmpXr1;
                            yLeft[numLeft] = tmpYr1;
                            xRight[numLeft] = tmpXr2;
                            yRight[numLeft] = tmpYr2;
                         }
                         continue; 
                      }

                      // An end-of-model line first counts leading fiducial points among
                      // pntName[1..8]. The count stops at the first entry whose name is not all
                      // digits, does not parse, or does not match a fiducial number with a
                      // non-zero coordinate.
                      if (tmpXr <= 0)
                      {
                          newMod += 1;
                          for ( j = 1; j <= 8; j++)
                          {
                             tmpName = pntName[j];
                             idel = 0; 
                             for ( i = 0; i < tmpName.Length; i++)
                             {
                                if (tmpName.IndexOf('-') > -1)
                                  break; 
                                if (char.IsDigit(tmpName[i]) == false)
                                {
                                   idel += 1;
                                   break; 
                                }
                             }
                             if (idel > 0)
                             break; 
                           
                             if (!int.TryParse(pntName[j], out num))
                             break; 

                             idel = 0; 
                             for ( i = 1; i <= 8; i++)
                             {
                                 // A fiducial name is a number i from 1 to 8, or i*1000, or
                                 // i*10000. For example, "3", "3000" and "30000" all count, while
                                 // "9" or "35" end the count.
                                 if (num == i ||
                                     num == i * 1000 ||
                                     num == i * 10000)
                                    if (xLeft[j] != 0 || yLeft[j] != 0 ||
                                        xRight[j] != 0 || yRight[j] != 0)
                                   {
                                      numRight++; 
                                      idel += 1; 
                                      break; 
                                   }
                             }
                             if (idel == 0)
                                break; 
                          }

                          // A model must have 0, 4 or 8 fiducials. Any other count is rejected
                          // with the model message.
                          if (numRight == 0 || numRight == 4 || numRight == 8)
                          {
                             // At least six points must follow the fiducials. For example, with 4
                             // fiducials, numLeft 10 gives 6 and is accepted, while numLeft 9
                             // gives 5 and is rejected.
                             if (((numLeft - numRight)) < 6)
                             {
                               lineErr++; 
                               errorLine += "Model "; 
                               errorLine += Convert.ToString(model); 
                               errorLine +=  "-" + 
                               "Possible mistake: Point, which follows after fiducials, has not relevant name."; 
                               errorLine += ","; 
                               if (lineErr > 10)
                               {
                                   iCond = -99; 
                                   break;
                               }
                               else
                               continue; 
                             }
                          }
                          else
                          {
                              lineErr++; 
                              errorLine += "Model "; 
                              errorLine += Convert.ToString(model); 
                              errorLine +=  "-" + 
                              "Possible mistake: Point, which follows after fiducials, has not relevant name."; 
                              errorLine += ","; 
                              if (lineErr > 10)
                              {
                                iCond = -99; 
                                break;
                              }
                              else
                              continue; 
                          }

                          // Only the first end line after points writes the model. A rejected
                          // model skips this step and its points stay in the arrays.
                          if (newMod == 1)
                          {
                             numArray += 1; 
                             // The record layout is Int64 model, Int32 number, Int32 iPhoto, Int32
                             // fiducial count, Int32 point count, then for each point a string and
                             // four doubles. Every later copy loop reads records in exactly this
                             // layout.
                             binWriter.Write(model); 
                             binWriter.Write(number); 
                             binWriter.Write(iPhoto); 
                             binWriter.Write(numRight); 
                             binWriter.Write(numLeft); 

                             for ( i = 1; i <= numLeft; i++)
                             {
                                  binWriter.Write(pntName[i]);
                                  binWriter.Write(xLeft[i]);
                                  binWriter.Write(yLeft[i]);
                                  binWriter.Write(xRight[i]);
                                  binWriter.Write(yRight[i]);
                             }                       
                             // Resetting iModel makes the next line a header. newMod stays 1 so
                             // that a following non-positive header can close the strip.
                             iModel = 0; 
                             numRight = 0; 
                             numLeft = 0; 
                          }

                      } 
                } 

                }
                finally
                {
                // The readers and fileAdd are closed even if parsing throws. Exceptions from the
                // loop are not caught here, however.
                sReader.Close(); 
                str.Close(); 
                binWriter.Close(); 
                fit.Close(); 
                }

                // Any rejected line ends the method with iCond -1, including the case where -99
                // was set by the error limit. fileAdd is then left behind but curModel and
                // curStrip are not touched.
                if (lineErr > 0)
                {
                    MessageBox.Show(errorLine, "StereoScopic Input", 
                          MessageBoxButtons.OK, 
                          MessageBoxIcon.Exclamation); 
                    iCond = -1; 
                    return;
                }

                // A file that ends without a closing non-positive header still gets its last strip
                // recorded here. For example, two models then end of file gives newGeo 1 and
                // kModelStrip[1] = 2.
                if (numArray > 0)
                {
                   newGeo++; 
                   kModelStrip[newGeo] = numArray; 
                }

                // Loading into fileAero deletes this set of files, if present, before the new data
                // is written.
                if (curModel == fileAero )
                {
                   if (File.Exists(frelOrient) == true)
                   {
                     FileInfo fi = new FileInfo(frelOrient);  
                     fi.Delete();
                   }

                   if (File.Exists(fotoAero) == true)
                   {
                     FileInfo fi = new FileInfo(fotoAero);  
                     fi.Delete();
                   }

                   if (File.Exists(aeroBlock) == true)
                   {
                     FileInfo fi = new FileInfo(aeroBlock);  
                     fi.Delete();
                   }

                   if (File.Exists(freeBlock) == true)
                   {
                     FileInfo fi = new FileInfo(freeBlock);  
                     fi.Delete();
                   }

                   if (File.Exists(monoPhoto) == true)
                   {
                     FileInfo fi = new FileInfo(monoPhoto);  
                     fi.Delete();
                   }

                   if (File.Exists(difMeasure) == true)
                   {
                     FileInfo fi = new FileInfo(difMeasure);  
                     fi.Delete();
                   }

                   if (File.Exists(difModel) == true)
                   {
                     FileInfo fi = new FileInfo(difModel);  
                     fi.Delete();
                   }

                   if (File.Exists(difStrip) == true)
                   {
                     FileInfo fi = new FileInfo(difStrip);  
                     fi.Delete();
                   }

                   if (File.Exists(difTarget) == true)
                   {
                     FileInfo fi = new FileInfo(difTarget);  
                     fi.Delete();
                   }

                   if (File.Exists(difControl) == true)
                   {
                     FileInfo fi = new FileInfo(difControl);  
                     fi.Delete();
                   }

                   if (File.Exists(curControl) == true)
                   {
                     FileInfo fi = new FileInfo(curControl);  
                     fi.Delete();
                   }

                   if (File.Exists(aerialPhoto) == true)
                   {
                     FileInfo fi = new FileInfo(aerialPhoto);  
                     fi.Delete();
                   }

                   if (File.Exists(aeroStrip) == true )
                     File.Delete(aeroStrip);

                   if (File.Exists(fotoStrip) == true )
                     File.Delete(fotoStrip);

                   if (File.Exists(fileGeo) == true)
                   {
                     FileInfo fi = new FileInfo(fileGeo);  
                     fi.Delete();
                   }

                   if (File.Exists(fallGeo) == true)
                   {
                     FileInfo fi = new FileInfo(fallGeo);  
                     fi.Delete();
                   }

                   if (File.Exists(difStrip1) == true)
                   {
                     FileInfo fi = new FileInfo(difStrip1);  
                     fi.Delete();
                   }

                   if (File.Exists(difStrip2) == true)
                   {
                     FileInfo fi = new FileInfo(difStrip2);  
                     fi.Delete();
                   }

                   if (File.Exists(fileDoubt) == true)
                   {
                     FileInfo fi = new FileInfo(fileDoubt);  
                     fi.Delete();
                   }
                   
                   if (File.Exists(modRelative) == true)
                   {
                     FileInfo fi = new FileInfo(modRelative);  
                     fi.Delete();
                   }

                   if (File.Exists(fotoModel) == true)
                   {
                     FileInfo fi = new FileInfo(fotoModel);  
                     fi.Delete();
                   }

                   if (File.Exists(modelPhoto) == true)
                   {
                     FileInfo fi = new FileInfo(modelPhoto);  
                     fi.Delete();
                   }

                   if (File.Exists(fileModel) == true)
                   {
                     FileInfo fi = new FileInfo(fileModel);  
                     fi.Delete();
                   }

                   if (File.Exists(fGeoModel) == true)
                   {
                     FileInfo fi = new FileInfo(fGeoModel);  
                     fi.Delete();
                   }

                   if (File.Exists(aeroSource) == true)
                   {
                     FileInfo fi = new FileInfo(aeroSource);  
                     fi.Delete();
                   }
                }
              
                // Loading into stereoModel deletes only this smaller set of files.
                if (curModel == stereoModel )
                {
                   if (File.Exists(modRelative) == true)
                   {
                     FileInfo fi = new FileInfo(modRelative);  
                     fi.Delete();
                   }

                   if (File.Exists(fotoModel) == true)
                   {
                     FileInfo fi = new FileInfo(fotoModel);  
                     fi.Delete();
                   }

                   if (File.Exists(modelPhoto) == true)
                   {
                     FileInfo fi = new FileInfo(modelPhoto);  
                     fi.Delete();
                   }

                   if (File.Exists(fileModel) == true)
                   {
                     FileInfo fi = new FileInfo(fileModel);  
                     fi.Delete();
                   }

                   if (File.Exists(fGeoModel) == true)
                   {
                     FileInfo fi = new FileInfo(fGeoModel);  
                     fi.Delete();
                   }

                   if (File.Exists(aeroSource) == true)
                   {
                     FileInfo fi = new FileInfo(aeroSource);  
                     fi.Delete();
                   }
                }

                // fileAdd was created above. curModel is deleted before being recreated because
                // CreateNew throws on an existing file.
                if (File.Exists(fileAdd)) 
                {
                FileStream fileStream9 = new FileStream(fileAdd, 
                                            FileMode.Open, 
                                            FileAccess.Read);
                BinaryReader binReader9 = new BinaryReader(fileStream9);

                   if (File.Exists(curModel) == true)
                   {
                     FileInfo fi = new FileInfo(curModel);  
                     fi.Delete();
                   }

                // Create a file for reading and writing.
                    FileStream fileStream7 = new FileStream(curModel,
                                                FileMode.CreateNew);

                    BinaryWriter binWriter7 = new BinaryWriter(fileStream7);

                    try
                    {
                        // The copy reads exactly kModelStrip[iModel] records for each strip in
                        // turn. Reading any other count would misalign every following record.
                        for (iModel = 1; iModel <= newGeo; iModel++)
                        {
                            iPhoto = kModelStrip[iModel];
                            for (int item = 1; item <= iPhoto; item++)
                            {
                                model = binReader9.ReadInt64();
                                // The locals shift role here: iFactor gets the written number,
                                // number gets iPhoto, idel gets the fiducial count and numArray
                                // gets the point count. They are written back in the same order,
                                // so the record bytes are unchanged.
                                iFactor = binReader9.ReadInt32();
                                number = binReader9.ReadInt32();
                                idel = binReader9.ReadInt32();
                                numArray = binReader9.ReadInt32();

                                for (i = 1; i <= numArray; i++)
                                {
                                    pntName[i] = binReader9.ReadString();
                                    xLeft[i] = binReader9.ReadDouble();
                                    yLeft[i] = binReader9.ReadDouble();
                                    xRight[i] = binReader9.ReadDouble();
                                    yRight[i] = binReader9.ReadDouble();
                                }

                                binWriter7.Write(model);
                                binWriter7.Write(iFactor);
                                binWriter7.Write(number);
                                binWriter7.Write(idel);
                                binWriter7.Write(numArray);

                                for (i = 1; i <= numArray; i++)
                                {
                                    binWriter7.Write(pntName[i]);
                                    binWriter7.Write(xLeft[i]);
                                    binWriter7.Write(yLeft[i]);
                                    binWriter7.Write(xRight[i]);
                                    binWriter7.Write(yRight[i]);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any read or write failure, including reaching the end of fileAdd early,
                        // stops the copy. A console line is printed, and curModel keeps only the
                        // records already written.
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        fileStream9.Close();
                        binReader9.Close();
                    }
                    fileStream7.Close();
                    binWriter7.Close(); 

                }

                   // curStrip is rewritten from scratch on each successful load.
                   if (File.Exists(curStrip) == true)
                   {
                     FileInfo fi = new FileInfo(curStrip);  
                     fi.Delete();
                   }

                FileStream fileStream4 = new FileStream(curStrip,
                                             FileMode.CreateNew);
                BinaryWriter binWriter4 = new BinaryWriter(fileStream4);

                // The curStrip layout is Int32 strip count, then for each strip its model count
                // and its numCamera value. ParallaxToCoord reads these back in the same order.
                binWriter4.Write(newGeo); 
                for (i = 1; i <= newGeo; i++)
                {
                    // Every strip's numCamera entry is reset to 0 before it is written.
                    numCamera[i] = 0;
                    binWriter4.Write(kModelStrip[i]);
                    binWriter4.Write(numCamera[i]);
                }

                fileStream4.Close();
                binWriter4.Close();

                // For iKindMeasure 2 and above, ParallaxToCoord rewrites curModel from the strip
                // counts just saved. This is why curStrip must be closed first.
                if (iKindMeasure > 1)
                {
                   ParallaxToCoord(iKindMeasure, curModel, curStrip); 
                }


                // aeroSource receives a record-for-record copy of curModel, after any rewrite by
                // ParallaxToCoord.
                if (File.Exists(curModel)) 
                {
                FileStream fileStreamA = new FileStream(curModel, 
                                            FileMode.Open, 
                                            FileAccess.Read);
                BinaryReader binReaderA = new BinaryReader(fileStreamA);

                   if (File.Exists(aeroSource) == true)
                   {
                     FileInfo fi = new FileInfo(aeroSource);  
                     fi.Delete();
                   }

                // Create a file for reading and writing.
                    FileStream fileStreamC = new FileStream(aeroSource,
                                                FileMode.CreateNew);

                    BinaryWriter binWriterC = new BinaryWriter(fileStreamC);

                    try
                    {
                        for (iModel = 1; iModel <= newGeo; iModel++)
                        {
                            iPhoto = kModelStrip[iModel];
                            for (int item = 1; item <= iPhoto; item++)
                            {
                                   model = binReaderA.ReadInt64();
                                   iFactor = binReaderA.ReadInt32();
                                   number = binReaderA.ReadInt32();
                                   idel = binReaderA.ReadInt32();
                                   numArray = binReaderA.ReadInt32();

                                for (i = 1; i <= numArray; i++)
                                {
                                    pntName[i] = binReaderA.ReadString();
                                    xLeft[i] = binReaderA.ReadDouble();
                                    yLeft[i] = binReaderA.ReadDouble();
                                    xRight[i] = binReaderA.ReadDouble();
                                    yRight[i] = binReaderA.ReadDouble();
                                }

                                binWriterC.Write(model);
                                binWriterC.Write(iFactor);
                                binWriterC.Write(number);
                                binWriterC.Write(idel);
                                binWriterC.Write(numArray);

                                for (i = 1; i <= numArray; i++)
                                {
                                    binWriterC.Write(pntName[i]);
                                    binWriterC.Write(xLeft[i]);
                                    binWriterC.Write(yLeft[i]);
                                    binWriterC.Write(xRight[i]);
                                    binWriterC.Write(yRight[i]);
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
                        fileStreamA.Close();
                        binReaderA.Close();
                    }
                    fileStreamC.Close();
                    binWriterC.Close(); 

                }

             }

          }else
            iCond = -99; 
       } 

	   /// <summary>
	   /// Reads the strip counts from curStrip, then passes every model record of curModel through
	   /// MiningGeometry.Fiducial into fileAdd. It then copies fileAdd back over curModel, so
	   /// curModel ends with the adjusted coordinates and fileAdd keeps the same data. i stays 0
	   /// when curStrip is absent or its first read fails, and every later loop then runs zero
	   /// times.
	   /// </summary>
	   public void ParallaxToCoord(int iParam, string curModel, string curStrip)
       {
          FilePath();
            
          int i = 0, k, j, iModel, numArray;
          int iFactor = 0; 
          int iDel = 0; 
          int number = 0; 
          long model =0; 

          if (File.Exists(curStrip))
          {
              FileStream fileStreamN = new FileStream(curStrip,
                                      FileMode.Open,
                                      FileAccess.Read);
              BinaryReader binReaderN = new BinaryReader(fileStreamN);
             try
             {
                // i is the strip count and bounds both later passes. kModelStrip gives the number
                // of records to read per strip.
                i = binReaderN.ReadInt32();
                for (iModel = 1; iModel <= i; iModel++)
                {
                    kModelStrip[iModel] = binReaderN.ReadInt32();
                    numCamera[iModel] = binReaderN.ReadInt64();
                }
             }
             catch (Exception e)
             {
                Console.WriteLine("The Read operation failed as expected.");
             }
             finally
             {
                binReaderN.Close();
                fileStreamN.Close();
             }
          }


          if (File.Exists(curModel)) 
          {
          FileStream fileStreamA = new FileStream(curModel, 
                                      FileMode.Open, 
                                      FileAccess.Read);
               BinaryReader binReaderA = new BinaryReader(fileStreamA);

               // fileAdd is deleted before creation because CreateNew throws on an existing file.
               if (File.Exists(fileAdd))
               {
                  FileInfo fi = new FileInfo(fileAdd);
                  fi.Delete();
               }

          // Create a file for reading and writing.
               FileStream fileStreamC = new FileStream(fileAdd,
                                           FileMode.CreateNew);
               BinaryWriter binWriterC = new BinaryWriter(fileStreamC);
               try
               {
                    for (iModel = 1; iModel <= i; iModel++)
                    {
                        k = kModelStrip[iModel];
                        for (int item = 1; item <= k; item++)
                        {
                            model = binReaderA.ReadInt64();
                            iFactor = binReaderA.ReadInt32();
                            number = binReaderA.ReadInt32();
                            iDel = binReaderA.ReadInt32();
                            numArray = binReaderA.ReadInt32();

                            for (j = 1; j <= numArray; j++)
                            {
                                pntName[j] = binReaderA.ReadString();
                                xLeft[j] = binReaderA.ReadDouble();
                                yLeft[j] = binReaderA.ReadDouble();
                                xRight[j] = binReaderA.ReadDouble();
                                yRight[j] = binReaderA.ReadDouble();
                            }
                            // iDel is the fourth Int32 of the header, which StereoInput writes as
                            // the fiducial count. The arrays are passed by ref, and the values
                            // written afterwards are the ones the call leaves in them.
                            MiningGeometry.Fiducial(iParam, numArray, iDel, ref xLeft, ref yLeft,
                                        ref xRight, ref yRight);
                            binWriterC.Write(model);
                            binWriterC.Write(iFactor);
                            binWriterC.Write(number);
                            binWriterC.Write(iDel);
                            binWriterC.Write(numArray);

                            for (j = 1; j <= numArray; j++)
                            {
                                binWriterC.Write(pntName[j]);
                                binWriterC.Write(xLeft[j]);
                                binWriterC.Write(yLeft[j]);
                                binWriterC.Write(xRight[j]);
                                binWriterC.Write(yRight[j]);
                            }
                        }
                    }
               }
               catch (Exception e)
               {
                    // A failed read ends this pass with a console line. fileAdd then holds only
                    // the records completed before the failure.
                    Console.WriteLine("The Read operation failed as expected.");
               }
               finally
               {
                  fileStreamA.Close();
                  binReaderA.Close();
               }
                fileStreamC.Close();
                binWriterC.Close(); 

          }

          // This second pass copies fileAdd unchanged back into a freshly created curModel.
          if (File.Exists(fileAdd)) 
          {
          FileStream fileStreamA = new FileStream(fileAdd, 
                                      FileMode.Open, 
                                      FileAccess.Read);
               BinaryReader binReaderA = new BinaryReader(fileStreamA);

               if (File.Exists(curModel) == true)
               {
                 FileInfo fi = new FileInfo(curModel);  
                 fi.Delete();
               }

          // Create a file for reading and writing.
               FileStream fileStreamC = new FileStream(curModel,
                                           FileMode.CreateNew);

               BinaryWriter binWriterC = new BinaryWriter(fileStreamC);
               try
               {
                    for (iModel = 1; iModel <= i; iModel++)
                    {
                        k = kModelStrip[iModel];
                        for (int item = 1; item <= k; item++)
                        {
                            model = binReaderA.ReadInt64();
                            iFactor = binReaderA.ReadInt32();
                            number = binReaderA.ReadInt32();
                            iDel = binReaderA.ReadInt32();
                            numArray = binReaderA.ReadInt32();

                            for (j = 1; j <= numArray; j++)
                            {
                                pntName[j] = binReaderA.ReadString();
                                xLeft[j] = binReaderA.ReadDouble();
                                yLeft[j] = binReaderA.ReadDouble();
                                xRight[j] = binReaderA.ReadDouble();
                                yRight[j] = binReaderA.ReadDouble();
                            }

                            binWriterC.Write(model);
                            binWriterC.Write(iFactor);
                            binWriterC.Write(number);
                            binWriterC.Write(iDel);
                            binWriterC.Write(numArray);

                            for (j = 1; j <= numArray; j++)
                            {
                                binWriterC.Write(pntName[j]);
                                binWriterC.Write(xLeft[j]);
                                binWriterC.Write(yLeft[j]);
                                binWriterC.Write(xRight[j]);
                                binWriterC.Write(yRight[j]);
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
                  fileStreamA.Close();
                  binReaderA.Close();
               }
                fileStreamC.Close();
                binWriterC.Close(); 
          }

       }

        /// <summary>
        /// Collects every point from difMeasure into tmpName, xDif and yDif from index 1, and
        /// returns the total in kInter. kInter is 0 when the file is missing.
        /// </summary>
        public void InteriorOrient(out int kInter, string[] tmpName,
            double[] xDif, double[] yDif)
        {
            int i, iRead = 0, k;
            string tmpS = ""; 
            kInter = 0; 

            iRead = 0; 
            k = 0; 
            if (File.Exists(difMeasure) == true)
            {
                double tmpX;
                double tmpY;
                FileStream fileStream3 = new FileStream(difMeasure,
                                            FileMode.Open,
                                            FileAccess.Read);
                BinaryReader binReader3 = new BinaryReader(fileStream3);
                try
                {
                    // Each block starts with an Int32 point count. Zero ends the read. A negative
                    // count carries no further data and the next Int32 is read at once. Reaching
                    // the end of the file raises an exception that the catch absorbs, so kInter
                    // still gets the points read so far.
                    while ((iRead = binReader3.ReadInt32()) != 0)
                    {
                        if (iRead > 0)
                        {
                            // Two Int64 values follow a positive count and are read only to skip
                            // them.
                            binReader3.ReadInt64();
                            binReader3.ReadInt64();
                            for (i = 1; i <= iRead; i++)
                            {
                                tmpS = binReader3.ReadString();
                                tmpX = binReader3.ReadDouble();
                                tmpY = binReader3.ReadDouble();

                                // k is incremented only after all three reads of a point succeed,
                                // so a point cut off by the end of the file is not counted.
                                k++;
                                tmpName[k] = tmpS;
                                xDif[k] = tmpX;
                                yDif[k] = tmpY;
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
                    fileStream3.Close();
                    binReader3.Close();
                }
            }
            kInter = k;
        }

	   /// <summary>
	   /// Reads photo centres from aeroBlock and model-pair data from frelOrient into caller arrays
	   /// filled from index 1, returning the counts in kPhoto and kRelate. When aeroBlock is
	   /// missing or has no block points, kRelate stays 0 and frelOrient is not read.
	   /// </summary>
	   public void  RelativeOrient( out int kPhoto, 
                    int [] numPhoto, double[] xsPhoto, double[] ysPhoto,
                    out int kRelate, 
                    int[] modLeft, int[] modRight,
                    double[] xBase, double[] yBase)
       {
          int i, k, kPoint; 
          int kBlock = 0; 
          string tmpS = ""; 
          kPhoto = 0; 
          kRelate = 0; 
          kBlock = 0; 
          k = 0; 
          double tpx; 
          double mpy; 

          if (File.Exists(aeroBlock))
          {
                     FileStream fileStreamA = new FileStream(aeroBlock,
                                           FileMode.Open,
                                           FileAccess.Read);
                     BinaryReader binReaderA = new BinaryReader(fileStreamA);

                     try
                     {
                        // Six leading doubles are read only to skip them. The block point count
                        // follows them.
                        binReaderA.ReadDouble();
                        binReaderA.ReadDouble();
                        binReaderA.ReadDouble();
                        binReaderA.ReadDouble();
                        binReaderA.ReadDouble();
                        binReaderA.ReadDouble();

                          kBlock = binReaderA.ReadInt32();
                          for (i = 1; i <= kBlock; i++)
                          {
                                blockName[i] = binReaderA.ReadString();
                                xBlock[i] = binReaderA.ReadDouble();
                                yBlock[i] = binReaderA.ReadDouble();
                                zBlock[i] = binReaderA.ReadDouble();
                                tmpS = blockName[i];
                                // Only block points whose name contains '-' are taken as photo
                                // centres. Their number and x, y are copied into numPhoto, xsPhoto
                                // and ysPhoto.
                                if (tmpS.IndexOf('-') > -1)
                                {
                                      tmpS = tmpS.Trim(new Char[] { '-' });
                                      // Trim removes '-' only at the ends, so "-15" and "-15-"
                                      // both give 15. A name such as "1-2" makes Convert.ToInt32
                                      // throw, which is caught and stops the read. k is not
                                      // incremented in that case, so kPhoto counts only converted
                                      // names.
                                      numPhoto[k + 1] = Convert.ToInt32(tmpS);  
                                      k += 1;
                                      xsPhoto[k] = xBlock[i]; 
                                      ysPhoto[k] = yBlock[i]; 
                                }
                           }
                     }
                     catch (Exception e)
                     {
                              Console.WriteLine("The Read operation failed as expected.");
                     }
                     finally
                     {
                          fileStreamA.Close();
                          binReaderA.Close();
                     }
          }

          kPhoto = k; 

          // kBlock keeps the count read from the file even if reading the points then failed. Only
          // a missing file or a zero or negative count ends the method here.
          if (kBlock <= 0)
          return; 


          int modelLeft; 
          int modelRight; 

          k = 0; 
          if (File.Exists(frelOrient))
          {
                FileStream fileStreamC = new FileStream(frelOrient,
                                                     FileMode.Open,
                                                     FileAccess.Read);
                BinaryReader binReaderC = new BinaryReader(fileStreamC);

                try
                {
                  // Each record begins with an Int64 that is consumed and discarded. Zero ends the
                  // loop, and the end of the file ends it through the caught exception, after
                  // which kRelate is still set.
                  while (binReaderC.ReadInt64() != 0 )
                  {
                    modelLeft = binReaderC.ReadInt32();
                    modelRight = binReaderC.ReadInt32();
                    binReaderC.ReadDouble();
                    binReaderC.ReadDouble();
                    binReaderC.ReadDouble();
                    binReaderC.ReadDouble();
                    binReaderC.ReadDouble();
                    // Of the ten doubles in the header, only the sixth and seventh are kept, as
                    // xBase and yBase for the model pair.
                    tpx = binReaderC.ReadDouble();
                    mpy = binReaderC.ReadDouble();
                    binReaderC.ReadDouble();
                    binReaderC.ReadDouble();
                    binReaderC.ReadDouble();

                    kPoint = binReaderC.ReadInt32();
                    // The points of each record are read into the shared arrays only to advance
                    // past them. Each record overwrites the previous one's points.
                    for (i = 1; i <= kPoint; i++)
                    {
                           pntName[i] = binReaderC.ReadString();
                           xLeft[i] = binReaderC.ReadDouble();
                           yLeft[i] = binReaderC.ReadDouble();
                           xRight[i] = binReaderC.ReadDouble();
                           yRight[i] = binReaderC.ReadDouble();
                    }

                    // A pair is stored only after its whole record has been read, so a record cut
                    // off by the end of the file is not counted.
                    k += 1; 
                    modLeft[k] = modelLeft;
                    modRight[k] = modelRight;
                    xBase[k] = tpx;
                    yBase[k] = mpy;
                  }
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fileStreamC.Close();
                    binReaderC.Close();
                }
                kRelate = k; 
          }
       }

        /// <summary>
        /// Gathers name and x, y, z triples from difModel when iParam is 1 or from difStrip when
        /// iParam is 2, filling the arrays from index 1. kDiffer returns the count. Any other
        /// iParam, or a missing file, leaves kDiffer at 0.
        /// </summary>
        public void ModelStripJoin(int iParam, 
                            out int kDiffer, string[] tmpName,
                            double[] xBase, double[] yBase, double[] zBase)
        {
            int i, k, iPhoto;
            string tmpS = "";
            kDiffer = 0;
            k = 0;
            double tmpX;
            double tmpY;
            double tmpZ;

            if (iParam == 1)
            {
                if (File.Exists(difModel) == true)
                {
                    FileStream fileStream4 = new FileStream(difModel,
                                                FileMode.Open,
                                                FileAccess.Read);
                    BinaryReader binReader4 = new BinaryReader(fileStream4);
                    try
                    {
                        // Each difModel record opens with two Int64 values that are both
                        // discarded, the first also ending the loop when it is zero. Then come an
                        // Int32 point count and that many string-plus-three-double entries.
                        while (binReader4.ReadInt64() != 0)
                        {
                            binReader4.ReadInt64();

                            iPhoto = binReader4.ReadInt32();
                            if (iPhoto > 0)
                            {
                                for (i = 1; i <= iPhoto; i++)
                                {
                                    tmpS = binReader4.ReadString();
                                    tmpX = binReader4.ReadDouble();
                                    tmpY = binReader4.ReadDouble();
                                    tmpZ = binReader4.ReadDouble();

                                    k += 1;
                                    tmpName[k] = tmpS;
                                    xBase[k] = tmpX;
                                    yBase[k] = tmpY;
                                    zBase[k] = tmpZ;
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
                        fileStream4.Close();
                        binReader4.Close();
                    }
                }

                kDiffer = k;
            }

            if (iParam == 2)
            {
                if (File.Exists(difStrip) == true)
                {
                    FileStream fileStream6 = new FileStream(difStrip,
                                             FileMode.Open,
                                             FileAccess.Read);
                    BinaryReader binReader6 = new BinaryReader(fileStream6);
                    try
                    {
                        // BinaryReader.ReadString does not return null, so this loop ends only
                        // when reading past the end of difStrip throws. The catch absorbs that,
                        // and kDiffer keeps the points already gathered.
                        while (binReader6.ReadString() != null)
                        {
                            // The second string in each difStrip record is read only to skip it.
                            binReader6.ReadString();

                            iPhoto = binReader6.ReadInt32();
                            if (iPhoto > 0)
                            {
                                for (i = 1; i <= iPhoto; i++)
                                {
                                    tmpS = binReader6.ReadString();
                                    tmpX = binReader6.ReadDouble();
                                    tmpY = binReader6.ReadDouble();
                                    tmpZ = binReader6.ReadDouble();

                                    k += 1;
                                    tmpName[k] = tmpS;
                                    xBase[k] = tmpX;
                                    yBase[k] = tmpY;
                                    zBase[k] = tmpZ;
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
                        fileStream6.Close();
                        binReader6.Close();
                    }
                }
                kDiffer = k;
            }

        }
    } 
} 
