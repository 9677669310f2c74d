/*
 * Works out where the program's working files live and reads, writes and copies the binary symbol
 * description files for polygons, lines and profiles. FilePath has to run first: it checks each
 * drive for marker files to find a symbol folder and a common folder, and when a current project
 * number is recorded it builds the project folder and the many path fields that FilesRemove and
 * other methods use. The symbol routines move fixed-layout records between files and shared
 * 1-based arrays of this partial class, so a load or copy replaces what those arrays held. The
 * profile routines create five default entries, place them in rows, save and reload them, and
 * restack rows into two columns.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// PolySymbolLoad and ProfSymbolLoad take parameters named kPolySymb and kProfSymb, which
        /// hide the fields of the same name, so those calls never update these fields.
        /// </summary>
        public int kHeight, kNode, kMiddle, kzAver, kAver, DifferenceCount,
    		kSymbPnt, kProfSymb, kItemProf, kPolySymb, kItemPoly, kSymbLine, GeoCount,
    		FinalGeoCount, kAdd, kPntPlus, kMeasur, kTwo, kMess, kStation, kLine, nZero, kName,
    		kZero, kPlus, kLineTopo, DopCount, kLineDop, nLeft, nRight, kCamera, 
    		kChange, nChange, TaheoCount, kTriang, kCavei, kLineInput, kPntInput;
        public Double DeltaZ, DeltaX, DeltaY, HorizontalOffset1, HorizontalOffset2, Vertical, Vertical1, Vertical2, dist1, dist2, DeltaZ1, DeltaZ2, Azimuth, dir, DeltaZSum,
    		statHeig, hSect;
        public long nMod;
        public double xmin, ymin, xmax, ymax, zmin, zmax;
    	public int numApprox;
    	private Double xMod1, yMod1, xMod2, yMod2, zMod1, zMod2;
        private int mColor;
    	public int FinalPointCount, kPntSource, kPoly, kInter, kNodeTopo, kItemCoord, kDangle;
    	public double sArea, arExter;
    	public int kPolySource, kBorder, kVert, kSplit, kPolyFinal, kLineFinal, kAddInscript;
    	public int kProjInput;
    	public int nProc;
        /// <summary>
        /// Drive roots filled by BorderPointMerger.DriveList in FilePath; the search loops read
        /// entries 1 through kDrive, so index 0 is never used.
        /// </summary>
        private string[] sDrive;
        private int kDrive;
        /* Пути к директориям*/
        public void FilePath()
        {
            // kDrive and sDrive are filled here and then drive both searches below; when kDrive is
            // 0 neither loop runs and no path gets assigned.
            BorderPointMerger.DriveList(out kDrive, out sDrive);
            // поиск системного диска
            tmpSymb = "";
            // Checks drives in list order and stops at the first one whose marker file yields a
            // readable string. If a read fails, the next drive is tried. If no drive matches, the
            // symbol path fields keep their earlier values.
            for (int i = 1; i <= kDrive; i++)
            {
                tmpSymb = sDrive[i] + @"BrSymbol\brDrive.drv";
                if (File.Exists(tmpSymb))
                {
                    using (var sr = new FileStream(tmpSymb, FileMode.Open, FileAccess.Read))
                    using (var br = new BinaryReader(sr))
                    {
                        try
                        {
                            // BinaryReader.ReadString expects a length-prefixed string of the kind
                            // BinaryWriter.Write(string) produces, so the marker file must have
                            // been written that way.
                            pathSymbol = br.ReadString();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("The Read operation failed as expected.");
                            continue;
                        }
                    }
                    // The file names are joined straight onto pathSymbol, so the stored path must
                    // already end with a directory separator.
                    fsymbPnt = pathSymbol + "brsymb.pnt";
                    fsymbLine = pathSymbol + "brsymb.lin";
                    fsymbPoly = pathSymbol + "brsymb.pol";
                    fitemLine = pathSymbol + "britem.lin";
                    fitemPoly = pathSymbol + "britem.pol";
                    fsymbProf = pathSymbol + "brsymb.crs";
                    fitemProf = pathSymbol + "britem.crs";
                    break;
                }
            }
            //поиск файла общих путей
            tmpStr = "";
            // The loop breaks on the first drive holding the common marker; if nothing is found,
            // tmpStr is left holding the last path tried (or "" when there are no drives), and the
            // File.Exists check below then stops the method.
            for (int i = 1; i <= kDrive; i++)
            {
                tmpStr = sDrive[i] + @"BrProfile\brdrv.dat";
                if (File.Exists(tmpStr))
                {
                    break;
                }
            }
            if (!File.Exists(tmpStr)) return;
            comDirect = @"BrProfile\";
            using (var sr = new FileStream(tmpStr, FileMode.Open, FileAccess.Read))
            using (var br = new BinaryReader(sr))
            {
                try
                {
                    // comPath is the root for every shared file below and, through cadPath, for
                    // every project file, so a failed read ends the method before any of them are
                    // set.
                    comPath = br.ReadString();
                }
                catch (Exception e)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                    return;
                }
            }
            // These shared files sit directly under comPath and get assigned no matter whether a
            // current project exists.
            fAllProj = comPath + "brall.dat";//список проектов
            fileProj = comPath + "brproj.dat";//текущий проект
            fileAdd = comPath + "bradd.dat";//коды кнопок доп. фаил
            fileProcess = comPath + "fproc.pro";//фл реализации команды по затрубному файлу
            fPointPixel = comPath + "brpix.pnt";
            fLinePixel = comPath + "brpix.lin";
            fPolyPixel = comPath + "brpix.pol";
            fileBorder = comPath + "fborder.lin";//файл рамки
            faddFile = comPath + "brfile.dat";
            aeroBlock = comPath + "block.geo";
            fstoreCam = comPath + "brcamera.dat";
            fbaseOrient = comPath + "brorient.dat";
            fbaseDtm = comPath + "brdtm.dat";
            fstoreGeo = comPath + "brgeo.dat";
            filePixel = comPath + "fpixel.dat";
            fProblem = comPath + "brProblem";
            fPntLine = comPath + "fpntline.dat";
            fileControl = comPath + "fcontr.pro";// фиксирует состояние контроля
            fArchive = comPath + "brarchive.arh";//идентификаторы архива
            fArchLayer = comPath + "brarchlay.arh";// идентификаторы архива слоёв
            int kpath = 0;
            // The project file holds two length-prefixed strings: the project number as text, then
            // the project name stored in curProject.
            if (File.Exists(fileProj))
            {
                using (var sr = new FileStream(fileProj, FileMode.Open, FileAccess.Read))
                using (var br = new BinaryReader(sr))
                {
                    try
                    {
                        sTmp = br.ReadString();
                        curProject = br.ReadString();
                        sr.Close();
                        br.Close();
                        if (sTmp != "")// есть текущий проект
                        {
                            // A non-numeric value makes Convert.ToInt32 throw; the catch below
                            // handles it, so kpath stays 0 and the method returns before any
                            // project paths are built.
                            kpath = Convert.ToInt32(sTmp);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    finally
                    {
                        sr.Close();
                        br.Close();
                    }
                }
            }
            // Without a project number (missing file, empty first string, failed read, or a stored
            // "0") every project path field keeps its earlier value.
            if (kpath == 0) return;
            //
            curDirect = "BrProj" + sTmp;

            cadPath = comPath + curDirect;
            // If the folder cannot be created, the failure is only written to the console; the
            // path fields below are still assigned, and later file operations in that folder will
            // fail on their own.
            try
            {
                if (!Directory.Exists(cadPath))
                {
                    Directory.CreateDirectory(cadPath);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The create operation failed.");
            }
            // From here on each path is cadPath plus a backslash and a fixed name, so every file
            // for the current project sits in its own folder.
            fileLine = cadPath + @"\dtm.lin";//контур тин-модели
            fileGeo = cadPath + @"\fgeo.xyz";
            fgeoGeo = cadPath + @"\fgeoGeo.xyz";
            fGeoAll = cadPath + @"\fgeoall.pnt";
            filePoints = cadPath + @"\fpoint.pnt";//курсор (отвесная)
            flineLine = cadPath + @"\fline.pnt";//линейный курсор
            fcalcPoint = cadPath + @"\fcalc.pnt";// расчёт точки врезки
            fileInscr = cadPath + @"\finscr.pnt";
            ftahPoint = cadPath + @"\ftah.pnt";
            fileDifer = cadPath + @"\fdifer.dif";
            fileCheck = cadPath + @"\fcheck.lin";
            fDoubtful = cadPath + @"\fdoubt.lin";
            fileSource = cadPath + @"\fsource.mea";
            fileForm = cadPath + @"\fform.lin";// формуляр
            ferrorNode = cadPath + @"\ferror.nod";
            fpointFile = cadPath + @"\fpoint.add"; //дополнительные точки
            flineFile = cadPath + @"\fline.add"; //дополнительные линии
            fileAero = cadPath + @"\measure.mea"; // измерения (модель)
            aeroStrip = cadPath + @"\strip.fot";
            aeroSource = cadPath + @"\fsource.src";// файл коррекций
            difMeasure = cadPath + @"\difmea.dif";
            fotoStrip = cadPath + @"\fstrip.fot";
            freeBlock = cadPath + @"\frblock.fot";
            fileDoubt = cadPath + @"\fdoubt.dat";
            difModel = cadPath + @"\difmodel.dif";
            difTarget = cadPath + @"\diftarg.dif";
            fotoAero = cadPath + @"\coord.fot";// список координатных файлов
            difStrip = cadPath + @"\difstrip.dif";
            difStrip1 = cadPath + @"\difstrip1.dif";
            difStrip2 = cadPath + @"\difstrip2.dif";
            aerialPhoto = cadPath + @"\fmono.mea";// измерения (фотопланы)
            frelOrient = cadPath + @"\forient.rel";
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
            fileModel = cadPath + @"\fmodel.mod";
            currentGeo = cadPath + @"\curgeo.xyz";
            fileNode = cadPath + @"\fnode.nod";
            flineTopo = cadPath + @"\fline.top";
            fGeoInscr = cadPath + @"\finscr.geo";
            fgeoPoly = cadPath + @"\fgeoPoly.pol";
            fgeoLine = cadPath + @"\geodtm.lin";
            fgeoNode = cadPath + @"\fgeonode.nod";
            filePnt = cadPath + @"\dtm.pnt";//отметки точек
            fileHeight = cadPath + @"\fheight.pnt";//контурообразующие отметки
            filePoly = cadPath + @"\fpoly.pol";//многоугольники
            fsourcePnt = cadPath + @"\fsource.pnt";
            fpointFinal = cadPath + @"\fpoint.fin";
            fVertex = cadPath + @"\fvertex.pnt";
            flineItem = cadPath + @"\fitcoord.itm";
            fileContour = cadPath + @"\fcontrs.lin";//горизонтали
            flineFinal = cadPath + @"\fline.fin"; //линии цифровых моделей
            fpolyFinal = cadPath + @"\fpoly.fin";
            fileDangle = cadPath + @"\fdang.dan";
            fileExter = cadPath + @"\fexter.ext";
            fsourcePoly = cadPath + @"\fsource.pol";
            fileItems = cadPath + @"\fitem.itm";// точки атрибутов
            fileTrian = cadPath + @"\ftriang.tin";//триангуляция
            fileZminzmax = cadPath + @"\fzmizma.dat";
            faddPoly = cadPath + @"\fadd.pol";
            fblockPoly = cadPath + @"\fblock.pol";
            fpolyInter = cadPath + @"\finter.pol";
            fileSplit = cadPath + @"\fsplit.pnt";
            ftmpPoly = cadPath + @"\ftmp.pol";
            ftmpLine = cadPath + @"\ftmp.lin";
            fileInterval = cadPath + @"\finterv.met";//шаг горизонталей
            ftrianTemp = cadPath + @"\ftrian.add";
            fPolyItem = cadPath + @"\fpolyItem.itm";
            fAddInscr = cadPath + @"\finscr.add";
            //-------------------------------- профиль
            fileWell = cadPath + @"\fwell.pnt";
            fWellTre = cadPath + @"\fwelltre.pnt";
            fWellSide = cadPath + @"\fileSide.lin";
            fSideLayer = cadPath + @"\fLayer.lin";
            fProfFull = cadPath + @"\fprFull.lin";
            fProfTemp = cadPath + @"\fprTemp.lin";
            fPolyLayer = cadPath + @"\fpLayer.pol";
            fProfItem = cadPath + @"\fprItem.itm";
            fProfGeo = cadPath + @"\fprGeo.geo";
            fFullText = cadPath + @"\fText.tex";
            fSidePoly = cadPath + @"\fsidePol.lin";
            fTopSide = cadPath + @"\ftopSide.pnt";
            fSymbFull = cadPath + @"\fSymb.smb";
            f700Full = cadPath + @"\f700Full.lin";
            f700Item = cadPath + @"\f700Item.itm";
            f700Text = cadPath + @"\f700Text.tex";
            f700Geo = cadPath + @"\f700Geo.geo";
            f700Poly = cadPath + @"\f700Poly.lin";
            f700Symb = cadPath + @"\f700Symb.smb";
            f700Prof = cadPath + @"\f700Prof.pnt";
            fRadius = cadPath + @"\fradius.rad";
            fTopLine = cadPath + @"\fTop.pnt";
            fPntProf = cadPath + @"\fPntProf.pnt";
            f800Full = cadPath + @"\f800Full.lin";
            f800Poly = cadPath + @"\f800Poly.lin";
            f800Tmp = cadPath + @"\f800Tmp.lin";
            f800Geo = cadPath + @"\f800Geo.geo";
            f800Item = cadPath + @"\f800Item.itm";
            f800Text = cadPath + @"\f800Text.tex";
            f800Layer = cadPath + @"\f800Lay.lin";
            fProfSide = cadPath + @"\fprfSide.lin";
            fileProf = cadPath + @"\fdopProf.add";
            fProfLayer = cadPath + @"\fprLayer.pol";
            fBordSide = cadPath + @"\fbordSide.lin";
            fNetProfile = cadPath + @"\fNetProf.lin";
            fNetSide = cadPath + @"\fNetSide.lin";
            fWaterLevel = cadPath + @"\fWater.lin";
            fWater700 = cadPath + @"\fWat700.lin";
            fWater800 = cadPath + @"\fWat800.lin";
            fRad900 = cadPath + @"\frad900.rad";
            f900Geo = cadPath + @"\f900Geo.geo";
            f900Side = cadPath + @"\f900Side.lin";
            fBord900 = cadPath + @"\fbord900.lin";
            f900Layer = cadPath + @"\f900Layer.pol";
            f900Full = cadPath + @"\f900Full.lin";
            f900Item = cadPath + @"\f900Item.itm";
            f900Text = cadPath + @"\f900Text.tex";
            f900Poly = cadPath + @"\f900Poly.lin";
            f900Symb = cadPath + @"\f900Symb.smb";
            f900Prof = cadPath + @"\f900Prof.pnt";
            fWater900 = cadPath + @"\fWat900.lin";
            fVertLine = cadPath + @"\fVertLine.lin";
            fdistMax = cadPath + @"\fdistMax.dst";
            fTop900 = cadPath + @"\fTop900.pnt";
            fColonka = cadPath + @"\fColonka.lay";
            fpointInscr = cadPath + @"\finscr.pnt";
            fInscrFin = cadPath + @"\finscr.fin";
            f750Geo = cadPath + @"\f750Geo.geo";
            f750Water = cadPath + @"\f750Wat.lin";
            f750Top = cadPath + @"\f750Top.pnt";
            f750Full = cadPath + @"\f750Full.lin";
            f750Side = cadPath + @"\f750Side.lin";
            f750Bord = cadPath + @"\f750Bord.lin";
            f750Poly = cadPath + @"\f750Poly.lin";
            f750Symb = cadPath + @"\f750Symb.smb";
            f750Prof = cadPath + @"\f750Prof.pnt";
            f750Item = cadPath + @"\f750Item.itm";
            f750Text = cadPath + @"\f750Text.tex";
            f750Rad = cadPath + @"\f750Rad.rad";
        }
        /* Загрузка образов полигонов*/
    	public void PolySymbolLoad(string fileSymbPoly, out int kPolySymb, out int hSymbPoly)
    	{
    		kPolySymb = 0;
    		hSymbPoly = 0;
    		if (File.Exists(fileSymbPoly)) {
    			using (var sr = new FileStream(fileSymbPoly, FileMode.Open, FileAccess.Read))
    			using (var br = new BinaryReader(sr))
    		   	{
    		   		try {
    		   			// The header is the record count followed by a symbol height. Each record
    		   			// then holds one string and fifteen Int32 values in a fixed order that
    		   			// PolySymbolCopy reads and writes the same way.
    		   			kPolySymb = br.ReadInt32();
    		   			hSymbPoly = br.ReadInt32();
    		   			// Records are stored from index 1, so each array needs at least kPolySymb
    		   			// + 1 elements.
    		   			for (int i = 1; i <= kPolySymb; i++) {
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
    		   		catch (Exception e) {
    		   				// On a read failure only the count is reset; hSymbPoly keeps any value
    		   				// already read, and array entries filled before the failure stay in
    		   				// place.
    		   				kPolySymb = 0;
    		   				Console.WriteLine("The Read operation failed as expected.");
    		   		}
    		   		finally {
    		   			br.Close();
    		   			sr.Close();
    		   		}
    		   	}
    		}
    	}
        /* Удаление файлов */
        public void FilesRemove()
        {
            // File.Exists returns false for a null path, so any field FilePath never assigned (for
            // example when no project is current) is simply skipped.
            if (File.Exists(fileLine)) { File.Delete(fileLine); }                                    // контуры модели
            if (File.Exists(flineTopo)) { File.Delete(flineTopo); }                                    // линии топо  объектов
    		if (File.Exists(fileNode)) { File.Delete(fileNode); }		// опорные точки
            // fileProcess and fileBorder live under the shared comPath folder, while the other
            // files removed here are in the current project folder.
            if (File.Exists(fileProcess)) { File.Delete(fileProcess); }                                // файл описания текущей задачи
    		if (File.Exists(fpointInscr)) { File.Delete(fpointInscr); }		// открутки (положения надписей угловых точек и отметок точек)
    		if (File.Exists(fInscrFin)) { File.Delete(fInscrFin); }		// надписи угловых точек и отметок точек
            if (File.Exists(fileBorder)) { File.Delete(fileBorder); }                       // рамка
        }
        /* Удаление проекта */
        public void DeleteProject(string curDir)
        {
            if (Directory.Exists(curDir))
            {
                // Only files directly inside curDir are deleted. The non-recursive
                // Directory.Delete below works only when no subdirectories remain, and throws
                // otherwise.
                nameFiles = Directory.GetFiles(curDir);
                if (nameFiles.Length > -1)
                {
                    for (int j = 0; j < nameFiles.Length; j++)
                    {
                        if (File.Exists(nameFiles[j]))
                        {
                            File.Delete(nameFiles[j]);
                        }
                    }
                }
            }
            if (Directory.Exists(curDir))
            {
                Directory.Delete(curDir);
            }
        }
        /* Копирование полигонов*/
    	public void PolySymbolCopy(string fsymbPoly1, string fsymbPoly2)
    	{
    		if (File.Exists(fsymbPoly1)) {
    			int kPolySymb, hSymbPoly;
    			using (var sr = new FileStream(fsymbPoly1, FileMode.Open, FileAccess.Read))
    			using (var br = new BinaryReader(sr))
    			{
    				// The existing target has to be removed first because FileMode.CreateNew
    				// throws when the file already exists.
    				if (File.Exists(fsymbPoly2)) { File.Delete(fsymbPoly2); }
    				using (var swr = new FileStream(fsymbPoly2, FileMode.CreateNew))
    				using (var bwr = new BinaryWriter(swr))
    				{
    					try {
    						// All records are read before any is written, so the target file gets
    						// data only after the whole source has been read.
    						kPolySymb = br.ReadInt32();
    						hSymbPoly = br.ReadInt32();
    						for (int i = 1; i <= kPolySymb; i++) {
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
    						//-----------------
    						bwr.Write(kPolySymb);
    						bwr.Write(hSymbPoly);
    						for (int i = 1; i <= kPolySymb; i++) {
    							bwr.Write(sPolySymb[i]);
    							bwr.Write(npSign1[i]);
    							bwr.Write(xpSign1[i]);
    							bwr.Write(ypSign1[i]);
    							bwr.Write(xpSymb[i]);
    							bwr.Write(ypSymb[i]);
    							bwr.Write(npItem[i]);
    							bwr.Write(xpItem[i]);
    							bwr.Write(ypItem[i]);
    							bwr.Write(xpDescr[i]);
    							bwr.Write(ypDescr[i]);
    							bwr.Write(npSign2[i]);
    							bwr.Write(xpSign2[i]);
    							bwr.Write(ypSign2[i]);
    							bwr.Write(nBackCol[i]);
    							bwr.Write(nOneSymb[i]);
    						}
    					}
    					catch (Exception e) {
    			   			Console.WriteLine("The Read operation failed as expected.");
    			   			// A failure leaves a partial target, which is closed and deleted
    			   			// before the exception is rethrown to the caller; the finally block
    			   			// then closes the streams again.
    			   			bwr.Close(); swr.Close();
    			   			File.Delete(fsymbPoly2);
    			   			throw;
    			   		}
    					finally {
    						br.Close();
    						sr.Close();
    						bwr.Close();
    						swr.Close();
    					}
    				}
    			}
    		}
    	} 
    	/* Копирование линий*/
    	public void LineSymbolCopy(string fsymbLine1, string fsymbLine2)
    	{
    		if (File.Exists(fsymbLine1)) {
    			int kLineSymb, hSymbLine;
    			using (var sr = new FileStream(fsymbLine1, FileMode.Open, FileAccess.Read))
    			using (var br = new BinaryReader(sr))
    			{
    				// The target is deleted first because FileMode.CreateNew will not overwrite an
    				// existing file.
    				if (File.Exists(fsymbLine2)) { File.Delete(fsymbLine2); }
    				using (var swr = new FileStream(fsymbLine2, FileMode.CreateNew))
    				using (var bwr = new BinaryWriter(swr))
    				{
    					try {
    						// Each line record holds a name string, twenty-two Int32 values, an
    						// inscription string, a Double height and two more Int32 values; the
    						// writes below follow that order exactly.
    						kLineSymb = br.ReadInt32();
    						hSymbLine = br.ReadInt32();
    						for (int i = 1; i <= kLineSymb; i++) {
    							sSymbLine[i] = br.ReadString();
    							x1Line[i] = br.ReadInt32();
    							y1Line[i] = br.ReadInt32();
    							x2Line[i] = br.ReadInt32();
    							y2Line[i] = br.ReadInt32();
    							xDescr[i] = br.ReadInt32();
    							yDescr[i] = br.ReadInt32();
    							x1Dens[i] = br.ReadInt32();
    							y1Dens[i] = br.ReadInt32();
    							x1Sign[i] = br.ReadInt32();
    							y1Sign[i] = br.ReadInt32();
    							x2Sign[i] = br.ReadInt32();
    							y2Sign[i] = br.ReadInt32();
    							n1Sign[i] = br.ReadInt32();
    							n2Sign[i] = br.ReadInt32();
    							iStyle1[i] = br.ReadInt32();
    							iStyle2[i] = br.ReadInt32();
    							iWidth1[i] = br.ReadInt32();
    							iWidth2[i] = br.ReadInt32();
    							nColLine[i] = br.ReadInt32();
    							nItem[i] = br.ReadInt32();
    							itemLoc[i] = br.ReadInt32();
    							nBaseSymb[i] = br.ReadInt32();
    							sInscr[i] = br.ReadString();
    							hInscr[i] = br.ReadDouble();
    							iColInscr[i] = br.ReadInt32();
    							iDensity[i] = br.ReadInt32();
    						}
    						//-----------------
    						bwr.Write(kLineSymb);
    						bwr.Write(hSymbLine);
    						for (int i = 1; i <= kLineSymb; i++) {
    							bwr.Write(sSymbLine[i]);
    							bwr.Write(x1Line[i]);
    							bwr.Write(y1Line[i]);
    							bwr.Write(x2Line[i]);
    							bwr.Write(y2Line[i]);
    							bwr.Write(xDescr[i]);
    							bwr.Write(yDescr[i]);
    							bwr.Write(x1Dens[i]);
    							bwr.Write(y1Dens[i]);
    							bwr.Write(x1Sign[i]);
    							bwr.Write(y1Sign[i]);
    							bwr.Write(x2Sign[i]);
    							bwr.Write(y2Sign[i]);
    							bwr.Write(n1Sign[i]);
    							bwr.Write(n2Sign[i]);
    							bwr.Write(iStyle1[i]);
    							bwr.Write(iStyle2[i]);
    							bwr.Write(iWidth1[i]);
    							bwr.Write(iWidth2[i]);
    							bwr.Write(nColLine[i]);
    							bwr.Write(nItem[i]);
    							bwr.Write(itemLoc[i]);
    							bwr.Write(nBaseSymb[i]);
    							bwr.Write(sInscr[i]);
    							bwr.Write(hInscr[i]);
    							bwr.Write(iColInscr[i]);
    							bwr.Write(iDensity[i]);
    						}
    					}
    					catch (Exception e) {
    			   			Console.WriteLine("The Read operation failed as expected.");
    			   			// On failure the partial target is deleted and the exception is passed
    			   			// on, so callers need to handle it.
    			   			bwr.Close(); swr.Close();
    			   			File.Delete(fsymbLine2);
    			   			throw;
    			   		}
    					finally {
    						br.Close();
    						sr.Close();
    						bwr.Close();
    						swr.Close();
    					}
    				}
    			}
    		}
    	} 
    	/* Описание образов для профиля */
    	public void ProfDescription(out int kProfSymb, string[] symbProf,
    	                            int[] nprSign1, int[] nprItem, int[] nprSign2, int[] nprBackCol, int[] nprTxtCol,
    	                            double[] hprFont, string[] sprInscr, double[] kOneProf)
    	{
    		// kProfSymb stays 0 when the size check fails, so callers see no entries in that case.
    		kProfSymb = 0;
    		int nsize = 999999;
    		// nsize goes to BorderPointMerger.stringArray by ref and is checked afterwards; a
    		// value below 9 stops the method with a message before any array is touched.
    		BorderPointMerger.stringArray(symbProf, ref nsize);
    		if (nsize < 9) { MessageBox.Show("Index array DescribeProf"); return; }
    		// Entries are stored at indices 1 to 5 and index 0 is not used. The five entries are
    		// identical except that nprSign1 runs 1 to 5 and nprSign2 runs 95 to 99.
    		symbProf[1] = "User's description"; 	nprSign1[1] = 1;   nprItem[1] = 0; 
    		nprSign2[1] = 95; nprBackCol[1] = 10; nprTxtCol[1] = 0; hprFont[1] = 2; sprInscr[1] = "abcd"; 
    		kOneProf[1] = 5;
    		
    		symbProf[2] = "User's description"; 	nprSign1[2] = 2;   nprItem[2] = 0; 
    		nprSign2[2] = 96; nprBackCol[2] = 10; nprTxtCol[2] = 0; hprFont[2] = 2; sprInscr[2] = "abcd";
    		kOneProf[2] = 5;
    		
    		symbProf[3] = "User's description"; 	nprSign1[3] = 3;   nprItem[3] = 0; 
    		nprSign2[3] = 97; nprBackCol[3] = 10; nprTxtCol[3] = 0; hprFont[3] = 2; sprInscr[3] = "abcd";
    		kOneProf[3] = 5;
    		
    		symbProf[4] = "User's description"; 	nprSign1[4] = 4;   nprItem[4] = 0; 
    		nprSign2[4] = 98; nprBackCol[4] = 10; nprTxtCol[4] = 0; hprFont[4] = 2; sprInscr[4] = "abcd";
    		kOneProf[4] = 5;
    		
    		symbProf[5] = "User's description"; 	nprSign1[5] = 5;   nprItem[5] = 0; 
    		nprSign2[5] = 99; nprBackCol[5] = 10; nprTxtCol[5] = 0; hprFont[5] = 2; sprInscr[5] = "abcd";
    		kOneProf[5] = 5;
    		
    		// The count is set only after all five entries are filled.
    		kProfSymb = 5;
    	}
    	/* Положения образов для профиля */
    	public void ProfSymbCoord(int yBegin, int hSymbol, int kProfSymb, 
    	                          ref int[] xprSign1, ref int[] yprSign1, ref int[] xprSymbol, ref int[] yprSymbol,
    	                          ref int[] xprItem, ref int[] yprItem, ref int[] xprDescr, ref int[] yprDescr,
    	                          ref int[] xprSign2, ref int[] yprSign2)
    	{
    		int j, htemp;
    		// htemp starts one step above yBegin so that the first increment puts row 1 exactly at
    		// yBegin; with yBegin 10 and hSymbol 25, rows land at 10, 35 and 60.
    		htemp = yBegin - hSymbol;
    		int nsize = 999999;
    		BorderPointMerger.intArray(xprSymbol, ref nsize);
    		BorderPointMerger.intArray(yprSymbol, ref nsize);
    		// When the check fails, the method returns before changing any coordinate.
    		if (kProfSymb > nsize) { MessageBox.Show("Index array ProfSymbCoord"); return; }
    		for (j = 1; j <= kProfSymb; j++) {
    			htemp += hSymbol;
    			// Each row uses the same fixed x columns (5, 30, 80, 120, 275) and one shared y
    			// value for its five elements.
    			xprSign1[j] = 5; yprSign1[j] = htemp;
    			xprSymbol[j] = 30; yprSymbol[j] = htemp;
    			xprItem[j] = 80; yprItem[j] = htemp;
    			xprDescr[j] = 120; yprDescr[j] = htemp;
    			xprSign2[j] = 275; yprSign2[j] = htemp;
    		}
    	}
    	/* Запись образов  */
    	public void ProfSymbolKeep(int kProfSymb, string fileSymbProf, int hSymbProf)
    	{
    		int j;
    		// The old file is deleted first because FileMode.CreateNew throws when the file
    		// exists; there is no catch here, so write errors reach the caller.
    		if (File.Exists(fileSymbProf)) { File.Delete(fileSymbProf); }
    		using (var sr = new FileStream(fileSymbProf, FileMode.CreateNew))
    		using (var bw = new BinaryWriter(sr))
    		{
    			bw.Write(kProfSymb);
    			bw.Write(hSymbProf);
    			for (j = 1; j <= kProfSymb; j++) {
    				// Every record's inscription is replaced with "abcd" before it is written, so
    				// whatever was in sprInscr is lost both in the file and in the array.
    				sprInscr[j] = "abcd";
    				// Record layout: name string, fifteen Int32 values, font height Double,
    				// inscription string, then kOneProf Double. ProfSymbolLoad reads them in this
    				// same order.
    				bw.Write(sProfSymb[j]);
    				bw.Write(nprSign1[j]); bw.Write(xprSign1[j]); bw.Write(yprSign1[j]); bw.Write(xprSymb[j]);
    				bw.Write(yprSymb[j]); bw.Write(nprItem[j]); bw.Write(xprItem[j]); bw.Write(yprItem[j]);
    				bw.Write(xprDescr[j]); bw.Write(yprDescr[j]); bw.Write(nprSign2[j]); bw.Write(xprSign2[j]); bw.Write(yprSign2[j]);
    				bw.Write(nprBackCol[j]); bw.Write(nprTxtCol[j]); bw.Write(hprFont[j]);
    				bw.Write(sprInscr[j]); bw.Write(kOneProf[j]);
    			}
    		}
    	}
    	/* Чтение образов  */
    	public void ProfSymbolLoad(ref int kProfSymb, string fileSymbProf, out int hSymbProf)
    	{
    		hSymbProf = 0;
    		if (File.Exists(fileSymbProf)) {
    			using (var sr = new FileStream(fileSymbProf, FileMode.Open, FileAccess.Read))
    			using (var br = new BinaryReader(sr))
    		   	{
    		   		try {
    		   			kProfSymb = br.ReadInt32();
    		   			hSymbProf = br.ReadInt32();
    		   			// Records load into the shared arrays from index 1; after a failure,
    		   			// entries already read stay in those arrays even though the count is
    		   			// reset.
    		   			for (int i = 1; i <= kProfSymb; i++) {
    		   				sProfSymb[i] = br.ReadString();
    		   				nprSign1[i] = br.ReadInt32();
    		   				xprSign1[i] = br.ReadInt32();
    		   				yprSign1[i] = br.ReadInt32();
    		   				xprSymb[i] = br.ReadInt32();
    		   				yprSymb[i] = br.ReadInt32();
    		   				nprItem[i] = br.ReadInt32();
    		   				xprItem[i] = br.ReadInt32();
    		   				yprItem[i] = br.ReadInt32();
    		   				xprDescr[i] = br.ReadInt32();
    		   				yprDescr[i] = br.ReadInt32();
    		   				nprSign2[i] = br.ReadInt32();
    		   				xprSign2[i] = br.ReadInt32();
    		   				yprSign2[i] = br.ReadInt32();
    		   				nprBackCol[i] = br.ReadInt32();
    		   				nprTxtCol[i] = br.ReadInt32();
    		   				hprFont[i] = br.ReadDouble();
    		   				sprInscr[i] = br.ReadString();
    		   				kOneProf[i] = br.ReadDouble();
    		   			}
    		   		}
    		   		catch (Exception e) {
    			   		kProfSymb = 0;
    			   		Console.WriteLine("The Read operation failed as expected.");
    			   	}
    		   		finally {
    		   			br.Close();
    		   			sr.Close();
    		   		}
    		   	}
    		}
    	}
    	/* Перераспределение координат образов  */
    	public void ChangeProfCoord(int yBegin, int hSymbol, int kProfSymb, 
    	                            ref int[] xprSign1, ref int[] yprSign1, ref int[] xprSymbol, ref int[] yprSymbol,
    	                            ref int[] xprItem, ref int[] yprItem, ref int[] xprDescr, ref int[] yprDescr,
    	                            ref int[] xprSign2, ref int[] yprSign2)
    	{
    		int j, htemp, nsize;
    		// As in ProfSymbCoord, starting one step above yBegin puts the first restacked row at
    		// yBegin.
    		htemp = yBegin - hSymbol;
    		nsize = 999999;
    		BorderPointMerger.intArray(xprSymbol, ref nsize);
    		BorderPointMerger.intArray(yprSymbol, ref nsize);
    		if (kProfSymb > nsize) { MessageBox.Show("Index array PolySymbCoord"); return; }
    		for (j = 1; j <= kProfSymb; j++) {
    			// Entries left of x 300 are renumbered in index order. For example, with xprSign1
    			// of 5, 305, 5, yBegin 10 and hSymbol 20, entries 1 and 3 get y 10 and 30.
    			if (xprSign1[j] < 300) {
    				htemp += hSymbol;
    				yprSign1[j] = htemp;
    				yprSymbol[j] = htemp;
    				yprItem[j] = htemp;
    				yprDescr[j] = htemp;
    				yprSign2[j] = htemp;
    			}
    		}
    		// вторая часть
    		htemp = yBegin - hSymbol;
    		for (j = 1; j <= kProfSymb; j++) {
    			if (xprSign1[j] > 300) {
    				htemp += hSymbol;
    				yprSign1[j] = htemp;
    				yprSymbol[j] = htemp;
    				yprItem[j] = htemp;
    				yprDescr[j] = htemp;
    				yprSign2[j] = htemp;
    			}
    		}
    	}
    }
}
