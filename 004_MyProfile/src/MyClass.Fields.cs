/*
 * Holds the shared working state of MyClass: file-name strings and many fixed-length arrays that
 * other parts of this partial class can read and write. Every field is per instance and most are
 * public, so any code holding the object can change them. All values come from field initializers,
 * which run for each new instance before any constructor body. Strings start as empty, numeric
 * arrays start zeroed, and string, brush and pen arrays start with null elements. Each array
 * length is a fixed capacity: an index at or past it throws IndexOutOfRangeException rather than
 * growing the array.
 */
using System.Drawing;

namespace MyProfile
{
    public partial class MyClass
    {
        //Tabl for geo
        //напоминание преременной
        private string sTemp = "";

        /// <summary>
        /// Unlike sTemp just above, which is private, this field is public. Both start as empty
        /// strings, not null.
        /// </summary>
        public string sTmp = "";

        //пи
        public double pi = 3.1415926;

        //путь к приложению
        public string cadPath = "";

        //имя файла символов
        public string tmpStr = "";
        /// <summary>
        /// Starts as an empty string like every path string here. Concatenating it before
        /// assignment adds nothing to the result.
        /// </summary>
        public string tmpSymb = "";

        //рабочая директория
        public string fAllProj = "";
        //имя файла проекта + расширения
        public string curProject = "";
        //текущая директория
        public string curDirect = "";
        //путь к приложению
        public string comPath = "";

        //полное имя
        public string fileProj = "";
        /// <summary>
        /// The file-name fields from here on all start as "" rather than null. Length, Trim or
        /// Equals can be called on them before assignment without a NullReferenceException. An
        /// empty value still names no file, and Path.Combine(path, "") returns path unchanged.
        /// </summary>
        public string comDirect = "";
        public string fileAdd = "";
        public string fsymbPnt = "";
        public string fsymbLine = "";
        public string fsymbPoly = "";
        public string fileLine = "";
        public string flineTopo = "";
        public string fileNode = "";
        public string fileProcess = "";
        public string fitemLine = "";
        public string fitemPoly = "";
        public string fPntLine = "";
        public string fPolyItem = "";

        //базовый символ точек
        public int hSymbProf = 30;

        //базовый символ полигонов
        public int hSymbPoly = 30;

        /// <summary>
        /// The point, line and polygon pixel names are three independent fields. Assigning one
        /// leaves the other two as they were.
        /// </summary>
        public string fPointPixel = "";
        public string fLinePixel = "";
        public string fPolyPixel = "";
        public string fpointInscr = "";
        public string fInscrFin = "";
        public string fAddInscr = "";
        public string fileBorder = "";
        //папка ..\Sdisp\PlanGrafSimb
        public string pathSymbol = "";
        public string fsymbProf = "";
        public string fitemProf = "";
        public string filePixel = "";
        public string filePnt = "";
        public string fileHeight = "";
        public string filePoly = "";
        public string fsourcePnt = "";
        public string fpointFinal = "";
        public string fVertex = "";
        public string flineItem = "";
        public string fileContour = "";
        public string flineFinal = "";
        public string fpolyFinal = "";
        public string fileDangle = "";
        public string fileExter = "";
        public string fsourcePoly = "";
        public string fileItems = "";
        public string fileToler = "";
        public string fileTrian = "";
        public string fileZminzmax = "";
        public string faddPoly = "";
        public string fblockPoly = "";
        public string fpolyInter = "";
        public string fileSplit = "";
        public string ftmpPoly = "";
        public string ftmpLine = "";
        public string fileInterval = "";
        public string ftrianTemp = "";
        public string fileControl = "";
        public string fileWell = "";
        public string fWellTre = "";
        public string fWellSide = "";

        /// <summary>
        /// Kept as its own field. Its value is not derived from fWellSide or the other well names
        /// beside it.
        /// </summary>
        public string fSideLayer = "";

        public string fProfFull = "";
        public string fProfTemp = "";
        public string fPolyLayer = "";
        public string fProfItem = "";
        public string fProfGeo = "";
        public string fFullText = "";
        public string fSidePoly = "";
        public string fTopSide = "";
        public string fSymbFull = "";
        /// <summary>
        /// The 700, 800, 900 and 750 groups below repeat similar suffixes such as Full, Item, Text,
        /// Geo, Poly, Symb and Prof. Each name is a separate field, so setting one group's value
        /// never changes its counterpart in another group.
        /// </summary>
        public string f700Full = "";
        public string f700Item = "";
        public string f700Text = "";
        public string f700Geo = "";
        public string f700Poly = "";
        public string f700Symb = "";
        public string f700Prof = "";
        public string fRadius = "";
        public string fTopLine = "";
        public string fPntProf = "";

        public string f800Full = "";
        public string f800Poly = "";
        public string f800Tmp = "";
        public string f800Geo = "";
        public string f800Item = "";
        public string f800Text = "";
        public string f800Layer = "";
        public string fProfSide = "";

        public string fileProf = "";
        public string fProfLayer = "";
        public string fBordSide = "";
        public string fNetProfile = "";
        public string fNetSide = "";
        public string fArchive = "";
        public string fWaterLevel = "";
        public string fWater700 = "";
        public string fWater800 = "";
        public string fArchLayer = "";

        public string fRad900 = "";
        public string f900Geo = "";
        public string f900Side = "";
        public string fBord900 = "";
        public string f900Layer = "";
        public string f900Full = "";
        public string f900Item = "";
        public string f900Text = "";
        public string f900Poly = "";
        public string f900Symb = "";
        public string f900Prof = "";
        public string fTop900 = "";
        public string fWater900 = "";
        public string fVertLine = "";
        public string fdistMax = "";
        public string fColonka = "";

        public string f750Geo = "";
        public string f750Water = "";
        public string f750Top = "";
        public string f750Full = "";
        public string f750Side = "";
        public string f750Bord = "";
        public string f750Poly = "";
        public string f750Symb = "";
        public string f750Prof = "";
        public string f750Item = "";
        public string f750Text = "";
        public string f750Rad = "";

        /// <summary>
        /// Starts empty, so a check such as fProblem.Length == 0 is true until a name is stored.
        /// </summary>
        public string fProblem = "";

        /// <summary>
        /// The geo names here and the research names below are plain strings. Nothing links them,
        /// so each must be assigned on its own.
        /// </summary>
        public string fileGeo = "";
        public string fgeoGeo = "";
        public string fGeoInscr = "";
        public string fGeoAll = "";

        public string filePoints = "";
        public string flineLine = "";

        //points
        public string fcalcPoint = "";
        public string fileInscr = "";

        //high precision points
        public string ftahPoint = "";

        //research dop teh
        public string fileDifer = "";
        public string fileCheck = "";
        public string fDoubtful = "";

        //research source
        public string fileSource = "";

        //research judgment
        public string fileForm = "";

        //errornodes
        public string ferrorNode = "";

        //addfiles
        public string faddFile = "";

        //fileline
        public string flineFile = "";

        //filepoint
        public string fpointFile = "";

        //for connection_sol линейность объектов к полигонам
        public string fgeoPoly = "";
        /// <summary>
        /// fgeoPoly, fgeoNode and fgeoLine are three independent names. An empty one still compares
        /// unequal to null.
        /// </summary>
        public string fgeoNode = "";
        public string fgeoLine = "";

        //application general_block № фотомодели
        //генерал блок блок
        public string aeroBlock = "";

        //application PassportSettlement параметры камер
        public string fstoreCam = "";

        //application get_archivDataEx5 ориентир фотограм
        public string fbaseOrient = "";
        /// <summary>
        /// fbaseOrient, fbaseDtm, fstoreGeo and fileAero each start empty and are set
        /// independently.
        /// </summary>
        public string fbaseDtm = "";
        public string fstoreGeo = "";
        public string fileAero = "";

        //LAMA
        public string difMeasure = "";
        /// <summary>
        /// The strip, block, model and photo names from here to currentGeo are all independent
        /// strings with "" as their initial value.
        /// </summary>
        public string fotoStrip = "";
        public string freeBlock = "";
        public string difTarget = "";
        public string difModel = "";
        public string fileDoubt = "";
        public string aeroStrip = "";
        public string aeroSource = "";
        public string fotoAero = "";
        public string difStrip = "";
        public string difStrip1 = "";
        public string difStrip2 = "";
        public string aerialPhoto = "";
        public string frelOrient = "";

        public string curControl = "";
        public string difControl = "";

        public string monoPhoto = "";

        public string fallGeo = "";

        public string modRelative = "";
        public string fotoModel = "";
        public string modelPhoto = "";
        public string fGeoModel = "";
        public string stereoModel = "";
        public string modelStrip = "";
        public string fileModel = "";

        //номер в геодезическом файле
        public string currentGeo = "";

        /// <summary>
        /// Four int arrays of 1000 elements each, all zeroed. A 1000-element int array takes 4000
        /// bytes, well under the 85000-byte size at which .NET places an array on the large object
        /// heap.
        /// </summary>
        public int[] numRec = new int[1000];
        public int[] heiSymb = new int[1000];
        public int[] numbUser = new int[1000];
        public int[] numLong = new int[1000];

        //символы линий pSymbLine
        //число линейных объектов во всех классификаторах
        public string[] sSymbLine = new string[200];
        /// <summary>
        /// The line-symbol coordinates are split into separate x and y int arrays of 200 elements,
        /// the same length as sSymbLine. An index from 0 to 199 is in range for every array in this
        /// block. Nothing in the types ties x1 to y1 or x2 to y2.
        /// </summary>
        public int[] x1Line = new int[200];
        public int[] y1Line = new int[200];
        public int[] x2Line = new int[200];
        public int[] y2Line = new int[200];
        public int[] xDescr = new int[200];
        public int[] yDescr = new int[200];
        public int[] x1Dens = new int[200];
        public int[] y1Dens = new int[200];
        public int[] x1Sign = new int[200];
        public int[] y1Sign = new int[200];
        public int[] x2Sign = new int[200];
        public int[] y2Sign = new int[200];
        public int[] n1Sign = new int[200];
        public int[] n2Sign = new int[200];
        public int[] nColLine = new int[200];

        //число изобразительных объектов во всех классификаторах pColorItm
        //число вводимых классификаторов
        public int[] nItem = new int[200];

        /// <summary>
        /// nColorItm, iWidth1 and iWidth2 hold 9610 elements, but iStyle1, iStyle2, itemLoc and
        /// nBaseSymb hold 200. Index 500 works in iWidth1 but throws in iStyle1.
        /// </summary>
        public int[] nColorItm = new int[9610];
        public int[] iWidth1 = new int[9610];
        public int[] iWidth2 = new int[9610];
        public int[] iStyle1 = new int[200];
        public int[] iStyle2 = new int[200];
        public int[] itemLoc = new int[200];
        public int[] nBaseSymb = new int[200];

        //точки pSymbPnt
        //выбор номера строки паспорта объекта
        public string[] sInscr = new string[200];

        /// <summary>
        /// hInscr is double while its neighbours are int, so heights can carry fractions. Its 200
        /// slots match sInscr in length, and unassigned sInscr elements are null rather than empty.
        /// </summary>
        public double[] hInscr = new double[200];
        public int[] iColInscr = new int[200];

        /// <summary>
        /// Every slot starts at 0. A density read before being set returns zero, which cannot be
        /// told apart from a stored zero.
        /// </summary>
        public int[] iDensity = new int[200];
        //полигоны
        public string[] sPolySymb = new string[200];

        //npSign1(npolSymb), xpSign1(xpolSymb), ypSign1(ypolSymb),
        public int[] npSign1 = new int[200];

        /// <summary>
        /// The polygon-symbol arrays in this block and the following ones hold 200 elements, like
        /// sPolySymb. The exceptions are np1Sign and np2Sign below.
        /// </summary>
        public int[] xpSign1 = new int[200];
        public int[] ypSign1 = new int[200];

        //xPolSymb(xpSymb), yPolSymb(ypSymb),
        public int[] xpSymb = new int[200];

        public int[] ypSymb = new int[200];

        //npItem, xpItem, ypItem, xpDescr, ypDescr,
        public int[] npItem = new int[200];

        public int[] xpItem = new int[200];
        public int[] ypItem = new int[200];
        public int[] xpDescr = new int[200];
        public int[] ypDescr = new int[200];

        //npSign2, xpSign2, ypSign2, npBaseSymb, np1Sign, np2Sign, nBackCol;
        public int[] npSign2 = new int[200];

        public int[] xpSign2 = new int[200];
        public int[] ypSign2 = new int[200];
        public int[] npBaseSymb = new int[200];
        /// <summary>
        /// np1Sign and np2Sign hold 500 elements, more than the 200 of the polygon-symbol arrays
        /// around them. Indices 200 to 499 exist only in these two.
        /// </summary>
        public int[] np1Sign = new int[500];
        public int[] np2Sign = new int[500];
        public int[] nBackCol = new int[200];

        //nOneSymb, nVert, nameVert, xVert, yVert;
        public int[] nOneSymb = new int[200];

        /// <summary>
        /// nVert, nameVert, xVert and yVert share 10000 slots, as does zVert further down. Each
        /// double array takes 80000 bytes, just under the 85000-byte large object heap threshold.
        /// </summary>
        public int[] nVert = new int[10000];
        public string[] nameVert = new string[10000];
        public double[] xVert = new double[10000];
        public double[] yVert = new double[10000];

        //pictures
        public int[] ixPix = new int[1000];
        /// <summary>
        /// ixPix and iyPix hold 1000 ints, while the double arrays x1Pix to y2Pix that follow hold
        /// 9610. An index above 999 fits the doubles but not these two.
        /// </summary>
        public int[] iyPix = new int[1000];
        public double[] x1Pix = new double[9610];
        public double[] y1Pix = new double[9610];
        public double[] x2Pix = new double[9610];
        public double[] y2Pix = new double[9610];
        /// <summary>
        /// Three int work arrays of 100000 elements. Each takes 400000 bytes on the large object
        /// heap, and all three are allocated for every instance at construction.
        /// </summary>
        public int[] nWork = new int[100000];
        public int[] nWork1 = new int[100000];
        public int[] nWork2 = new int[100000];
        public double[] xSqu = new double[9610];
        public double[] ySqu = new double[9610];
        public int[] numCol = new int[9610];
        public int[] ixSqu = new int[9610];
        public int[] iySqu = new int[9610];
        public int[] nColor = new int[9610];
        public int[] nDat = new int[9610];
        public double[] xCell = new double[9610];
        public double[] yCell = new double[9610];
        /// <summary>
        /// xSpot and ySpot hold 200000 doubles each, 1.6 MB apiece, while xAngel and yAngel hold
        /// 50000. A shared index above 49999 is valid only for the first pair.
        /// </summary>
        public double[] xSpot = new double[200000];
        public double[] ySpot = new double[200000];
        public double[] xAngel = new double[50000];
        public double[] yAngel = new double[50000];
        public double[] xDat = new double[9610];
        public double[] yDat = new double[9610];

        //symbProf
        public string[] sProfSymb = new string[400];

        /// <summary>
        /// The profile-symbol arrays from here through spInscr hold 400 elements, twice the 200 of
        /// the plan symbol arrays above. One index bound cannot serve both sets beyond 199.
        /// </summary>
        public int[] nprSign1 = new int[400];
        public int[] xprSign1 = new int[400];
        public int[] yprSign1 = new int[400];
        public int[] xprSymb = new int[400];
        public int[] yprSymb = new int[400];

        public int[] nprItem = new int[400];
        public int[] xprItem = new int[400];
        public int[] yprItem = new int[400];
        public int[] xprDescr = new int[400];
        public int[] yprDescr = new int[400];
        public int[] nprSign2 = new int[400];
        public int[] xprSign2 = new int[400];
        public int[] yprSign2 = new int[400];
        public int[] nprBackCol = new int[400];
        public int[] nprTxtCol = new int[400];
        //hprFont, sprInscr;
        public double[] hprFont = new double[400];

        /// <summary>
        /// Elements start null. Code that compares or measures an entry must allow for slots that
        /// were never assigned.
        /// </summary>
        public string[] sprInscr = new string[400];
        //kOneProf, hItemProf,nParc, xParc, yParc,npTxtCol, hpFont, spInscr;
        public double[] kOneProf = new double[400];

        public int[] hItemProf = new int[400];

        /// <summary>
        /// nParc, xParc and yParc hold 200000, far more than the 400 of the profile arrays around
        /// them. The int array takes 800000 bytes and each double array 1.6 MB.
        /// </summary>
        public int[] nParc = new int[200000];
        public double[] xParc = new double[200000];
        public double[] yParc = new double[200000];
        public int[] npTxtCol = new int[400];
        public double[] hpFont = new double[400];

        public string[] spInscr = new string[400];

        //PKLayout
        public int[] hItemPoly = new int[200];

        public int[] hItemLine = new int[200];

        /// <summary>
        /// ihSymb holds 2000 elements, ten times hItemPoly and hItemLine. Its length matches theirs
        /// only for indices up to 199.
        /// </summary>
        public int[] ihSymb = new int[2000];

        //pGeoSave
        public string[] nameGeo = new string[15000];

        /// <summary>
        /// xGeo, yGeo and zGeo match nameGeo at 15000 slots. Doubles default to 0.0, so an unfilled
        /// slot reads as the point (0, 0, 0) and cannot be told apart by value from a real origin
        /// point.
        /// </summary>
        public double[] xGeo = new double[15000];
        public double[] yGeo = new double[15000];
        public double[] zGeo = new double[15000];

        //pAveraPoint2
        public string[] namePnt1 = new string[2000];

        /// <summary>
        /// These form two point sets of 2000 entries: namePnt1/xPnt1/yPnt1/zPnt1 and
        /// namePnt2/xPnt2/yPnt2/zPnt2. distAver, horAver and verAver are the same length, so an
        /// index from 0 to 1999 is in range across all eleven arrays.
        /// </summary>
        public double[] xPnt1 = new double[2000];
        public double[] yPnt1 = new double[2000];
        public double[] zPnt1 = new double[2000];

        public string[] namePnt2 = new string[2000];
        public double[] xPnt2 = new double[2000];

        public double[] yPnt2 = new double[2000];

        public double[] zPnt2 = new double[2000];
        public double[] distAver = new double[2000];

        public double[] horAver = new double[2000];

        public double[] verAver = new double[2000];

        //pLineGeoSave
        public int[] kGin = new int[1000];

        /// <summary>
        /// xLineGeo and yLineGeo share 1000 slots with kGin.
        /// </summary>
        public double[] xLineGeo = new double[1000];
        public double[] yLineGeo = new double[1000];

        //pGeoLayout
        public int[] kGeo1 = new int[1000];

        public int[] kGeo2 = new int[1000];

        /// <summary>
        /// iCode1 holds 15000 elements, matching the nameGeo block rather than the 1000 of kGeo1
        /// and kGeo2 just above it.
        /// </summary>
        public int[] iCode1 = new int[15000];

        //pDoubtfulPoint2
        public double[] rRadGeo = new double[1000];

        /// <summary>
        /// rRadGeo, xRadGeo and yRadGeo have 1000 slots. xGeoInscr, yGeoInscr, iHorVerGeo and
        /// nGeoCode below have 15000, the same as nameGeo.
        /// </summary>
        public double[] xRadGeo = new double[1000];
        public double[] yRadGeo = new double[1000];

        public double[] xGeoInscr = new double[15000];

        public double[] yGeoInscr = new double[15000];

        public int[] iHorVerGeo = new int[15000];

        //nSymbGeo2;
        public int[] nGeoCode = new int[15000];

        //pDopPoint2
        public string[] nameDop = new string[200000];

        //pNodeGeoSave
        public double[] DopX = new double[200000];
        /// <summary>
        /// nameDop, DopX, DopY and DopZ share 200000 slots. The string array holds only references,
        /// 1.6 MB in a 64-bit process, and each element is null until assigned.
        /// </summary>
        public double[] DopY = new double[200000];

        public double[] DopZ = new double[200000];

        //pErrorNodeGeoSave
        public string[] nameNode = new string[20000];

        /// <summary>
        /// xNode and yNode hold 20000 entries like nameNode, but zNode holds only 2000. Indices
        /// 2000 to 19999 exist for name, x and y but not z, and writing zNode[2000] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public double[] xNode = new double[20000];
        public double[] yNode = new double[20000];

        public double[] zNode = new double[2000];
        //pAdditionalPoint

        public string[] nameAdd = new string[200000];

        /// <summary>
        /// xAdd, yAdd and zAdd share 200000 slots with nameAdd.
        /// </summary>
        public double[] xAdd = new double[200000];
        public double[] yAdd = new double[200000];

        public double[] zAdd = new double[200000];
        //pFinalPoint

        public string[] nameFin = new string[25000];
        /// <summary>
        /// nameFin and zFin hold 25000 entries and FinalLineX and FinalLineY hold 200000.
        /// xPntInscr, yPntInscr and InscriptionHorVerFlags below hold 11000. These are three
        /// separate capacities, not one shared bound.
        /// </summary>
        public double[] FinalLineX = new double[200000];

        public double[] FinalLineY = new double[200000];

        public double[] zFin = new double[25000];
        public double[] xPntInscr = new double[11000];

        public double[] yPntInscr = new double[11000];

        public int[] InscriptionHorVerFlags = new int[11000];

        //pHighPrecisionPoint pHighAdditionalPoint
        public string[] nameTah = new string[25000];

        /// <summary>
        /// The high-precision block, nameTah through iHorVerTah, keeps one capacity of 25000 across
        /// all eight arrays. A single index range from 0 to 24999 covers name, coordinates, nTah1
        /// and inscription position.
        /// </summary>
        public double[] xTah = new double[25000];
        public double[] yTah = new double[25000];

        public double[] zTah = new double[25000];
        public int[] nTah1 = new int[25000];
        public double[] xTahInscr = new double[25000];

        public double[] yTahInscr = new double[25000];

        public int[] iHorVerTah = new int[25000];

        //pDopTransfer
        public string[] n1Pnt = new string[2000];

        /// <summary>
        /// n1Pnt and n2Pnt give two names per index. The difference arrays distDif through verZero
        /// beside them are also 2000 long.
        /// </summary>
        public string[] n2Pnt = new string[2000];
        public double[] distDif = new double[2000];

        public double[] horDif = new double[2000];

        public double[] verDif = new double[2000];
        public double[] dhDif = new double[2000];

        public double[] verZero = new double[2000];

        //pGeoDopPointResearch
        public string[] sGeoDop1 = new string[15000];

        /// <summary>
        /// There are two coordinate sets, suffixed 1 and 2, each with a name array and x, y, z
        /// arrays of 15000. Each double array takes 120000 bytes, above the 85000-byte large object
        /// heap threshold.
        /// </summary>
        public double[] xGeoDop1 = new double[15000];
        public double[] yGeoDop1 = new double[15000];

        public double[] zGeoDop1 = new double[15000];
        public string[] sGeoDop2 = new string[15000];

        public double[] xGeoDop2 = new double[15000];
        public double[] yGeoDop2 = new double[15000];

        public double[] zGeoDop2 = new double[15000];

        //pDifPointResearch pOudtfulPointResearch
        public string[] n1Check = new string[2000];

        /// <summary>
        /// distCheck matches n1Check at 2000 slots, but nCode2 holds 11000 and indLine 15000. The
        /// three lengths are all different.
        /// </summary>
        public double[] distCheck = new double[2000];

        public int[] nCode2 = new int[11000];

        public int[] indLine = new int[15000];

        //pStatSave
        public string[] nameStat = new string[10000];

        /// <summary>
        /// nameStat, numStat and hStat hold 10000 entries, while xStat, yStat and zStat hold only
        /// 1000. A station index above 999 can carry a name, number and height but no coordinates
        /// in these arrays.
        /// </summary>
        public int[] numStat = new int[10000];
        public double[] hStat = new double[10000];
        public double[] xStat = new double[1000];
        public double[] yStat = new double[1000];

        public double[] zStat = new double[1000];

        //pStationPoint
        public string[] strMeas = new string[50000];

        //pLineGeoPoint
        public int[] indTwo = new int[15000];

        //pAveragePoint pCalPoint
        public string[] namePnt = new string[11000];

        /// <summary>
        /// namePnt holds 11000 entries, while circPnt and the distPnt, horPnt, verPnt and vizPnt
        /// arrays after it hold 2000.
        /// </summary>
        public string[] circPnt = new string[2000];
        public double[] distPnt = new double[2000];

        public double[] horPnt = new double[2000];
        public double[] verPnt = new double[2000];
        public double[] vizPnt = new double[2000];

        //pDeletStation
        public string[] statDel = new string[1000];

        //pDopProsess1
        public string[] n1Aver = new string[15000];

        /// <summary>
        /// Most averaging arrays here hold 15000 entries, but azim holds 2000. The names come in
        /// paired arrays: n1/n2Aver, name1/name2Aver and n1/n2Middle.
        /// </summary>
        public string[] n2Aver = new string[15000];
        public double[] hAver = new double[15000];

        public string[] name1Aver = new string[15000];
        public string[] name2Aver = new string[15000];

        public double[] dzAver = new double[15000];

        public string[] n1Middle = new string[15000];
        public string[] n2Middle = new string[15000];

        public double[] hMiddle = new double[15000];

        public double[] azim = new double[2000];

        public double[] distDop = new double[15000];
        public double[] horDop = new double[15000];

        //get0_point
        public string[] nameZero = new string[10000];

        /// <summary>
        /// numZero matches nameZero at 10000. Its elements start at 0, which is indistinguishable
        /// from a stored zero.
        /// </summary>
        public int[] numZero = new int[10000];

        //staticWorkHorPrcP
        public double[] x1Pnt = new double[2000];

        /// <summary>
        /// These are two coordinate triples of 2000 entries each, x1Pnt/y1Pnt/z1Pnt and
        /// x2Pnt/y2Pnt/z2Pnt.
        /// </summary>
        public double[] y1Pnt = new double[2000];
        public double[] z1Pnt = new double[2000];

        public double[] x2Pnt = new double[2000];
        public double[] y2Pnt = new double[2000];
        public double[] z2Pnt = new double[2000];

        //kt,xPnt,yPnt,zPnt,;
        public int[] WellPointCount = new int[20000];

        /// <summary>
        /// WellPointCount holds 20000 ints, while PointX, PointY and PointZ hold 11000 doubles, the
        /// same length as nCode1 below.
        /// </summary>
        public double[] PointX = new double[11000];
        public double[] PointY = new double[11000];
        public double[] PointZ = new double[11000];

        //pGeoInscr
        public int[] nCode1 = new int[11000];

        //pGeoLine
        public int[] LineStartIndex = new int[20000];

        /// <summary>
        /// LineStartIndex and LineEndIndex are int arrays of 20000. An int can hold any index of
        /// the 200000-element arrays, the largest length declared in this class.
        /// </summary>
        public int[] LineEndIndex = new int[20000];

        //pDopLink1
        public double[] revDop = new double[15000];

        public double[] dhDop = new double[15000];
        public double[] azDop = new double[15000];

        //pDifLink1
        public double[] distAdd = new double[2000];

        public double[] horAdd = new double[2000];

        public double[] revAdd = new double[2000];
        public double[] dhAdd = new double[2000];

        public double[] azAdd = new double[2000];

        /// <summary>
        /// angDop holds 15000, like revDop, dhDop and azDop, not like the 2000-slot distAdd group
        /// directly above it.
        /// </summary>
        public double[] angDop = new double[15000];

        //pFindNumberPntInscr
        public int[] nUniq = new int[20000];

        /// <summary>
        /// Four double work arrays of 200000 entries. Together they take 6.4 MB, allocated for each
        /// instance at construction.
        /// </summary>
        public double[] xWork1 = new double[200000];
        public double[] yWork1 = new double[200000];
        public double[] xWork2 = new double[200000];
        public double[] yWork2 = new double[200000];
        public int[] nCodeLine = new int[15000];

        //pGeneralBlockParameters
        public string[] blockName = new string[150000];

        /// <summary>
        /// blockName and its x, y, z arrays hold 150000 entries, a length no other block in this
        /// class uses.
        /// </summary>
        public double[] xBlock = new double[150000];
        public double[] yBlock = new double[150000];
        public double[] zBlock = new double[150000];

        //pTargetBlockCoordinates
        public string[] tarName = new string[15000];

        public double[] xTar = new double[15000];

        public double[] yTar = new double[15000];

        public double[] zTar = new double[15000];

        //pToleranceSave
        public double[] sumTol = new double[10];

        /// <summary>
        /// The tolerance arrays are the smallest here at 10 entries each, so index 10 already
        /// throws.
        /// </summary>
        public double[] tolDx = new double[10];
        public double[] tolDy = new double[10];
        public double[] tolDz = new double[10];

        //pModelByStrip
        public int[] kModelStrip = new int[15000];

        //pPopupStore
        public long[] numCamera = new long[15000];

        /// <summary>
        /// numCamera, declared just above, is long, so values beyond int.MaxValue (2147483647) fit
        /// in it. It shares 15000 slots with pntName, xLeft, yLeft, xRight and yRight.
        /// </summary>
        public string[] pntName = new string[15000];

        public double[] xLeft = new double[15000];
        public double[] yLeft = new double[15000];
        public double[] xRight = new double[15000];
        public double[] yRight = new double[15000];

        //pCameraStorage
        public long[] numCam = new long[10];

        /// <summary>
        /// numCam, nameCam, focCam, xoCam, yoCam, markCam, dstrCam, nMark, xMark and yMark all have
        /// 10 elements. An index from 0 to 9 is in range for each of these ten arrays.
        /// </summary>
        public string[] nameCam = new string[10];

        public double[] focCam = new double[10];
        public double[] xoCam = new double[10];
        public double[] yoCam = new double[10];
        public int[] markCam = new int[10];

        public int[] dstrCam = new int[10];
        public int[] nMark = new int[10];

        public double[] xMark = new double[10];
        public double[] yMark = new double[10];

        //pModelSettings
        public long[] numModel = new long[15000];

        /// <summary>
        /// Every array from numModel down to zFoto holds 15000 entries. numModel is long, while
        /// modMark, modPoint, modLeft and modRight are int.
        /// </summary>
        public int[] modMark = new int[15000];

        public int[] modPoint = new int[15000];

        public int[] modLeft = new int[15000];

        public int[] modRight = new int[15000];

        public double[] xRes = new double[15000];

        public double[] yRes = new double[15000];

        public string[] nameDif = new string[15000];

        public double[] xDif = new double[15000];

        public double[] yDif = new double[15000];

        public int[] k1Photo = new int[15000];

        public int[] k2Photo = new int[15000];

        public int[] kp1Foto = new int[15000];

        public int[] kp2Foto = new int[15000];

        /// <summary>
        /// nameBlock is a different array from blockName above, with 15000 slots against 150000
        /// there.
        /// </summary>
        public string[] nameBlock = new string[15000];

        public double[] e1Photo = new double[15000];
        public double[] e2Photo = new double[15000];

        public double[] e3Photo = new double[15000];
        public string[] fotoName = new string[15000];
        public double[] xFoto = new double[15000];

        public double[] yFoto = new double[15000];

        public double[] zFoto = new double[15000];

        //pCameraOrientation
        public string[] tmpName1 = new string[15000];

        public string[] tmpName2 = new string[15000];
        public double[] xPhoto = new double[15000];

        public double[] yPhoto = new double[15000];

        public double[] xBase = new double[15000];
        public double[] yBase = new double[15000];

        public double[] zBase = new double[15000];

        //pTemworng
        public string[] namePhoto = new string[15000];

        public double[] scaleFoto = new double[15000];

        public int[] numPhoto = new int[15000];

        //pPhotoPairSelection
        public string[] nameTmp1 = new string[15000];

        public string[] nameTmp2 = new string[15000];

        //pMeasurmentPhotos
        public string[] nameChange = new string[15000];

        //pTrassPhoto
        public double[] xChange = new double[15000];

        public double[] yChange = new double[15000];

        public double[] zChange = new double[15000];

        //pPhotoLibraries
        public string[] geoName = new string[15000];

        public string[] tmpName = new string[15000];
        public double[] sBase = new double[15000];

        public int[] nDif = new int[15000];

        //pReadMonoblock
        public double[] xsPhoto = new double[15000];

        public double[] ysPhoto = new double[15000];

        public double[] zsPhoto = new double[15000];

        /// <summary>
        /// nFotoModel is long like numModel and numCamera. Copying one of its values into an int
        /// array such as ktPhoto needs an explicit cast.
        /// </summary>
        public long[] nFotoModel = new long[15000];

        public int[] ktPhoto = new int[15000];

        public double[] pBlock = new double[15000];

        //pFormPhoto
        public double[] focPhoto = new double[15000];

        public double[] xoPhoto = new double[15000];

        public double[] yoPhoto = new double[15000];

        public int[] iVariantPhoto = new int[15000];

        public double[] xMovePhoto = new double[15000];

        public double[] yMovePhoto = new double[15000];

        //pFindCoordBlockTfc
        public double[] xlBlock = new double[15000];

        public double[] ylBlock = new double[15000];

        public double[] xrBlock = new double[15000];

        public double[] yrBlock = new double[15000];

        //pControlCoordinates
        public string[] nameContr = new string[15000];

        /// <summary>
        /// The control set and the check set below each keep a name and x, y, z in 15000 slots. A
        /// double slot that was never written reads 0.0.
        /// </summary>
        public double[] xContr = new double[15000];

        public double[] yContr = new double[15000];

        public double[] zContr = new double[15000];

        //pControlCoordinates_1
        public string[] nameCheck = new string[15000];

        public double[] xCheck = new double[15000];

        public double[] yCheck = new double[15000];

        public double[] zCheck = new double[15000];

        //pRemnantParallax
        public double[] remPar = new double[15000];

        public double[] factCos = new double[15000];

        //pListWells
        public string[] listWell = new string[1000];

        /// <summary>
        /// The well list and hole coordinates hold 1000 entries. The sWellTre through zWellTre
        /// arrays hold 8000, eight times as many.
        /// </summary>
        public int[] nHole = new int[1000];

        //pWellCoordinates
        public double[] xHole = new double[1000];

        public double[] yHole = new double[1000];

        public double[] zHole = new double[1000];

        public string[] sWellTre = new string[8000];

        public int[] nWellTre = new int[8000];

        //pWellTrajectoryCoordinates
        public double[] xWellTre = new double[8000];

        public double[] yWellTre = new double[8000];

        public double[] zWellTre = new double[8000];

        public string[] s1Name = new string[1000];

        /// <summary>
        /// Two side sets, s1Name/x1Side/y1Side/z1Side and s2Name/x2Side/y2Side/z2Side, plus xSide
        /// and ySide, all hold 1000 entries.
        /// </summary>
        public double[] x1Side = new double[1000];

        public double[] y1Side = new double[1000];

        //pSideCoordinates
        public double[] z1Side = new double[1000];

        public string[] s2Name = new string[1000];

        public double[] x2Side = new double[1000];

        public double[] y2Side = new double[1000];

        //pProfileBound
        public double[] z2Side = new double[1000];

        public double[] xSide = new double[1000];

        //pSection
        public double[] ySide = new double[1000];

        //pWellTrajectory
        public double[] xCentTre = new double[1000];

        public double[] yCentTre = new double[1000];

        /// <summary>
        /// sWork1 and sWork2 are string work arrays of 1000 with null elements. They are separate
        /// from the 200000-element nameWork further down.
        /// </summary>
        public string[] sWork1 = new string[1000];

        //pWorkingSectionPoints
        public string[] sWork2 = new string[1000];

        //pWeltrajectoryLake
        public int[] nPointLake = new int[400];

        /// <summary>
        /// nPointLake and zPointLake hold 400 while xPointLake and yPointLake hold 2000. x and y
        /// can be stored for indices the n and z arrays do not have.
        /// </summary>
        public double[] xPointLake = new double[2000];

        public double[] yPointLake = new double[2000];

        //pSectionLake
        public double[] zPointLake = new double[400];

        public double[] xPntSide = new double[2000];

        public double[] yPntSide = new double[2000];

        //pPlaneSection
        public double[] xPntProf = new double[2000];

        public double[] yPntProf = new double[2000];

        /// <summary>
        /// kSideLine, kSide1 and kSide2 hold 1000 ints, half the 2000 of the xSideLine and
        /// ySideLine coordinates after them.
        /// </summary>
        public int[] kSideLine = new int[1000];

        public int[] kSide1 = new int[1000];

        public int[] kSide2 = new int[1000];

        public double[] xSideLine = new double[2000];

        public double[] ySideLine = new double[2000];

        //pSectionSignature
        public int[] nPntSign = new int[2010];

        /// <summary>
        /// The section-signature arrays use length 2010, which only h1Layer and h2Layer further
        /// down share.
        /// </summary>
        public double[] xPntSign = new double[2010];

        public double[] yPntSign = new double[2010];

        //pProfileBoundary
        public int[] kBord1 = new int[400];

        /// <summary>
        /// kBord1 and kBord2 hold 400 ints, while xNewBord and yNewBord hold 1000 doubles.
        /// </summary>
        public int[] kBord2 = new int[400];

        public double[] xNewBord = new double[1000];

        public double[] yNewBord = new double[1000];

        //pNetProfile
        public int[] kParc = new int[20000];

        public int[] kParc1 = new int[20000];

        public int[] kParc2 = new int[20000];

        //pTopogrName
        public string[] nameTop = new string[400];

        //pTopogrCoordinates
        public double[] xTop = new double[400];

        /// <summary>
        /// nameTop, xTop, yTop, zTop, radSel and the twelve arrays from angTop to yEndTop all hold
        /// 400 entries. An index from 0 to 399 is in range across the whole group.
        /// </summary>
        public double[] yTop = new double[400];

        public double[] zTop = new double[400];

        //pTopogrRadius
        public double[] radSel = new double[400];

        //pGenerateTopography
        public double[] angTop = new double[400];

        public double[] tanTop = new double[400];

        public double[] curTop = new double[400];
        public double[] domTop = new double[400];
        public double[] bisTop = new double[400];
        public double[] pikTop = new double[400];
        public double[] begTop = new double[400];
        public double[] xBegTop = new double[400];
        public double[] yBegTop = new double[400];
        public double[] endTop = new double[400];
        public double[] xEndTop = new double[400];
        public double[] yEndTop = new double[400];

        //pNetProfileParcels
        public string[] nameParc = new string[50000];

        /// <summary>
        /// nameParc holds 50000 names, but kPr1, kPr2, nProj1 and nProj2 hold 20000.
        /// </summary>
        public int[] kPr1 = new int[20000];

        public int[] kPr2 = new int[20000];

        //pNetProfileProject
        public int[] nProj1 = new int[20000];

        public int[] nProj2 = new int[20000];

        //pNetProfile
        public int[] kNet1 = new int[1000];

        /// <summary>
        /// The kNet and sNet arrays hold 1000, as do sSort1, sSort2, sFink1 and sFink2, while
        /// iLongProj holds 20000.
        /// </summary>
        public int[] kNet2 = new int[1000];

        public string[] sNet1 = new string[1000];

        public string[] sNet2 = new string[1000];

        //pSortNetProfile
        public int[] iLongProj = new int[20000];

        public string[] sSort1 = new string[1000];

        public string[] sSort2 = new string[1000];

        public string[] sFink1 = new string[1000];

        public string[] sFink2 = new string[1000];

        //pLineExternalSignature

        public int[] nExter = new int[20000];

        public double[] xLinProj = new double[20000];

        public double[] yLinProj = new double[20000];

        //pLineIsoline

        public int[] indexLine = new int[20000];

        //pLayerSection
        public int[] nLayer = new int[90];

        /// <summary>
        /// The layer arrays hold 90 entries, except h1Layer and h2Layer, which hold 2010. n1Layer
        /// and h1Layer differ in length even though their names pair up.
        /// </summary>
        public double[] hLayer = new double[90];

        public int[] n1Layer = new int[90];

        public double[] h1Layer = new double[2010];

        public int[] n2Layer = new int[90];

        public double[] h2Layer = new double[2010];

        public int[] nLayerCol = new int[90];

        public double[] hLayerCol = new double[90];

        //pPolyInscr
        public string[] namePik = new string[50000];

        /// <summary>
        /// namePik holds 50000 names, while xPik, yPik, zPik and the work arrays through yOut hold
        /// 200000. Names run out at index 49999, long before the coordinates do.
        /// </summary>
        public double[] xPik = new double[200000];

        public double[] yPik = new double[200000];

        public double[] zPik = new double[200000];

        public string[] nameWork = new string[200000];

        public double[] xWork = new double[200000];

        public double[] yWork = new double[200000];

        public double[] zWork = new double[200000];

        public double[] pWork = new double[200000];

        public double[] rWork = new double[200000];

        public double[] xOut = new double[200000];

        public double[] yOut = new double[200000];

        //pTreugol
        //pNumDop
        public int[] nDop1 = new int[100000];

        public int[] nDop2 = new int[100000];

        public int[] nDop3 = new int[100000];

        //pTriangulation
        public int[] nTre = new int[120000];

        /// <summary>
        /// nTre, xTre, yTre and zTre have the length stored in kMaxTre, 120000. kMaxTre is a plain
        /// public int, so changing it at run time does not resize these arrays.
        /// </summary>
        public double[] xTre = new double[120000];

        public double[] yTre = new double[120000];

        public double[] zTre = new double[120000];

        //pSourcepolygon
        public string[] nameSour = new string[11000];
        /// <summary>
        /// The source polygon block uses one length, 11000, for nameSour, xSour, ySour, zSour,
        /// nSour1 and nSour2.
        /// </summary>
        public double[] xSour = new double[11000];
        public double[] ySour = new double[11000];
        public double[] zSour = new double[11000];
        public int[] nSour1 = new int[11000];
        public int[] nSour2 = new int[11000];

        //pCGeneration pGeneration
        public int[] nSpot = new int[200000];
        /// <summary>
        /// zSpot matches xSpot and ySpot, declared earlier, at 200000. nSpot and xCont, yCont,
        /// zCont have the same length.
        /// </summary>
        public double[] zSpot = new double[200000];
        public double[] xCont = new double[200000];
        public double[] yCont = new double[200000];
        public double[] zCont = new double[200000];

        //pIndPolygon pIndPolygonSym
        public int[] indPol = new int[50000];

        //pBorderWell
        public double[] xBordWell = new double[1000];

        public double[] yBordWell = new double[1000];
        /// <summary>
        /// nPik holds 200000 entries, matching xPik rather than the 1000 of the border-well arrays
        /// just above it.
        /// </summary>
        public int[] nPik = new int[200000];

        //pVertRing2
        public double[] zVert = new double[10000];

        //pInicializationBD pInicialization
        public double[] xSel = new double[200000];
        public double[] ySel = new double[200000];

        public double[] zSel = new double[200000];

        //pCorrectIsoline pLineCode
        public int[] nLineCode = new int[20000];

        /// <summary>
        /// LineX and LineY hold 200000, while nLineCode holds 20000 and xSource and ySource hold
        /// 50000.
        /// </summary>
        public double[] LineX = new double[200000];
        public double[] LineY = new double[200000];
        public double[] xSource = new double[50000];
        public double[] ySource = new double[50000];

        //pFindCenterSources pCenter
        public int[] nCent = new int[200000];

        /// <summary>
        /// zCent and nCent hold 200000, the same as xCent and yCent declared further down.
        /// </summary>
        public double[] zCent = new double[200000];

        //pParcelLine
        public double[] xLinParc = new double[50000];

        public double[] yLinParc = new double[50000];
        public int[] ktt = new int[20000];

        public int[] IntersectionStart = new int[20000];

        public int[] IntersectionEnd = new int[20000];

        //pFinalDrawing
        public string[] namePntFin = new string[11000];

        /// <summary>
        /// The final point arrays, namePntFin through nCode2Fin, hold 11000. The intersection and
        /// area arrays after them hold 20000, and the centre and polygon coordinates hold 200000.
        /// </summary>
        public double[] FinalPointX = new double[11000];

        public double[] FinalPointY = new double[11000];

        public double[] FinalPointZ = new double[11000];

        public int[] nCode1Fin = new int[11000];

        public int[] nCode2Fin = new int[11000];
        public int[] InterStartIndex = new int[20000];
        public int[] InterEndIndex = new int[20000];

        public double[] IntersectX = new double[20000];
        public double[] IntersectY = new double[20000];
        public double[] areaPol = new double[20000];
        public double[] areaLeg = new double[20000];
        public double[] xCent = new double[200000];
        public double[] yCent = new double[200000];
        public double[] PolygonX = new double[200000];
        public double[] PolygonY = new double[200000];

        //pLineFinalAdd pLineFinalAdd_T
        public int[] FinalPolyStart = new int[20000];

        public int[] FinalPolyEnd = new int[20000];

        /// <summary>
        /// zParc matches xParc and yParc, declared earlier, at 200000 each.
        /// </summary>
        public double[] zParc = new double[200000];
        public double[] FinalPolyX = new double[200000];
        public double[] FinalPolyY = new double[200000];

        public int[] nLongRad = new int[20000];
        public double[] sWidLine = new double[20000];

        //pInterval
        public double[] dstLine = new double[20000];

        public double[] rRadLine = new double[20000];
        public double[] xRadLine = new double[20000];
        public double[] yRadLine = new double[20000];

        public string[] nameInter = new string[20000];
        /// <summary>
        /// xBorder and yBorder have 120000 slots, equal to kMaxTre. The interval arrays around them
        /// hold 20000.
        /// </summary>
        public double[] xBorder = new double[120000];
        public double[] yBorder = new double[120000];

        public double[] SplitX = new double[20000];

        public double[] SplitY = new double[20000];

        public string[] namePolyFin = new string[20000];

        //pPolygonPointsAddFinal
        public double[] FinalLabelX = new double[20000];

        public double[] FinalLabelY = new double[20000];
        public int[] nLongFin = new int[20000];

        /// <summary>
        /// nHeig matches nameHeig and the xHeig, yHeig, zHeig arrays below at 120000.
        /// </summary>
        public int[] nHeig = new int[120000];

        //pSignCoordinates
        public int[] numSign = new int[50000];

        public double[] radLine = new double[20000];

        public int[] LineFirstKey = new int[20000];

        public int[] LineSecondKey = new int[20000];

        /// <summary>
        /// xLine holds 200000 entries, ten times radLine, LineFirstKey and LineSecondKey.
        /// </summary>
        public double[] xLine = new double[200000];

        //pFinalInscription
        public int[] nCodeFin = new int[20000];

        public string[] nameHeig = new string[120000];

        //pHeights
        public double[] xHeig = new double[120000];

        public double[] yHeig = new double[120000];

        public double[] zHeig = new double[120000];

        //pPolyLink
        public string[] namePoly = new string[20000];

        //pPolyLinksSymb
        public double[] LabelX = new double[20000];

        public double[] LabelY = new double[20000];

        //pAreaFinal
        public int[] nSymbPoly = new int[20000];

        //pFindNumberSpots
        public int[] PolygonStart = new int[20000];

        public int[] PolygonEnd = new int[20000];

        public double[] sInter = new double[20000];

        public double[] xInter = new double[20000];

        public double[] yInter = new double[20000];

        public int[] kPolyInside = new int[20000];

        //pCalcNumberSource
        public int[] numItem = new int[50000];

        /// <summary>
        /// numItem, xItem, yItem, azItem and indInter hold 50000. The source arrays from nameSource
        /// to PolyHorVerFlags hold 20000.
        /// </summary>
        public double[] xItem = new double[50000];

        public double[] yItem = new double[50000];

        public double[] azItem = new double[50000];

        public string[] nameSource = new string[20000];

        public double[] xLabSource = new double[20000];

        public double[] yLabSource = new double[20000];

        public double[] arCalcSource = new double[20000];
        public double[] arLegSource = new double[20000];
        public int[] k1Source = new int[20000];
        public int[] k2Source = new int[20000];
        public int[] PolyHorVerFlags = new int[20000];

        public int[] indInter = new int[50000];
        //pFindInterrelationPolygon

        public double[] arCalcFin = new double[20000];

        public double[] IntersectLabelX = new double[20000];
        public double[] IntersectLabelY = new double[20000];

        public double[] areaInter = new double[20000];
        public double[] FinalPolyLegendArea = new double[20000];
        public int[] nSymbFin = new int[20000];

        public double[] FinalLineWidths = new double[20000];
        public double[] distFin = new double[20000];

        public double[] FinalLineRadii = new double[20000];
        public double[] FinalRadiusX = new double[20000];
        public double[] FinalRadiusY = new double[20000];

        public int[] FinalLineStart = new int[20000];

        public int[] FinalLineEnd = new int[20000];

        //pAdditionalSign
        public string[] sAddInscr = new string[400];

        /// <summary>
        /// The additional inscription arrays, sAddInscr through nInsCol, hold 400 entries each.
        /// </summary>
        public double[] xAddInscr = new double[400];

        public double[] yAddInscr = new double[400];

        public int[] AddInscrHorVer = new int[400];

        //pColAdditionalSign
        public int[] nInsCol = new int[400];

        //константа
        public int kMaxTre = 120000;

        /// <summary>
        /// Both arrays start as 50 null references. Each SolidBrush or Pen stored here is a GDI+
        /// object that implements IDisposable, and the arrays neither create nor dispose them.
        /// Reading brColor[i] or pnColor[i] before assignment yields null.
        /// </summary>
        public System.Drawing.SolidBrush[] brColor = new System.Drawing.SolidBrush[50];
        public System.Drawing.Pen[] pnColor = new System.Drawing.Pen[50];

        //среалтьные названия файлов
        public string[] nameFiles = new string[100];
        //сокращенные названия файлов проекта
        public string[] nameDir = new string[100];

        public string statName = "";
        /// <summary>
        /// sDiag starts as a single space, not empty like the other strings here. sDiag.Length is 1
        /// and string.IsNullOrEmpty(sDiag) is false before anything is assigned.
        /// </summary>
        public string sDiag = " ";
        public string nameBeg = "";
        public string nameEnd = "";
        /// <summary>
        /// 999999 is larger than every array length in this class, the largest being 200000. Being
        /// private, it can be read only from code inside MyClass.
        /// </summary>
        private int minArray = 999999;
        private string sText = "";
        /// <summary>
        /// Space, comma and tab as a char array, the form String.Split(char[]) accepts. With that
        /// overload, adjacent separators such as ", " produce an empty entry unless
        /// StringSplitOptions.RemoveEmptyEntries is passed.
        /// </summary>
        private char[] seps = { ' ', ',', '\t' };
    }
}
