/*
 * Loads ground control points from a user-chosen text file into 1-based arrays shared by this
 * partial class. Only when every line parses does it delete a fixed set of result files and write
 * the points, optionally followed by the stored set, to a binary file. Every binary control point
 * file here uses one layout: an Int32 count, then per point a length-prefixed string name and
 * three doubles. GeoSelect gathers point names measured on the models, looks them up in the store
 * file and the project file, and writes whichever matched set has enough plan and height points to
 * fileGeo and fallGeo. Both methods report through iCond: 0 normally, -99 for Cancel or repeated
 * bad lines, -1 for too few points.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    /// <summary>
    /// Описание MyClass.ControlInput
    /// </summary>
    public partial class MyClass
    {
        /// <summary>
        /// Fills tarName and TargetX/Y/Z from index 1 upward, so index 0 is never written.
        /// currentFile is the binary file the points are saved to. When it equals fstoreGeo, the
        /// points already stored there are appended after the new ones. iCond stays 0 on every exit
        /// except Cancel and a second bad line, including exits that save nothing.
        /// </summary>
        public void ControlInput(out int iCond, string currentFile)
        {
            // Called before path fields such as frelOrient, fstoreGeo and fileGeo are read below.
            FilePath();
            var filestream = Stream.Null;
            iCond = 0;
            // minArray starts at 999999 and is passed by ref to each of the four calls below.
            // Whatever value it holds afterwards is the highest index numPoint may reach before a
            // write is refused.
            minArray = 999999;

            BorderPointMerger.stringArray(tarName, ref minArray);
            BorderPointMerger.doubleArray(TargetX, ref minArray);
            BorderPointMerger.doubleArray(TargetY, ref minArray);
            BorderPointMerger.doubleArray(TargetZ, ref minArray);

            var message = "Lines Number with error: ";
            var nfile = new OpenFileDialog();
            nfile.Title = "Control Points File";
            nfile.Filter = "All files (*.*)|*.*";
            var currentFileName = "";
            nfile.FileName = currentFileName;
            nfile.FilterIndex = 2; //"All files (*.*)
            nfile.RestoreDirectory = true; //Restores the current directory before closing.
            if (nfile.ShowDialog() == DialogResult.OK)
            {
                var numberLine = 0;
                if ((filestream = nfile.OpenFile()) != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    currentFileName = nfile.FileName; //get name control point file
                    // The file is read through a second reader opened by name; filestream from
                    // OpenFile is only tested for null here and closed after reading.
                    var fsDef = new StreamReader(currentFileName);
                    var erLine = 0;
                    var line = " ";
                    double zCoord, xCoord;
                    var yCoord = zCoord = xCoord = 0.0;
                    var numPoint = 0;
                    // Fields may be separated by spaces or commas; a tab is not a delimiter, so
                    // tab-separated lines give a field count outside the accepted range.
                    char[] delimiterChars2 = {' ', ','};

                    var imarker = 50;
                    while ((line = fsDef.ReadLine()) != null)
                    {
                        numberLine++; //num of line
                        var marker = 0;
                        string[] workLine2;
                        // ShareString returns the field count in marker and the fields in
                        // workLine2. The code below reads workLine2[1] up to workLine2[marker], so
                        // fields start at index 1 and field 1 is the point name.
                        BorderPointMerger.ShareString(line, imarker, delimiterChars2, out marker, out workLine2); //Разбиваем на части.
                        if (marker < 2 || marker > 4)
                        {
                            erLine++; //erorr line
                            string nline = Convert.ToString(numberLine);
                            message = string.Concat(message, nline);
                            message += "-Inadmissible symbol(maybe 'Tab'),";
                            if (erLine <= 1) continue;
                            iCond = -99;
                            break;
                        }

                        // yCoord still holds the first number of the previous accepted line, and
                        // it is 0.0 at the start and after a two-field line. So a two-field line
                        // is rejected when it comes first or follows another two-field line, and
                        // accepted after a line whose first number is nonzero.
                        if (marker == 2 && yCoord == 0.0)
                        {
                            erLine++; //erorr line
                            var eline = Convert.ToString(numberLine);
                            message = string.Concat(message, eline);
                            message += ",";
                            if (erLine <= 1) continue;
                            iCond = -99;
                            break;
                        }

                        string str1 = workLine2[1];
                        // The locals are shifted against the targets: yCoord goes to TargetX,
                        // zCoord to TargetY and xCoord to TargetZ. So "P1 125.4" becomes the
                        // height-only point (0, 0, 125.4), a three-field line gives a plan-only
                        // point with TargetZ 0, and a four-field line gives a full point.
                        // GeoSelect later classifies points by exactly these zero values.
                        try
                        {
                            switch (marker)
                            {
                                case 2:
                                    yCoord = zCoord = 0.0;
                                    xCoord = Convert.ToDouble(workLine2[2]);
                                    break;
                                case 3:
                                    yCoord = Convert.ToDouble(workLine2[2]);
                                    zCoord = Convert.ToDouble(workLine2[3]);
                                    xCoord = 0.0;
                                    break;
                                case 4:
                                    yCoord = Convert.ToDouble(workLine2[2]);
                                    zCoord = Convert.ToDouble(workLine2[3]);
                                    xCoord = Convert.ToDouble(workLine2[4]);
                                    break;
                            }
                        }
                        catch (FormatException)
                        {
                            erLine++; //erorr line
                            message = string.Concat(message, Convert.ToString(numberLine));
                            message += ",";
                            if (erLine <= 1) continue;
                            iCond = -99;
                            break;
                        }
                        numPoint++; //num of point
                        // numPoint is incremented before the check, so the last usable index is
                        // minArray itself. Going past it abandons the load before any file is
                        // deleted or written.
                        if (numPoint > minArray)
                        {
                            filestream.Close();
                            fsDef.Close();
                            MessageBox.Show(@"Index array ControlInput");
                            return;
                        }
                        tarName[numPoint] = str1;
                        TargetX[numPoint] = yCoord;
                        TargetY[numPoint] = zCoord;
                        TargetZ[numPoint] = xCoord;
                    }

                    filestream.Close();
                    fsDef.Close();
                    // The empty check comes before the error check, so a file whose only line is
                    // bad shows "File is Empty" and not the line list.
                    if (numPoint == 0) //file is empty
                    {
                        MessageBox.Show(@"File is Empty", @"Fill up Control Points Store", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Any recorded error, even a single skipped line, ends here with nothing
                    // deleted or saved. iCond is still 0 when only one line was bad.
                    if (erLine > 0)
                    {
                        MessageBox.Show(message, @"Fill up Control Points Store", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Results built on the old control points are removed only after the whole
                    // file has been read without errors, so a rejected file leaves earlier results
                    // in place. The list includes fileGeo and fallGeo, which GeoSelect writes.
                    if (File.Exists(frelOrient))
                        File.Delete(frelOrient);
                    if (File.Exists(fotoAero))
                        File.Delete(fotoAero);
                    if (File.Exists(aeroBlock))
                        File.Delete(aeroBlock);
                    if (File.Exists(freeBlock))
                        File.Delete(freeBlock);
                    if (File.Exists(monoPhoto))
                        File.Delete(monoPhoto);
                    if (File.Exists(difMeasure))
                        File.Delete(difMeasure);
                    if (File.Exists(difModel))
                        File.Delete(difModel);
                    if (File.Exists(difStrip))
                        File.Delete(difStrip);
                    if (File.Exists(difTarget))
                        File.Delete(difTarget);
                    if (File.Exists(difControl))
                        File.Delete(difControl);
                    if (File.Exists(curControl))
                        File.Delete(curControl);
                    if (File.Exists(aerialPhoto))
                        File.Delete(aerialPhoto);
                    if (File.Exists(fotoStrip))
                        File.Delete(fotoStrip);
                    if (File.Exists(fileGeo))
                        File.Delete(fileGeo);
                    if (File.Exists(fallGeo))
                        File.Delete(fallGeo);
                    if (File.Exists(difStrip1))
                        File.Delete(difStrip1);
                    if (File.Exists(difStrip2))
                        File.Delete(difStrip2);
                    if (File.Exists(fileDoubt))
                        File.Delete(fileDoubt);
                    if (File.Exists(modRelative))
                        File.Delete(modRelative);
                    if (File.Exists(fotoModel))
                        File.Delete(fotoModel);
                    if (File.Exists(modelPhoto))
                        File.Delete(modelPhoto);
                    if (File.Exists(fileModel))
                        File.Delete(fileModel);
                    if (File.Exists(fGeoModel))
                        File.Delete(fGeoModel);

                    //Аdd control points to the store and information for the current project.
                    if (currentFile == fstoreGeo)
                    {
                        // nk2 stays 0 if the store file is missing, so only the points from the
                        // text file are saved.
                        var nk2 = 0;
                        if (File.Exists(currentFile))
                        {
                            //open binary file
                            var instream = new FileStream(currentFile,FileMode.Open,FileAccess.Read);
                            var reader = new BinaryReader(instream);
                            try
                            {
                                // If reading a record throws, nk2 keeps the header count, so the
                                // merge loop below still copies nk2 entries from nameGeo and
                                // GeoX/GeoY/GeoZ.
                                nk2 = reader.ReadInt32();
                                for (var n = 1; n <= nk2; n++)
                                {
                                    nameGeo[n] = reader.ReadString();
                                    GeoX[n] = reader.ReadDouble();
                                    GeoY[n] = reader.ReadDouble();
                                    GeoZ[n] = reader.ReadDouble();
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(@"The Read operation failed as expected.");
                            }
                            finally
                            {
                                instream.Close();
                                reader.Close();
                            }
                        }

                        if (nk2 > 0)
                        {
                            // Stored points are appended after the new ones without comparing
                            // names, so a name present in both the text file and the store appears
                            // twice. For example, 5 new points and 12 stored give numPoint 17.
                            for (var n = 1; n <= nk2; n++)
                            {
                                numPoint++;
                                if (numPoint > minArray)
                                {
                                    MessageBox.Show(@"Index array ControlInput");
                                    return;
                                }
                                tarName[numPoint] = nameGeo[n];
                                TargetX[numPoint] = GeoX[n];
                                TargetY[numPoint] = GeoY[n];
                                TargetZ[numPoint] = GeoZ[n];
                            }
                        }
                    }

                    //Дополняем запись контрольных точек на проект
                    try
                    {
                        // The file must be gone because FileMode.CreateNew throws an IOException
                        // if it exists. A failed delete is only logged, so that exception then
                        // surfaces at the CreateNew call.
                        if (File.Exists(currentFile))
                            File.Delete(currentFile);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(@"The Delete operation failed as expected.");
                    }

                    //запись контрольных точек в бинарный файл
                    var fs = new FileStream(currentFile, FileMode.CreateNew);
                    var bw = new BinaryWriter(fs);
                    // Writes the layout the store reader above expects: the count, then name,
                    // TargetX, TargetY and TargetZ for indices 1 to numPoint.
                    bw.Write(numPoint);
                    for (var n = 1; n <= numPoint; n++)
                    {
                        bw.Write(tarName[n]);
                        bw.Write(TargetX[n]);
                        bw.Write(TargetY[n]);
                        bw.Write(TargetZ[n]);
                    }

                    fs.Close();
                    bw.Close();
                }
            }
            else
            {
                iCond = -99; //Click Cancel
            }
        }

        //***************************  GeoSelect  *************************************************************/
        public void GeoSelect(out int iCond)
        {
            // Collects the names of points measured on the models and matches them against the
            // store file fstoreGeo and the project file currentGeo. It writes the better matched
            // set to fileGeo and fallGeo, and sets iCond to -1 only when both sets have fewer than
            // four points.
            int i1, j1, j, k, l, k1, k2, k4, k9, iOk, i2, iNo;

            iCond = 0;
            var i9 = 0;
            iNo = i9;
            k2 = i9;
            k1 = i9;
            k = i9;
            j1 = i9;
            j = i9;
            var i0 = 0; //num of points

            iOk = i0;
            k9 = i0;
            k4 = i0;
            var x0 = 0.0;
            double xz;
            var y0 = xz = x0;

            if (File.Exists(aeroStrip))
            {
                var instream = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                var reader = new BinaryReader(instream);
                try
                {
                    // k2 is the strip count, and kModelStrip gives, per strip, how many model
                    // records follow in fileAero. That is why this file is read first. If
                    // aeroStrip is missing, k2 stays 0 and no models are read.
                    k2 = reader.ReadInt32();
                    for (i1 = 1; i1 <= k2; i1++)
                    {
                        kModelStrip[i1] = reader.ReadInt32();
                        numCamera[i1] = reader.ReadInt64(); //resolution digital photo in pixels or -1(FFFFFFFFFFFFFFFF)
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(@"The Read operation failed as expected.");
                }
                finally
                {
                    instream.Close();
                    reader.Close();
                }
            }

            if (File.Exists(fileAero)) //Read G.FileAero
            {
                var instream = new FileStream(fileAero, FileMode.Open, FileAccess.Read);
                var reader = new BinaryReader(instream);
                try
                {
                    for (j1 = 1; j1 <= k2; j1++)
                    {
                        i2 = kModelStrip[j1];
                        // Model arrays are indexed from 1 within each strip, so every strip
                        // overwrites the model data of the previous one. pntName, by contrast,
                        // keeps growing through k4 across all strips.
                        for (k = 1; k <= i2; k++)
                        {
                            numModel[k] = reader.ReadInt64();
                            modLeft[k] = reader.ReadInt32();
                            modRight[k] = reader.ReadInt32();
                            modMark[k] = reader.ReadInt32(); //Num of markium on model
                            modPoint[k] = reader.ReadInt32();
                            k1 = modPoint[k];

                            for (l = 1; l <= k1; l++)
                            {
                                // Every record must be read in full, coordinates and weight
                                // included, to keep the stream aligned, even though only the name
                                // is kept.
                                string lGcp = reader.ReadString();
                                double filex = reader.ReadDouble(); //current coordinate of user
                                double filey = reader.ReadDouble(); //current coordinate of user
                                double filez = reader.ReadDouble(); //current coordinate of user
                                double filed = reader.ReadDouble(); //weight of measurement
                                // The first modMark[k] records of each model are skipped and only
                                // names after them are collected. With modPoint 10 and modMark 6,
                                // records 7 to 10 add four names.
                                if (l <= modMark[k]) continue;
                                k4++;
                                pntName[k4] = lGcp;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(@"The Read operation failed as expected.");
                }
                finally
                {
                    instream.Close();
                    reader.Close();
                }
            }

            // Without measured names there is nothing to match, so iCond stays 0 and no file is
            // touched.
            if (k4 == 0) return; //no work to be done


            k9 = 0;
            iOk = 0;
            iNo = 0;
            if (File.Exists(fstoreGeo)) //Read G.fstoreGeo + G.FileGeo
            {
                var instream = new FileStream(fstoreGeo, FileMode.Open, FileAccess.Read);
                var reader = new BinaryReader(instream);
                try
                {
                    j1 = reader.ReadInt32();
                    for (i1 = 1; i1 <= j1; i1++)
                    {
                        string lGcp = reader.ReadString();
                        xz = reader.ReadDouble(); //current coordinate of user
                        y0 = reader.ReadDouble(); //current coordinate of user
                        x0 = reader.ReadDouble(); //current coordinate of user
                        // Each stored point is kept at most once, at the first equal name in
                        // pntName, even when that name was collected from several models.
                        for (j = 1; j <= k4; j++)
                        {
                            if (pntName[j] != lGcp) continue;
                            k9++;
                            tarName[k9] = lGcp;
                            TargetX[k9] = xz;
                            TargetY[k9] = y0;
                            TargetZ[k9] = x0;
                            // iOk counts points with a nonzero X or Y, and iNo counts points with
                            // a nonzero Z. (10, 20, 5) adds to both, (0, 0, 5) only to iNo through
                            // the path below, (10, 20, 0) only to iOk, and (0, 0, 0) only to k9.
                            if (xz != 0.0 || y0 != 0.0)
                            {
                                iOk++; //horizontal control point finded
                                if (x0 != 0.0) iNo++; //low plano-altimetric control point finded
                            }

                            if (xz != 0.0 || y0 != 0.0 || x0 == 0.0)
                                break;
                            iNo++; //altimetric control point finded
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(@"The Read operation failed as expected.");
                }
                finally
                {
                    instream.Close();
                    reader.Close();
                }
            }

            // k2, k1 and k are reused for the project set: matched points, points with X or Y, and
            // points with Z. The strip count in k2 is no longer needed.
            k2 = 0;
            k1 = 0;
            k = 0;
            if (File.Exists(currentGeo))
            {
                var instream = new FileStream(currentGeo, FileMode.Open, FileAccess.Read);
                var reader = new BinaryReader(instream);
                try
                {
                    j1 = reader.ReadInt32();
                    for (i1 = 1; i1 <= j1; i1++)
                    {
                        string lGcp = reader.ReadString();
                        xz = reader.ReadDouble(); //current coordinate of user
                        y0 = reader.ReadDouble(); //current coordinate of user
                        x0 = reader.ReadDouble(); //current coordinate of user
                        for (j = 1; j <= k4; j++)
                        {
                            if (pntName[j] != lGcp) continue;
                            k2++;
                            // The project set goes to geoName and GeoX/GeoY/GeoZ, apart from the
                            // store set held in tarName and TargetX/Y/Z.
                            geoName[k2] = lGcp;
                            GeoX[k2] = xz;
                            GeoY[k2] = y0;
                            GeoZ[k2] = x0;
                            if (xz != 0.0 || y0 != 0.0)
                            {
                                k1++; //горизонтальная контрольная точка
                                if (x0 != 0.0) k++; //плано-высотная контрольная точка
                            }

                            if (xz != 0.0 ||
                                y0 != 0.0 ||
                                x0 == 0.0)
                                break;
                            k++; //высотная контрольная точка
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(@"The Read operation failed as expected.");
                }
                finally
                {
                    instream.Close();
                    reader.Close();
                }
            }


            //The results of the analysis
            if (k2 > 3 && k1 > 2 && k > 3)
            {
                // Reached only when the project set has at least four matched points, at least
                // three with X or Y and at least four with Z. fileGeo and fallGeo receive
                // identical content in the common binary layout.
                if (File.Exists(fileGeo))
                    File.Delete(fileGeo);
                //запись контрольных точек
                var fs = new FileStream(fileGeo, FileMode.CreateNew);
                var bw = new BinaryWriter(fs);
                bw.Write(k2);
                for (i1 = 1; i1 <= k2; i1++)
                {
                    bw.Write(geoName[i1]);
                    bw.Write(GeoX[i1]);
                    bw.Write(GeoY[i1]);
                    bw.Write(GeoZ[i1]);
                }

                bw.Close();
                fs.Close();

                if (File.Exists(fallGeo))
                    File.Delete(fallGeo);
                //запись контрольных точек
                var fs2 = new FileStream(fallGeo, FileMode.CreateNew);
                var bw2 = new BinaryWriter(fs2);
                bw2.Write(k2);
                for (i1 = 1; i1 <= k2; i1++)
                {
                    bw2.Write(geoName[i1]);
                    bw2.Write(GeoX[i1]);
                    bw2.Write(GeoY[i1]);
                    bw2.Write(GeoZ[i1]);
                }

                bw2.Close();
                fs2.Close();
            }


            // The store set replaces the project set under the same thresholds when it has
            // strictly more matches, or when the project set has too few plan or height points.
            // With k2 5 and k9 7, both files are first written with 5 points and then rewritten
            // with 7; with k2 7 and k9 7 the project set stays.
            if (k9 > 3 && iOk > 2 && iNo > 3 && (k9 > k2 || k1 < 3 || k < 4))
            {
                if (File.Exists(fileGeo))
                    File.Delete(fileGeo);
                //запись контрольных точек
                var fs = new FileStream(fileGeo, FileMode.CreateNew);
                var bw = new BinaryWriter(fs);
                bw.Write(k9);
                for (i1 = 1; i1 <= k9; i1++)
                {
                    bw.Write(tarName[i1]);
                    bw.Write(TargetX[i1]);
                    bw.Write(TargetY[i1]);
                    bw.Write(TargetZ[i1]);
                }

                bw.Close();
                fs.Close();

                if (File.Exists(fallGeo))
                    File.Delete(fallGeo);
                //запись контрольных точек
                var fs2 = new FileStream(fallGeo, FileMode.CreateNew);
                var bw2 = new BinaryWriter(fs2);
                bw2.Write(k9);
                for (i1 = 1; i1 <= k9; i1++)
                {
                    bw2.Write(tarName[i1]);
                    bw2.Write(TargetX[i1]);
                    bw2.Write(TargetY[i1]);
                    bw2.Write(TargetZ[i1]);
                }

                bw2.Close();
                fs2.Close();
            }

            // The warning needs both sets below four points. A set of four or more that fails the
            // plan or height threshold, such as k9 5 with iOk 2, writes nothing yet leaves iCond
            // 0.
            if (k9 < 4 && k2 < 4)
            {
                System.Windows.Forms.MessageBox.Show(@"Contol points isn't enough.Add to Store or Input for Current Project", @"Control Points",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iCond = -1;
            }
        }
    }
}
