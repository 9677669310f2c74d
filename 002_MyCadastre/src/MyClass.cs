/*
 * Finds the program's data folders through marker files on the listed drives, builds the fixed
 * file paths from them, and loads or saves the binary data files at those paths into the class's
 * shared counters and parallel arrays. FilePath must run first, because every loader and saver
 * reads a path field it sets. Each loader checks that its file exists, reads a record count, then
 * reads that many records with BinaryReader. A failed read is written to the console and, in
 * several loaders, the count is reset. Methods taking iParam read their file when it is 1 and
 * rewrite it when it is 2.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MyCadastre
{
    public partial class MyClass
    {
        #region SourceCode
        /// <summary>
        /// Record counts and working indices shared across the class. Loaders set several of them
        /// from file headers (kPntPlus, kLineInput, kPolyFinal, kItemCoord and others), and those
        /// values then serve as loop bounds over the parallel arrays.
        /// </summary>
        public int kNodeTopo,kPntPlus,kPntInput,
            kPntSource,FinalPointCount,PointProjCount,kProjInput,
            kLineProj,kTopoProj,kItemCoord,kPolyFinal,kLineInput,
            kPolyCancel,kLineCancel,kLineNew,kInter,kAddInscript,kPolyPrev,
            kVert,kLineAct,
            nAction, kLineTopo,kPolyAct,kIntAct,kBorder,kHeight,kDangle,
            kPolySource,kNodeProj,kPolyProj,kNode,kTriang,kCavei,
            kSplit, kSymbPnt, kSymbLine, kPolySymb, kItemPoly,kLineFinal,kPoly,
            kNodeAct,GeoCount,FinalGeoCount,kAdd,TacheometryCount, kMeasur, kTwo,
            kStation,kLine,kAver,DifferenceCount,
            kMiddle,kzAver, nZero,kName, kZero,
            kLineDop,nLeft,nRight,
            kCamera,kChange,nChange,numApprox;
        private int kPlus,dopCount;
        /// <summary>
        /// xmin through zmax hold the drawing extent. PointLoad and PointLoadFin overwrite it from
        /// their file headers, and LineLoad widens it with every line vertex it reads.
        /// </summary>
        public double hSect,xmin,ymin,xmax,ymax,zmin,zmax,statHeig,
            Horizontal1,Horizontal2,Vertical,Vertical1,Vertical2,dist1,dist2,HeightDiff1,HeightDiff2,HeightDiffTotal,
            HeightDiff,DeltaX,DeltaY,Azimuth,dir,sArea,arExter;
        private double xMod1,yMod1,xMod2,yMod2,zMod1,zMod2;
        public long nMod;

        /// <summary>
        /// Drive roots from CadastreFileStore.DriveList, used from index 1 to kDrive. FilePath
        /// never reads slot 0.
        /// </summary>
        private string[] sDrive;
        /// <summary>
        /// Number of usable entries in sDrive. When it is 0 both drive searches in FilePath are
        /// skipped.
        /// </summary>
        private int kDrive;
        private int mColor;


        //**************************************
        public void FilePath()
        {
            // FilePath runs in three stages: it finds the symbol folder, then the common data
            // folder, then the current project folder. Each stage depends on a path string read
            // from a marker file on some drive.
            CadastreFileStore.DriveList(out kDrive,out sDrive);
            
            tmpSymb = "";
            // Drives are tried in list order. The first drive whose BrSymbol\brDrive.drv both
            // exists and reads without error supplies pathSymbol, and the break ends the search
            // there.
            for(int k=1;k<=kDrive; k++)
            {
                // The drive entry is concatenated directly with the folder name, so it must
                // already end in a separator for the path to point inside that drive root.
                tmpSymb = sDrive[k]+"BrSymbol\\brDrive.drv";
                if (File.Exists(tmpSymb))
                {
                    // The marker file holds one length-prefixed string (the
                    // BinaryReader.ReadString format) naming the symbol folder.
                    FileStream fs = new FileStream(tmpSymb, FileMode.Open, FileAccess.Read); 
                    BinaryReader br = new BinaryReader(fs); 
                    try 
                    {
                        pathSymbol = br.ReadString();
                    } 

                    catch(Exception) 
                    { 
                        Console.WriteLine("The Read operation failed as expected."); 
                        // Moves on to the next drive. The finally block still closes the reader
                        // and stream before the next iteration.
                        continue;
                    } 

                    finally 
                    { 
                        br.Close(); 
                        fs.Close(); 
                    }
                    
                	// The symbol file names are appended to pathSymbol with no separator, so the
                	// stored folder string must end in one. These fields are assigned only on a
                	// successful read; if no drive succeeds, they keep their earlier values.
                	fsymbPnt = pathSymbol+"brsymb.pnt";  
                	fsymbLine=pathSymbol+"brsymb.lin"; 
		            fsymbPoly=pathSymbol+"brsymb.pol";		               
		            fitemLine= pathSymbol+"britem.lin";
		            fitemPoly=pathSymbol+"britem.pol";
		            break;
		               
		        }
		    }
		    tmpStr = "";
		    // Searches for the common data marker. After a break, tmpStr holds the matching
		    // candidate. With no match it holds the last drive's candidate, or "" when kDrive is
		    // 0, and the check below rejects both.
		    for (int k = 1; k <= kDrive; k++)
            {
                tmpStr = sDrive[k]+"BrCadastre\\brdrv.dat";
                if (File.Exists(tmpStr))
                    break;
            }

            // Without the marker, comPath and every project path keep their previous values.
            if (!File.Exists(tmpStr)) return;
            comDirect = "BrCadastre\\";
            FileStream fs1 = new FileStream(tmpStr, FileMode.Open, FileAccess.Read); 
            BinaryReader rb = new BinaryReader(fs1); 
            try 
            {
                // comPath is the common folder. File names are appended to it directly, so it must
                // end in a separator.
                comPath = rb.ReadString(); 
            } 

            catch(Exception) 
            { 
                Console.WriteLine("The Read operation failed as expected."); 
                // The finally block closes the reader and stream before this return takes effect.
                return;
            } 

            finally 
            { 
                rb.Close(); 
                fs1.Close(); 
            } 
            // These files live directly in the common folder and are shared by all projects.
            fAllProj = comPath + "brall.dat";
            fileProj = comPath + "brproj.dat";
            fileAdd = comPath + "bradd.dat";
            fileProcess = comPath + "fproc.pro";
            fPointPixel = comPath + "brpix.pnt";
            fLinePixel = comPath + "brpix.lin";
            fPolyPixel = comPath + "brpix.pol";
            fileToler = comPath + "ftoler.tol";
            fileBorder = comPath + "fborder.lin";
            fPntLine = comPath + "fpntline.dat";
            faddFile = comPath + "brfile.dat";
            aeroBlock = comPath + "block.geo";
            fstoreCam = comPath + "brcamera.dat";
            fbaseOrient = comPath + "brorient.dat";
            fbaseDtm = comPath + "brdtm.dat";
            fstoreGeo = comPath + "brgeo.dat";
            fProblem = comPath + "brProblem";

            // num stays 0 if brproj.dat is missing, unreadable or holds an empty number, and the
            // method then stops before any project path is set.
            int num = 0;
            if (File.Exists(fileProj))
            {
                FileStream fs2 = new FileStream(fileProj, FileMode.Open, FileAccess.Read);
                BinaryReader rd = new BinaryReader(fs2);
                try
                {
                    // brproj.dat holds two strings: the project number as text, followed by the
                    // current project name.
                    sTmp = rd.ReadString();
                    curProject = rd.ReadString();
                    // The stream and reader are closed again in finally. Close may be called more
                    // than once on these types.
                    fs2.Close(); 
                   	rd.Close(); 
   
                    if (sTmp != "")
                    {
                        // Non-numeric text makes Convert.ToInt32 throw. The catch below handles it
                        // and num stays 0.
                        num = Convert.ToInt32(sTmp);
                    }
                }

                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }

                finally
                {
                    fs2.Close();
                    rd.Close();
                }
                
            }
       
            // A project number of 0 means no project is selected, so no project paths are built.
            if (num == 0)
                return;

            // The folder name uses the text as read, not num. For example, "07" gives num 7 but
            // the folder BrProj07, and cadPath becomes comPath + "BrProj07".
            curDirect = "BrProj" + sTmp;
            cadPath = comPath + curDirect;
     
         	// The project folder is created on first use. If creation fails, cadPath is cleared
         	// and every project file path keeps its previous value.
         	try 
         	{ 
	            if(!Directory.Exists(cadPath))
	                Directory.CreateDirectory(cadPath); 
	        } 
	        catch(Exception) 
	        { 
	            Console.WriteLine("The create operation failed."); 
	            cadPath = "";
	            return;
	        } 

            // cadPath has no trailing separator, so each project file name starts with one.
            filePnt = cadPath + "\\dtm.pnt";
            fileLine = cadPath + "\\dtm.lin";
            flineTopo = cadPath + "\\fline.top";
            filePoly = cadPath + "\\fpoly.pol";
            fileDangle = cadPath + "\\fdang.dan";
            fileNode = cadPath + "\\fnode.nod";
            fsourcePnt = cadPath + "\\fsource.pnt";
            fpointFinal = cadPath + "\\fpoint.fin";
            fpointInscr = cadPath + "\\finscr.pnt";
            fInscrFin = cadPath + "\\finscr.fin";
            fpointProj = cadPath + "\\fproj.pnt";
            flineProj = cadPath + "\\fproj.lin";
            ftopoProj = cadPath + "\\fproj.top";
            fileItems = cadPath + "\\fitem.itm";
            fpolyFinal = cadPath + "\\fpoly.fin";
            flineFinal = cadPath + "\\fline.fin";
            // The verbatim form @"\name" is the same string as "\\name", so these paths resolve
            // exactly like the ones above.
            fileAction = cadPath + @"\faction.act";
            factLine = cadPath + @"\factlin";
		    factPoly= cadPath + @"\factpol";
            factNode = cadPath + @"\factnod";
            fpolyCancel = cadPath + "\\fcancpol";
            flineCancel = cadPath + "\\fcanclin";
            flineNew = cadPath + "\\fnewline";
            fAddInscr = cadPath + "\\finscr.add";
            fileContour = cadPath + "\\fcontrs.lin";
            fpolyNew = cadPath + "\\fnewpoly";
            fileHeight = cadPath + "\\fheight.pnt";
            fCancLine = cadPath + "\\fcancfin.lin";
            fCancPoly = cadPath + "\\fcancfin.pol";
            fileExter = cadPath + "\\fexter.ext";
            fblockPoly= cadPath + "\\fblock.pol";
            fpolyInter = cadPath + "\\finter.pol";
            fileInterval = cadPath + "\\finterv.met";
            fileSplit = cadPath + "\\fsplit.pnt";
            faddPoly = cadPath + "\\fadd.pol";
            fileZminzmax = cadPath + "\\fzmizma.dat";
            flistAction= cadPath+@"\flist.act";
            fsourcePoly = cadPath + "\\fsource.pol";
            ftopoParc = cadPath + "\\ftopo.par";
            fnodeParc = cadPath + "\\fnode.par";
            fpolyParc = cadPath + "\\fpoly.par";
            ftmpPoly = cadPath + "\\ftmp.pol";
            fileTrian = cadPath + "\\ftriang.tin";
            fnodeProj = cadPath + "\\fproj.nod";
            fpolyProj = cadPath + "\\fproj.pol";
            factLin = cadPath + "\\factln";
            factPol = cadPath + "\\factpl";
            ftrianTemp = cadPath +  "\\ftrian.add";
            fVertex = cadPath + "\\fvertex.pnt";
            fPolyItem = cadPath + "\\fpolyItem.itm";
            fVertLine = cadPath + "\\fVertLine.lin";
            fGeoInscr= cadPath + "\\finscr.geo";
		    fileGeo= cadPath + "\\fgeo.xyz";
            fgeoGeo = cadPath + "\\fgeoGeo.xyz";
		    fGeoAll= cadPath + "\\fgeoall.pnt";
		    flinePoly= cadPath +"\\fline.pol";

            #region Free
            // Further project files for point, line, inscription and check data, built the same
            // way under cadPath.
            filePoints = cadPath + @"\fpoint.pnt";
            flineLine = cadPath + @"\fline.pnt";
            fcalcPoint= cadPath + @"\fcalc.pnt";  
            fileInscr = cadPath + @"\finscr.pnt";
            ftahPoint = cadPath + @"\ftah.pnt";
            fileDifer = cadPath + @"\fdifer.dif";
            fileCheck = cadPath + @"\fcheck.lin";
            fDoubtful = cadPath + @"\fdoubt.lin";
            fileSource = cadPath + @"\fsource.mea";
            fileForm = cadPath + @"\fform.lin";
            ferrorNode= cadPath + @"\ferror.nod";
            fpointFile= cadPath + @"\fpoint.add";
            flineFile= cadPath + @"\fline.add";
            #endregion 

            #region Foto
            // Project files for photo measurements, strips, models and control points, all
            // directly under cadPath.
            currentGeo = cadPath + @"\curgeo.xyz";
		    aeroStrip = cadPath + @"\strip.fot";  
            aeroSource = cadPath + @"\fsource.src";   
            fileAero = cadPath + @"\measure.mea";
            difMeasure = cadPath + @"\difmea.dif"; 
            fotoStrip = cadPath + @"\fstrip.fot";
            freeBlock = cadPath + @"\frblock.fot";
            fileDoubt = cadPath + @"\fdoubt.dat";
            difModel = cadPath + @"\difmodel.dif";
            difTarget = cadPath + @"\diftarg.dif";
            fotoAero = cadPath + @"\coord.fot";
            difStrip = cadPath + @"\difstrip.dif";
            difStrip1= cadPath + @"\difstrip1.dif";
            difStrip2 = cadPath + @"\difstrip2.dif";
            aerialPhoto = cadPath + @"\fmono.mea";
            frelOrient = cadPath + @"\forient.rel";
            fileModel = cadPath + @"\fmodel.mod";
            curControl = cadPath + @"\curcontr.xyz";
            difControl = cadPath + @"\difcontr.dif";
            monoPhoto = cadPath + @"\filemono.mea";
            fallGeo = cadPath + @"\fallgeo.xyz";
            modRelative = cadPath + @"\fvzaim.mod";
            fotoModel = cadPath + @"\fotomod.mod";
            modelPhoto = cadPath + @"\fmodmono.mod";
            fGeoModel = cadPath + @"\fgeomod.xyz";
            stereoModel = cadPath + @"\fmodel.mea";
            modelStrip = cadPath + @"\modstrip.mod";
            fgeoPoly = cadPath + @"\fgeoPoly.pol";
            fgeoLine = cadPath + @"\geodtm.lin";
            fgeoNode = cadPath + @"\fgeonode.nod";
            #endregion 
        }

        /// <summary>
        /// Reads the polygon symbol table. The header holds the symbol count and hSymbPoly,
        /// followed by one record per symbol: a name string and fifteen Int32 values, stored at
        /// indices 1 to count. The out parameter kPolySymb hides the field of the same name, so the
        /// field changes only if the caller passes it in. Both outputs are 0 when the file is
        /// missing.
        /// </summary>
        public void PolySymbolLoad(string fileSymbPoly, out int kPolySymb, out int hSymbPoly)
        {
            kPolySymb = 0;
            hSymbPoly = 0;
            if (File.Exists(fileSymbPoly))
            {
                int i;

                FileStream fs = new FileStream(fileSymbPoly, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kPolySymb = br.ReadInt32();
                    hSymbPoly = br.ReadInt32();
                    // Records are 1-based and slot 0 is left untouched. The arrays must be longer
                    // than the count; an out-of-range index is caught and the count is reset to 0.
                    for (i = 1; i <= kPolySymb; i++)
                    {
                        sPolySymb[i] = br.ReadString();
                        npSign1[i] = br.ReadInt32();
                        xpSign1[i] = br.ReadInt32();
                        ypSign1[i] = br.ReadInt32();
                        xpSymb[i] = br.ReadInt32();
                        ypSymb[i] = br.ReadInt32();
                        npItem[i] = br.ReadInt32();
                        xpItem[i] = br.ReadInt32();
                        ypItem[i] = br.ReadInt32();
                        xpDescr[i] = br.ReadInt32();
                        ypDescr[i] = br.ReadInt32();
                        npSign2[i] = br.ReadInt32();
                        xpSign2[i] = br.ReadInt32();
                        ypSign2[i] = br.ReadInt32();
                        nBackCol[i] = br.ReadInt32();
                        nOneSymb[i] = br.ReadInt32();
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // After a failed read the caller sees no symbols, although hSymbPoly and some
                    // array slots may already hold values from the file.
                    kPolySymb = 0;
                }

                finally
                {
                    br.Close();
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Loads the input points. The header holds kPntPlus and the x, y, z extent, followed by
        /// point records at indices 0 to kPntPlus inclusive and a trailing kPntInput. The wait
        /// cursor is set here and not restored by this method.
        /// </summary>
        public void PointLoad()
        {
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            kPntPlus = 0;
            kPntInput = 0;
            if(File.Exists(filePnt))
            {
                int i;
                FileStream fs = new FileStream(filePnt, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                try
                {
                    kPntPlus = br.ReadInt32();
                    xmin = br.ReadDouble();
                    ymin = br.ReadDouble();
                    zmin = br.ReadDouble();
                    xmax = br.ReadDouble();
                    ymax = br.ReadDouble();
                    zmax = br.ReadDouble();
                    // The bound is inclusive, so a header of 3 reads four records, into indices 0
                    // through 3.
                    for (i = 0; i <= kPntPlus; i++)
                    {
                        namePnt[i] = br.ReadString();
                        PointX[i] = br.ReadDouble();
                        PointY[i] = br.ReadDouble();
                        PointZ[i] = br.ReadDouble();
                        nCode1[i] = br.ReadInt32();
                        nCode2[i] = br.ReadInt32();
                    }
                    kPntInput = br.ReadInt32();
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // -1 marks a failed read, while a missing file leaves both counts at 0.
                    // Callers can tell the two cases apart this way.
                    kPntPlus = -1;
                    kPntInput = -1;
                }
	            finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }
        }

        /// <summary>
        /// Loads topology nodes. The file holds a count followed by a name, x and y for each node,
        /// stored 1-based in nameNode, xNode and yNode.
        /// </summary>
        public void LoadNode()
        {
            kNodeTopo = 0;
            if (File.Exists(fileNode))
            {
                FileStream fs = new FileStream(fileNode, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kNodeTopo = br.ReadInt32();
                    // A zero or negative header means there are no node records to read.
                    if (kNodeTopo > 0)
                    {
                        for (int i = 1; i <= kNodeTopo; i++)
                        {
                            nameNode[i] = br.ReadString();
                            xNode[i] = br.ReadDouble();
                            yNode[i] = br.ReadDouble();
                        }
                    }
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }
        }

        /// <summary>
        /// Loads source points using the same record layout as PointLoad: indices 0 to kPntSource
        /// inclusive. There is no extent header and no trailing count.
        /// </summary>
        public void LoadPntSour()
        {
            kPntSource = 0;
            if (File.Exists(fsourcePnt))
            {
                FileStream fs = new FileStream(fsourcePnt, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    int i;

                    kPntSource = br.ReadInt32();
                    for (i = 0; i <= kPntSource; i++)
                    {
                        nameSour[i] = br.ReadString();
                        xSour[i] = br.ReadDouble();
                        ySour[i] = br.ReadDouble();
                        zSour[i] = br.ReadDouble();
                        nSour1[i] = br.ReadInt32();
                        nSour2[i] = br.ReadInt32();
                    }
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }
        }

        /// <summary>
        /// Loads final points with PointLoad's header and records but no trailing count. It
        /// overwrites the same xmin through zmax fields, so whichever of the two loaders runs last
        /// decides the extent.
        /// </summary>
        public void PointLoadFin()
        {
            int i;

            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            FinalPointCount = 0;
            if(File.Exists(fpointFinal))
            {
                FileStream fs = new FileStream(fpointFinal, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    FinalPointCount = br.ReadInt32();
                    xmin = br.ReadDouble();
                    ymin = br.ReadDouble();
                    zmin = br.ReadDouble();
                    xmax = br.ReadDouble();
                    ymax = br.ReadDouble();
                    zmax = br.ReadDouble();
                    for (i = 0; i <= FinalPointCount; i++)
                    {
                        namePntFin[i] = br.ReadString();
                        FinalPointX[i] = br.ReadDouble();
                        FinalPointY[i] = br.ReadDouble();
                        FinalPointZ[i] = br.ReadDouble();
                        nCode1Fin[i] = br.ReadInt32();
                        nCode2Fin[i] = br.ReadInt32();
                    }
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }
        }

        /// <summary>
        /// Fills slots 1 to 8 with the same placeholder label and reports 8. Slot 0 is not touched,
        /// so the array needs at least nine elements. The out parameter hides the field kSymbLine.
        /// </summary>
        public void LineDescription(out int kSymbLine, string[] symbLine )
        {
            kSymbLine = 0;
            symbLine[1] = "User description";
            symbLine[2] = "User description";
            symbLine[3] = "User description";
            symbLine[4] = "User description";
            symbLine[5] = "User description";
            symbLine[6] = "User description";
            symbLine[7] = "User description";
            symbLine[8] = "User description";
            kSymbLine = 8;
        }

        /// <summary>
        /// Reads (iParam 1) or writes (iParam 2) inscription positions for the input points. The
        /// file holds a count followed by count+1 records of x, y and a flag. The count goes into
        /// kPntPlus, the same counter PointLoad sets, so point and inscription arrays are indexed
        /// together.
        /// </summary>
        public void LoadKeepInscr(int iParam)
        {
            int i;

            if (iParam == 1 && File.Exists(fpointInscr))
            {
                FileStream fs = new FileStream(fpointInscr, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kPntPlus = br.ReadInt32();
                    for (i = 0; i <= kPntPlus; i++)
                    {
                        xPntInscr[i] = br.ReadDouble();
                        yPntInscr[i] = br.ReadDouble();
                        PointHorVerFlags[i] = br.ReadInt32();
                    }
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }

            // Writing uses the current kPntPlus, so indices 0 to kPntPlus of the inscription
            // arrays must be filled. No try block surrounds the write, so I/O errors reach the
            // caller.
            if (iParam == 2)
            {
                if(File.Exists(fpointInscr))
                    File.Delete(fpointInscr);

                // FileMode.CreateNew throws if the file exists, which is why the old file is
                // deleted first.
                FileStream fs = new FileStream(fpointInscr, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(kPntPlus);
                for (i = 0; i <= kPntPlus; i++)
                {
                    bw.Write(xPntInscr[i]);
                    bw.Write(yPntInscr[i]);
                    bw.Write(PointHorVerFlags[i]);
                }
				bw.Close(); 
   				fs.Close(); 
            }
        }

        /// <summary>
        /// Same read/write pair as LoadKeepInscr, but for final points through FinalPointCount and
        /// fInscrFin. With a count of 0 or less, only the Int32 header is written or read.
        /// </summary>
        public void InscriptionFin(int iParam)
        {
            int i;

            if (iParam == 1 && File.Exists(fInscrFin))
            {
                FileStream fs = new FileStream(fInscrFin, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    FinalPointCount = br.ReadInt32();
                    // Reading and writing skip the records under the same condition, so a file
                    // written here with count 0 reads back as count 0 and no records.
                    if (FinalPointCount > 0)
                    {
                        for (i = 0; i <= FinalPointCount; i++)
                        {
                            xPntInscr[i] = br.ReadDouble();
                            yPntInscr[i] = br.ReadDouble();
                            PointHorVerFlags[i] = br.ReadInt32();
                        }
                    }
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }

            if (iParam == 2)
            {
                if(File.Exists(fInscrFin))
                    File.Delete(fInscrFin);

                FileStream fs = new FileStream(fInscrFin, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(FinalPointCount);
                if (FinalPointCount > 0)
                {
                    // When the count is positive, records 0 to FinalPointCount inclusive are
                    // written, matching the read loop above.
                    for (i = 0; i <= FinalPointCount; i++)
                    {
                        bw.Write(xPntInscr[i]);
                        bw.Write(yPntInscr[i]);
                        bw.Write(PointHorVerFlags[i]);
                    }
                }
				bw.Close(); 
   				fs.Close(); 
            }
        }

        /// <summary>
        /// Loads projected points with PointLoad's record layout and no extent header. The count
        /// starts at -1, so a missing file gives -1 rather than 0, and kProjInput keeps its
        /// previous value in that case.
        /// </summary>
        public void PointProjLoad()
        {
            PointProjCount = -1;
            if (File.Exists(fpointProj))
            {
                FileStream fs = new FileStream(fpointProj, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    PointProjCount = br.ReadInt32();
                    for (int i = 0; i <= PointProjCount; i++)
                    {
                        nameProj[i] = br.ReadString();
                        xProj[i] = br.ReadDouble();
                        yProj[i] = br.ReadDouble();
                        zProj[i] = br.ReadDouble();
                        nProj1[i] = br.ReadInt32();
                        nProj2[i] = br.ReadInt32();
                    }
                    kProjInput = br.ReadInt32();
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
   				    br.Close();
	                fs.Close();
           	    }
            }
        }

        /// <summary>
        /// Loads projected lines. Each record holds a code, a radius and its centre, and a start
        /// and end index into the shared vertex arrays xLinProj and yLinProj. The vertices that
        /// follow are read into that inclusive index range.
        /// </summary>
        public void LineProjLoad()
        {
            int kt1,kt2;
            kLineProj = 0;
            kt1 = kt2 = 0;
            if(File.Exists(flineProj))
            {
                FileStream fs = new FileStream(flineProj, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kLineProj = br.ReadInt32();
                    for (int j = 1; j <= kLineProj; j++)
                    {
                        iLongProj[j] = br.ReadInt32();
                        RadProj[j] = br.ReadDouble();
                        xRadProj[j] = br.ReadDouble();
                        yRadProj[j] = br.ReadDouble();
                        LineStartIndex[j] = br.ReadInt32();
                        LineEndIndex[j] = br.ReadInt32();
                        kt1 = LineStartIndex[j];
                        kt2 = LineEndIndex[j];
                        // The stored range decides how many vertex pairs are read. For example,
                        // start 5 and end 8 reads four pairs into indices 5 to 8, and end less
                        // than start reads none.
                        for (int i = kt1; i <= kt2; i++)
                        {
                            xLinProj[i] = br.ReadDouble();
                            yLinProj[i] = br.ReadDouble();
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
	                fs.Close();
           	    }
            }
        }

        /// <summary>
        /// Loads projected topology lines in the same layout as LineProjLoad, but each record holds
        /// only a radius and a vertex index range into xLinTopo and yLinTopo.
        /// </summary>
        public void TopoProjLoad()
        {
            kTopoProj = 0;
            int kt1, kt2;
            kt1 = kt2 = 0;
            if (File.Exists(ftopoProj))
            {
                FileStream fs = new FileStream(ftopoProj, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kTopoProj = br.ReadInt32();
                    for (int j = 1; j <= kTopoProj; j++)
                    {
                        RadTopo[j] = br.ReadDouble();
                        ProjectTopoKey1[j] = br.ReadInt32();
                        ProjectTopoKey2[j] = br.ReadInt32();
                        kt1 = ProjectTopoKey1[j];
                        kt2 = ProjectTopoKey2[j];
                        for (int i = kt1; i <= kt2; i++)
                        {
                            xLinTopo[i] = br.ReadDouble();
                            yLinTopo[i] = br.ReadDouble();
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
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Reads (iParam 1) or writes (iParam 2) placed items. The file holds a count followed by
        /// 1-based records of two Int32 values (numSign, numItem) and three doubles (x, y,
        /// azimuth).
        /// </summary>
        public void ItemLoadKeep(int iParam)
        {
            if (iParam == 1)
            {
                kItemCoord = 0;
                if(File.Exists(fileItems))
                {
                    FileStream fs = new FileStream(fileItems,FileMode.Open, FileAccess.Read); 
                    BinaryReader br = new BinaryReader(fs); 
                    try 
                    {
                        kItemCoord = br.ReadInt32();
                        if (kItemCoord > 0)
                        {
                            for (int i = 1; i <= kItemCoord; i++)
                            {
                                numSign[i] = br.ReadInt32(); 
                                numItem[i] = br.ReadInt32(); 
                                xItem[i] = br.ReadDouble(); 
                                yItem[i] = br.ReadDouble(); 
                                azItem[i] = br.ReadDouble(); 
                            }
                        }
                    } 

                    catch(Exception) 
                    { 
                        Console.WriteLine("The Read operation failed as expected."); 
                        // A failed read clears the count so that no partly read items are used.
                        kItemCoord = 0;
                    } 

                    finally 
                    { 
   	                    br.Close(); 
	                    fs.Close(); 
           	        }
                }
            }
            if (iParam == 2)
            {
                // The file is deleted before CreateNew, which would otherwise throw. A count of 0
                // writes only the header, which reads back as zero items.
                if(File.Exists(fileItems))
                   File.Delete(fileItems);

                FileStream fs = new FileStream(fileItems,FileMode.CreateNew); 
                BinaryWriter bw = new BinaryWriter(fs); 
                bw.Write(kItemCoord);
                if (kItemCoord > 0)
                {
                    for (int i = 1; i <= kItemCoord; i++)
                    {
                         
                        bw.Write(numSign[i]); 
                        bw.Write(numItem[i]); 
                        bw.Write(xItem[i]); 
                        bw.Write(yItem[i]); 
                        bw.Write(azItem[i]); 
                    }
                }
   				bw.Close(); 
   				fs.Close(); 
            }
        }

        /// <summary>
        /// Loads final polygons. Each record holds a name, a label point, two area values, a symbol
        /// code, a flag and an inclusive vertex index range into the shared FinalPolyX and
        /// FinalPolyY arrays.
        /// </summary>
        public void PolyLoadFin()
        {
            int kt1, kt2;
            kPolyFinal = 0;
            if (File.Exists(fpolyFinal))
            {
                FileStream fs = new FileStream(fpolyFinal, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    kPolyFinal = br.ReadInt32();
                    for (int i = 1; i <= kPolyFinal; i++)
                    {
                        namePolyFin[i] = br.ReadString();
                        FinalLabelX[i] = br.ReadDouble();
                        FinalLabelY[i] = br.ReadDouble();
                        arCalcFin[i] = br.ReadDouble();
                        FinalPolyLegendArea[i] = br.ReadDouble();
                        nSymbFin[i] = br.ReadInt32();
                        HorVerFlags[i] = br.ReadInt32();
                        FinalPolyKey1[i] = br.ReadInt32();
                        FinalEndIndex[i] = br.ReadInt32();
                        kt1 = FinalPolyKey1[i];
                        kt2 = FinalEndIndex[i];
                        // Vertices are read into the stored index range, so the ranges in the file
                        // decide where each polygon's outline sits in the shared arrays.
                        for (int j = kt1; j <= kt2; j++)
                        {
                            FinalPolyX[j] = br.ReadDouble();
                            FinalPolyY[j] = br.ReadDouble();
                        }
                    }
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    // A failed read resets the polygon count to 0.
                    kPolyFinal = 0;
                }
                finally
                {
    				br.Close(); 
    				fs.Close(); 
                }
            }
        }

        /// <summary>
        /// Loads final lines in the same record layout as LineLoad, into the Final arrays. Vertices
        /// go into the index range stored in each record, and the drawing extent is not touched.
        /// </summary>
        public void LineLoadFin()
        {
            int kt1 = 0;
            int kt2 = 0;
            kLineFinal = 0;
            if(File.Exists(flineFinal))
            {
                FileStream fs = new FileStream(flineFinal,FileMode.Open, FileAccess.Read); 
                BinaryReader br = new BinaryReader(fs); 
                try 
                {
                    kLineFinal = br.ReadInt32();
                    for (int i = 1; i <= kLineFinal; i++)
                    {
                        nCodeFin[i] = br.ReadInt32(); 
                        nLongFin[i] = br.ReadInt32();
                        FinalWidths[i] = br.ReadDouble(); 
                        distFin[i] = br.ReadDouble();
                        FinalRadii[i] = br.ReadDouble(); 
                        FinalRadiusX[i] = br.ReadDouble(); 
                        FinalRadiusY[i] = br.ReadDouble(); 
                        FinalIndex1[i] = br.ReadInt32(); 
                        FinalIndex2[i] = br.ReadInt32();
                        kt1 = FinalIndex1[i]; 
                        kt2 = FinalIndex2[i];
                        for (int j = kt1; j <= kt2; j++)
                        {
                            FinalX[j] = br.ReadDouble(); 
                            FinalY[j] = br.ReadDouble(); 
                        }
                    }
                } 

                catch(Exception) 
                { 
                    Console.WriteLine("The Read operation failed as expected."); 
                } 

                finally 
                { 
   	                br.Close(); 
	                fs.Close(); 
           	    }
            }
        }

        /// <summary>
        /// Loads the input lines. The record layout is a code, an Int32, width, distance, radius,
        /// radius centre and vertex index range, followed by the vertices. The count is reset to 0
        /// on failure.
        /// </summary>
        public void LineLoad()
        {
            int kt1 = 0;
            int kt2 = 0;
            kLineInput = 0;
            if(File.Exists(fileLine))
            {
                FileStream fs = new FileStream(fileLine,FileMode.Open, FileAccess.Read); 
                BinaryReader br = new BinaryReader(fs); 
                try 
                {
                    kLineInput = br.ReadInt32();
                    for (int i = 1; i <= kLineInput; i++)
                    {
                        nLineCode[i] = br.ReadInt32(); 
                        nLongRad[i] = br.ReadInt32(); 
                        sWidLine[i] = br.ReadDouble(); 
                        dstLine[i] = br.ReadDouble(); 
                        rRadLine[i] = br.ReadDouble(); 
                        xRadLine[i] = br.ReadDouble(); 
                        yRadLine[i] = br.ReadDouble(); 
                        Index1[i] = br.ReadInt32(); 
                        Index2[i] = br.ReadInt32();
                        kt1 = Index1[i]; 
                        kt2 = Index2[i]; 
                        // Each vertex widens the current extent. For example, if PointLoad left
                        // xmin at 100 and a vertex has x 95, xmin becomes 95. Because PointLoad
                        // overwrites the extent, running it after LineLoad discards this widening.
                        for (int j = kt1; j <= kt2; j++)
                        {
                            LineX[j] = br.ReadDouble(); 
                            LineY[j] = br.ReadDouble(); 
                            if (LineX[j] < xmin) 
                                xmin = LineX[j]; 
                            if (LineX[j] > xmax) 
                                xmax = LineX[j]; 
                            if (LineY[j] < ymin) 
                                ymin = LineY[j]; 
                            if (LineY[j] > ymax) 
                                ymax = LineY[j];
                        }
                    }
                } 

                catch(Exception) 
                { 
                    Console.WriteLine("The Read operation failed as expected."); 
                    kLineInput = 0;
                } 

                finally 
                { 
   	                br.Close(); 
	                fs.Close(); 
           	    }
            }
        }

        /// <summary>
        /// Reads (iParam 1) or writes (iParam 2) the current action code nAction as a single Int32
        /// in faction.act.
        /// </summary>
        public void KeepLoadAction(int iParam)
        {
            if (iParam == 1 && File.Exists(fileAction))
            {
                FileStream fs = new FileStream(fileAction, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    nAction = br.ReadInt32();
                }
                catch(Exception)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
	                br.Close();
	                fs.Close();
           	    }
            }


            if (iParam == 2)
            {
                // The old file is deleted so that CreateNew can make a fresh one holding only the
                // new value.
                if (File.Exists(fileAction))
                    File.Delete(fileAction);

                FileStream fs = new FileStream(fileAction, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(nAction);
                bw.Close();
                fs.Close();
            }

        }


        #endregion 
    }
}
