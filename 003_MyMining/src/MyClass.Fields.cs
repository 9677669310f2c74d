/*
 * Holds the shared state of MyClass as public instance fields: path strings that start empty, and
 * fixed-length arrays that the inline comments group into survey data, aerial photo blocks, symbol
 * and legend styles, vectorization, DTM and contour data, TIN work buffers and archives. Every
 * array is created by a field initializer, so each new MyClass allocates all of them at once,
 * before any constructor body runs. Methods in the other parts of the partial class read and write
 * these fields directly. The arrays never grow, so each length is the hard capacity of its data
 * set, and an index at or past that length throws IndexOutOfRangeException. System.Drawing is
 * imported only for the SolidBrush and Pen arrays.
 */
using System.Drawing;

namespace MyMining
{
	public partial class MyClass
	{
		public string sTemp = "";
		/// <summary>
		/// Starts as a single space rather than an empty string, so a test against "" or
		/// string.IsNullOrEmpty is false until the field is reassigned.
		/// </summary>
		public string sDiag = " ";
		public string statName = "";
		/// <summary>
		/// Seven-decimal literal that differs from Math.PI by about 5.4e-8; for example, 180 / Pi
		/// gives about 57.2957805 where 180 / Math.PI gives 57.2957795, a gap near 1e-6 degrees per
		/// radian.
		/// </summary>
		public double Pi = 3.1415926;

		/// <summary>
		/// Every path and name field here starts as an empty string, not null, so string calls on
		/// it do not throw before it is assigned; an empty value still has to be replaced before it
		/// is used as a file path, because file APIs reject "".
		/// </summary>
		public string sTmp = "", minPath = "", tmpStr = "", tmpSymb = "",
			 fAllProj = "", curProject = "", curDirect = "", comPath = "",
			 fileProj = "", comDirect = "", fileAdd = "",
			 fsymbPnt = "", fsymbLine = "", fsymbPoly = "", fsymbProf = "", pathSymbol = "",
			 fitemLine = "", fitemPoly = "", fitemProf = "",
			 fileProcess = "", filePixel = "",
			 finitPnt = "", finitLine = "", finitHeight = "", finitInscr = "", finitBorder = "",
			 finitTrian = "", finitDist = "", finitVertex = "", finitHoriz = "",
			 fpointInscr = "", fmainProc = "", fIzoline = "", fContour = "",
			 fPntGrid = "", fTinGrid = "", fMergePnt = "", fMergeLine = "", fMergeTin = "", fMergeInscr = "", fInfoGrid = "",
			 foperBorder = "", foperDist = "", foperHeig = "", foperInscr = "", foperItems = "",
			 foperLine = "", foperPnt = "", foperTrian = "", foperVert = "", foperHoriz = "",
			 fileSplit = "", fstoreMining = "", fileCross = "", finitItems = "", ftmpPoly = "", fPntLine = "";

		/// <summary>
		/// Like the group above, each of these is an empty string until some method assigns it; the
		/// inline comments only mark which stage the names belong to.
		/// </summary>
		public string fProblem = "",
			 fPointPixel = "", fPolyPixel = "", fLinePixel = "",	// Файлы процедуры векторизации
			 fileGeo = "", fgeoGeo = "", fGeoInscr = "", fileLine = "",	// Файлы первого раздела
			 fGeoAll = "", filePoints = "", flineLine = "", fcalcPoint = "",
			 fileInscr = "", ftahPoint = "", fileDifer = "", fileCheck = "",
			 fDoubtful = "", fileSource = "", fileForm = "",
			 ferrorNode = "", faddFile = "", flineFile = "", fpointFile = "",
			 fgeoPoly = "", fgeoNode = "", fgeoLine = "", flineTopo = "", fileNode = "";

		/// <summary>
		/// String arrays are created with null elements, unlike the scalar string fields, so
		/// reading an unset nameGeo slot gives null, and calling Trim or Length on it throws
		/// NullReferenceException.
		/// </summary>
		public string[] nameGeo = new string[15000];
		/// <summary>
		/// GeoX, GeoY and GeoZ share the 15000 length of nameGeo, so any index from 0 to 14999 is
		/// valid in all four; unset numeric elements read as 0.
		/// </summary>
		public double[] GeoX = new double[15000],
			 GeoY = new double[15000],
			 GeoZ = new double[15000];
		/// <summary>
		/// namePnt1 and the Point1 arrays, like namePnt2 and the End and average arrays that
		/// follow, hold 2000 entries each, far fewer than the 15000-entry Geo arrays.
		/// </summary>
		public string[] namePnt1 = new string[2000];
		public double[] Point1X = new double[2000],
			 Point1Y = new double[2000],
			 Point1Z = new double[2000];
		public string[] namePnt2 = new string[2000];
		public double[] EndX = new double[2000],
			 EndY = new double[2000],
			 EndZ = new double[2000],
			 distAver = new double[2000],
			 horAver = new double[2000],
			 verAver = new double[2000];
		public int[] GeoInputCode = new int[1000];
		public double[] xLineGeo = new double[1000],
			 yLineGeo = new double[1000],
			 GeoRadius = new double[1000],
			 GeoRadiusX = new double[1000],
			 GeoRadiusY = new double[1000];
		/// <summary>
		/// GeoCode1 and GeoCode2 have length 1000, but iCode1 in the same statement has 15000, so
		/// one declaration can mix capacities; check each name's own length before reusing a loop
		/// bound.
		/// </summary>
		public int[] GeoCode1 = new int[1000],
			 GeoCode2 = new int[1000],
			 iCode1 = new int[15000];
		public double[] xGeoInscr = new double[15000],
			 yGeoInscr = new double[15000];
		public int[] GeoHorVerFlag = new int[15000],
			 nGeoCode = new int[15000];
		public string[] nameNode = new string[20000];
		public double[] xNode = new double[20000],
			 yNode = new double[20000],
			 zNode = new double[2000];
		public string[] nameFin = new string[25000];
		public double[] xFin = new double[200000],
			 yFin = new double[200000],
			 zFin = new double[25000];
		public string[] nameTah = new string[25000];
		public double[] TahX = new double[25000],
			 TahY = new double[25000],
			 TahZ = new double[25000];
		public int[] TahCode = new int[25000];
		public double[] xTahInscr = new double[25000],
			 yTahInscr = new double[25000];
		public int[] TahHorVerFlag = new int[25000];
		public string[] FirstPointName = new string[2000],
			 EndPointNames = new string[2000];
		public double[] distDif = new double[2000],
			 DifferenceHorizontal = new double[2000],
			 DifferenceVertical = new double[2000],
			 DifferenceHeight = new double[2000],
			 verZero = new double[2000];
		public string[] GeoAdditionalNames1 = new string[15000];
		public double[] GeoAdditionalX1 = new double[15000],
			 GeoAdditionalY1 = new double[15000],
			 GeoAdditionalZ1 = new double[15000];
		public string[] GeoAdditionalNames2 = new string[15000];
		public double[] GeoAdditionalX2 = new double[15000],
			 GeoAdditionalY2 = new double[15000],
			 GeoAdditionalZ2 = new double[15000];
		public string[] n1Check = new string[2000];
		public double[] distCheck = new double[2000];
		public int[] indLine = new int[15000];
		public string[] nameStat = new string[10000];
		public int[] numStat = new int[10000];
		public double[] hStat = new double[10000],
			 xStat = new double[1000],
			 yStat = new double[1000],
			 zStat = new double[1000];
		public string[] strMeas = new string[50000];
		public int[] indTwo = new int[15000];
		public string[] circPnt = new string[2000];
		public double[] distPnt = new double[2000],
			 PointHorizontal = new double[2000],
			 PointVertical = new double[2000],
			 vizPnt = new double[2000];
		public string[] statDel = new string[1000],
			 n1Aver = new string[15000],
			 n2Aver = new string[15000];
		public double[] hAver = new double[15000];
		public string[] name1Aver = new string[15000],
			 name2Aver = new string[15000];
		public double[] dzAver = new double[15000];
		public string[] n1Middle = new string[15000],
			 n2Middle = new string[15000];
		public double[] hMiddle = new double[15000],
			 azim = new double[2000],
			 distDop = new double[15000],
			 AdditionalHorizontal = new double[15000];
		public string[] nameZero = new string[10000];
		public int[] numZero = new int[10000];
		public double[] FirstPointX = new double[2000],
			 FirstPointY = new double[2000],
			 FirstPointZ = new double[2000],
			 SecondPointX = new double[2000],
			 SecondPointY = new double[2000],
			 GroupPointElevations = new double[2000],
			 AdditionalReversal = new double[15000],
			 LineHeightDiffs = new double[15000],
			 LineAzimuths = new double[15000],
			 distAdd = new double[2000],
			 horAdd = new double[2000],
			 revAdd = new double[2000],
			 dhAdd = new double[2000],
			 azAdd = new double[2000],
			 LineAngles = new double[15000];
		public int[] nUniq = new int[20000],
			 nCodeLine = new int[15000];

		public string nameBeg = "";
		public string nameEnd = "";
		/// <summary>
		/// One statement runs from aeroBlock through fileControl; the inline comment only marks
		/// where the second-section names begin, and each of them is an ordinary string field that
		/// starts empty.
		/// </summary>
		public string aeroBlock = "",
			 // Файлы второго раздела
			 fstoreCam = "", fbaseOrient = "", fbaseDtm = "", fstoreGeo = "",
			 fileAero = "", difMeasure = "",
			 fotoStrip = "", freeBlock = "", difTarget = "", difModel = "",
			 fileDoubt = "", aeroStrip = "", aeroSource = "",
			 fotoAero = "", difStrip = "", difStrip1 = "", difStrip2 = "",
			 aerialPhoto = "", frelOrient = "", curControl = "", difControl = "",
			 monoPhoto = "", fallGeo = "", modRelative = "",
			 fotoModel = "", modelPhoto = "", fGeoModel = "", stereoModel = "",
			 modelStrip = "", fileModel = "", currentGeo = "", fileControl = "";

		/// <summary>
		/// blockName and xBlock, yBlock, zBlock are the widest second-section arrays at 150000
		/// entries; each of the three double arrays takes about 1.2 MB (150000 × 8 bytes), so
		/// together they account for a large share of every instance's allocation.
		/// </summary>
		public string[] blockName = new string[150000];
		public double[] xBlock = new double[150000],
			 yBlock = new double[150000],
			 zBlock = new double[150000];
		public string[] tarName = new string[15000];
		/// <summary>
		/// The same statement ends with sumTol and the Tolerance arrays, which hold only 10 entries
		/// each (indices 0 to 9), while TargetX, TargetY and TargetZ hold 15000.
		/// </summary>
		public double[] TargetX = new double[15000],
			 TargetY = new double[15000],
			 TargetZ = new double[15000],
			 sumTol = new double[10],
			 ToleranceDx = new double[10],
			 ToleranceDy = new double[10],
			 ToleranceDz = new double[10];
		public int[] kModelStrip = new int[15000];
		/// <summary>
		/// numCamera has long elements, like numCam, numModel and nFotoModel, so values move
		/// between these arrays without a cast; storing one into an int array needs an explicit
		/// cast that can overflow.
		/// </summary>
		public long[] numCamera = new long[15000];
		public string[] pntName = new string[15000];
		public double[] xLeft = new double[15000],
			 yLeft = new double[15000],
			 xRight = new double[15000],
			 yRight = new double[15000];
		/// <summary>
		/// The camera tables from numCam through xMark and yMark all have length 10, so at most 10
		/// entries fit, at indices 0 to 9.
		/// </summary>
		public long[] numCam = new long[10];
		public string[] nameCam = new string[10];
		public double[] CameraFocalLength = new double[10],
			 CameraPrincipalX = new double[10],
			 CameraPrincipalY = new double[10];
		public int[] markCam = new int[10],
			 CameraDistortionCounts = new int[10],
			 nMark = new int[10];
		public double[] xMark = new double[10],
			 yMark = new double[10];
		public long[] numModel = new long[15000];
		public int[] modMark = new int[15000],
			 modPoint = new int[15000],
			 modLeft = new int[15000],
			 modRight = new int[15000];
		public double[] xRes = new double[15000],
			 yRes = new double[15000];
		public string[] nameDif = new string[15000];
		public double[] DifferenceX = new double[15000],
			 DifferenceY = new double[15000];
		public int[] k1Photo = new int[15000],
			 k2Photo = new int[15000],
			 kp1Foto = new int[15000],
			 kp2Foto = new int[15000];
		public string[] nameBlock = new string[15000];
		public double[] e1Photo = new double[15000],
			 e2Photo = new double[15000],
			 e3Photo = new double[15000];
		public string[] fotoName = new string[15000];
		public double[] xFoto = new double[15000],
			 yFoto = new double[15000],
			 zFoto = new double[15000];
		public string[] tmpName1 = new string[15000],
			 tmpName2 = new string[15000];
		public double[] xPhoto = new double[15000],
			 yPhoto = new double[15000],
			 xBase = new double[15000],
			 yBase = new double[15000],
			 zBase = new double[15000];
		public string[] namePhoto = new string[15000];
		public double[] scaleFoto = new double[15000];
		public int[] numPhoto = new int[15000];
		public string[] nameTmp1 = new string[15000],
			 nameTmp2 = new string[15000],
			 nameChange = new string[15000];
		public double[] xChange = new double[15000],
			 yChange = new double[15000],
			 zChange = new double[15000];
		public string[] geoName = new string[15000],
			 tmpName = new string[15000];
		public double[] sBase = new double[15000];
		public int[] DifCounts = new int[15000];
		public double[] xsPhoto = new double[15000],
			 ysPhoto = new double[15000],
			 zsPhoto = new double[15000];
		public long[] nFotoModel = new long[15000];
		public int[] ktPhoto = new int[15000];
		public double[] pBlock = new double[15000],
			 focPhoto = new double[15000],
			 xoPhoto = new double[15000],
			 yoPhoto = new double[15000];
		public int[] iVariantPhoto = new int[15000];
		public double[] xMovePhoto = new double[15000],
			 yMovePhoto = new double[15000],
			 xlBlock = new double[15000],
			 ylBlock = new double[15000],
			 xrBlock = new double[15000],
			 yrBlock = new double[15000];
		public string[] nameContr = new string[15000];
		public double[] xContr = new double[15000],
			 yContr = new double[15000],
			 zContr = new double[15000];
		public string[] nameCheck = new string[15000];
		public double[] xCheck = new double[15000],
			 yCheck = new double[15000],
			 zCheck = new double[15000],
			 remPar = new double[15000],
			 factCos = new double[15000];

		// Файлы третьего раздела проекта (архивы)
		public string fArchive = "", fArchLayer = "";

		/// <summary>
		/// 299800 is 200 less than the 300000 length of xTre, yTre, zTre and nTre, so a count
		/// capped at kMaxTre still leaves 200 unused slots in those arrays.
		/// </summary>
		public int kMaxTre = 299800;

		public string[] sPolySymb = new string[400]; // Условный знак для полигонов
		/// <summary>
		/// Each array in this statement shares the 400 length of sPolySymb, so an index from 0 to
		/// 399 is valid in every one of them.
		/// </summary>
		public int[] npSign1 = new int[400],
			 xpSign1 = new int[400],
			 ypSign1 = new int[400],
			 xpSymb = new int[400],
			 ypSymb = new int[400],
			 npItem = new int[400],  // яркость экспликации
			 xpItem = new int[400],
			 ypItem = new int[400],
			 xpDescr = new int[400],	// Контрольная точка для экспликации
			 ypDescr = new int[400],	// Контрольная точка для экспликации
			 npSign2 = new int[400],	// цвет сетки
			 xpSign2 = new int[400],	// X2 прямоугольника
			 ypSign2 = new int[400],	// Y2 прямоугольника
			 nBackCol = new int[400],	// цвет первого фона
			 npTxtCol = new int[400];	// цвет второго фона
		public double[] hpFont = new double[400];	// высота шрифта для экспликации мм
		public string[] spInscr = new string[400];	// текст экспликации

		public double[] kOneSymb = new double[400]; // Коэффициент для односторонних отрезков, полилиний и полигонов
		public int[] nOneSymb = new int[400];		// 0-односторонний символ, 1-двухсторонний символ


		// Для площадного объекта

		public string[] sSymbLine = new string[400];	// Линейный символ
		public int[] x1Line = new int[400],
			 y1Line = new int[400],
			 x2Line = new int[400],	// X2 для линейного символа
			 y2Line = new int[400],	// Y2 для линейного символа
			 xDescr = new int[400],	// Опорная точка для экспликации линий
			 yDescr = new int[400],	// Опорная точка для экспликации линий
			 x1Dens = new int[400],
			 y1Dens = new int[400],
			 x1Sign = new int[400],
			 y1Sign = new int[400],
			 x2Sign = new int[400],	// X2 прямоугольника для подписи к линии
			 y2Sign = new int[400],	// Y2 прямоугольника для подписи к линии
			 n1Sign = new int[400],	// Цвет фона для подписи к линии
			 n2Sign = new int[400],	// Цвет текста для подписи к линии
			 nColLine = new int[400];	// Цвет линии

		/// <summary>
		/// nColorItm, iWidth1 and iWidth2 have length 9610, but the other arrays in this statement
		/// have 400; an index up to 399 fits all of them, while an index from 400 to 9609 fits only
		/// those three.
		/// </summary>
		public int[] nItem = new int[400],		// Перешифрация кодов экспликации
			 nColorItm = new int[9610],
			 itemLoc = new int[400],
			 nBaseSymb = new int[400],
			 iWidth1 = new int[9610],
			 iWidth2 = new int[9610],	// ширина окантовки символа полигона
			 iStyle1 = new int[400],
			 iStyle2 = new int[400];
		public string[] sInscr = new string[400];
		public double[] hInscr = new double[400];	// Высота фоновой надписи мм
		public int[] iColInscr = new int[400],	// Цвет фона для текста
			 iDensity = new int[400];	// штриховка полигонов 0-сплошная, 1- сетчатая, 2- горизонталь, 3- вертикаль, 4- справа, 5- слева, 6- крестики, 7- наклонные крестики, 8- точки

		// Для профиля
		public string[] sProfSymb = new string[400];	// Условный знак для профилей
		public int[] nprSign1 = new int[400],
			 xprSign1 = new int[400],
			 yprSign1 = new int[400],
			 xprSymb = new int[400],
			 yprSymb = new int[400],
			 nprItem = new int[400],  // яркость экспликации
			 xprItem = new int[400],
			 yprItem = new int[400],
			 xprDescr = new int[400],	// Контрольная точка для экспликации
			 yprDescr = new int[400];	// Контрольная точка для экспликации


		/// <summary>
		/// These profile arrays, like nprSign1 through yprDescr above and hprFont, sprInscr and
		/// kOneProf below, all have length 400, matching sProfSymb.
		/// </summary>
		public int[] nprSign2 = new int[400],  // цвет сетки
			 xprSign2 = new int[400],  // X2 прямоугольника
			 yprSign2 = new int[400],  // Y2 прямоугольника
			 nprBackCol = new int[400],  // цвет первого фона
			 nprTxtCol = new int[400];	// цвет второго фона

		public double[] hprFont = new double[400];	// высота шрифта для экспликации мм
		public string[] sprInscr = new string[400];	// текст экспликации
		public double[] kOneProf = new double[400];	// Коэффициент для односторонних профилей и профилей


		// Данные для векторизации
		public int[] nVert = new int[10000],
			 PixelIndexX = new int[1600],
			 PixelIndexY = new int[1600];
		/// <summary>
		/// The 9610-length arrays here have the same length as numCol, PixelX, PixelY, nColor,
		/// DataCodes, DataX and DataY further down, so one index range from 0 to 9609 is valid
		/// across all of them.
		/// </summary>
		public double[] PixelStartX = new double[9610],
			 PixelStartY = new double[9610],
			 PixelEndX = new double[9610],
			 PixelEndY = new double[9610],
			 SquareX = new double[9610],
			 SquareY = new double[9610],
			 xCell = new double[9610],
			 yCell = new double[9610];
		public string[] nameVert = new string[10000];

		/// <summary>
		/// xVert, yVert and zVert share the 10000 length of nVert and nameVert.
		/// </summary>
		public double[] xVert = new double[10000],
			 yVert = new double[10000],
			 zVert = new double[10000];

		// Данные для ЦМР и изолиний
		public string[] nameDir = new string[200];		// имена каталогов
		public string[] nameFiles = new string[200];	// имена файлов
		/// <summary>
		/// Both arrays start with 200 null entries, so each SolidBrush or Pen has to be created
		/// before it is drawn with; both types implement IDisposable because they wrap GDI+
		/// objects.
		/// </summary>
		public SolidBrush[] brColor = new SolidBrush[200];		// цвет кисти
		public Pen[] pnColor = new Pen[200];		// цвет пера



		/// <summary>
		/// This one statement mixes lengths 1000, 200000 and 9610; nWork, nWork1 and nWork2 are the
		/// 200000-entry buffers.
		/// </summary>
		public int[] heiSymb = new int[1000],
			 numbUser = new int[1000],
			 numLong = new int[1000],
			 numRec = new int[1000],	// Номера записей слоя
			 nWork1 = new int[200000],
			 nWork2 = new int[200000],
			 nWork = new int[200000],
			 numCol = new int[9610],		// Порядковый номер узла столбца детальной сетки
			 PixelX = new int[9610],		// Узлы детальной сетки районов
			 PixelY = new int[9610],
			 nColor = new int[9610],		// Градация закраски районов
			 DataCodes = new int[9610];

		/// <summary>
		/// xSpot and ySpot, at 300000, match zSpot and nSpot further down, while xAngel and yAngel
		/// stop at 50000.
		/// </summary>
		public double[] DataX = new double[9610],
			 DataY = new double[9610],
			 xSpot = new double[300000],
			 ySpot = new double[300000],
			 xAngel = new double[50000],
			 yAngel = new double[50000];

		// Профилирование
		public int[] hItemLine = new int[500],	  // Высота сечения для экспликации
			 nParc = new int[200000];
		/// <summary>
		/// xParc and yParc share the 200000 length of nParc.
		/// </summary>
		public double[] xParc = new double[200000],
			 yParc = new double[200000];

		// Горизонтали
		public int[] hItemPoly = new int[400];	 // Высота сечения для экспликации
		public int hSymbPoly = 30,		 // Высота для идентификации символа
			 hSymbProf = 30;		 // Высота для идентификации символа
		public int[] hItemProf = new int[400],  // Высота сечения для экспликации
			 SymbolHeightIndex = new int[2000];
		public double[] xPntInscr = new double[50000],
			 yPntInscr = new double[50000];
		/// <summary>
		/// nCode1 and nCode2 are declared in the same statement as PointHorVerFlag but are separate
		/// arrays; all three share the 50000 length of namePnt and PointX, PointY, PointZ.
		/// </summary>
		public int[] PointHorVerFlag = new int[50000],	// 0-универсальная точка, 1-горизонт точка, 2-вертикаль точка
			 // Работа с точками, треугольниками, межевыми знаками
			 // Файлы точек съемочного обоснования
			 nCode1 = new int[50000],	// Системный код точки
			 nCode2 = new int[50000];		// Код классификации точки
		public string[] namePnt = new string[50000];	// имена точек
		public double[] PointX = new double[50000],
			 PointY = new double[50000], PointZ = new double[50000];	// Высота точки

		// Уравнительные вычисления
		public string[] nameHeig = new string[50000];
		/// <summary>
		/// nTre shares the 300000 length of xTre, yTre and zTre in the next statement, while nHeig
		/// and the Heig coordinate arrays stop at 50000.
		/// </summary>
		public int[] nHeig = new int[50000],
			 nTre = new int[300000];
		public double[] xHeig = new double[50000],
			 yHeig = new double[50000],
			 zHeig = new double[50000],
			 xTre = new double[300000],
			 yTre = new double[300000],
			 zTre = new double[300000];
		// Файл геодезических линий

		public int[] LineStart = new int[20000],
			 LineEnd = new int[20000],
			 nLineCode = new int[20000],
			 indexLine = new int[20000];
		/// <summary>
		/// nameLin, LineX, LineY and LineZ hold 100000 entries, while rRadLine, xitLine, yitLine
		/// and azitLine in the same statement hold 20000, the length of LineStart and LineEnd
		/// above.
		/// </summary>
		public string[] nameLin = new string[100000];
		public double[] LineX = new double[100000], LineY = new double[100000],
			 LineZ = new double[100000], rRadLine = new double[20000], xitLine = new double[20000],
			 yitLine = new double[20000], azitLine = new double[20000];


		/// <summary>
		/// xAdd and yAdd, together with zAdd, nameAdd and AdditionalCount2 further down, all have
		/// length 300000.
		/// </summary>
		public double[] xAdd = new double[300000],
			 yAdd = new double[300000];

		/// <summary>
		/// LinePointX and LinePointY share the 300000 length of LinePointZ, declared separately
		/// below.
		/// </summary>
		public double[] LinePointX = new double[300000],
			 LinePointY = new double[300000];

		public double[] LinePointZ = new double[300000];

		/// <summary>
		/// xCent and yCent share the 300000 length of nCent and zCent.
		/// </summary>
		public double[] xCent = new double[300000],
			 yCent = new double[300000];

		public double[] xOut = new double[300000],
			 yOut = new double[300000];

		/// <summary>
		/// SplitX and SplitY hold only 1000 entries.
		/// </summary>
		public double[] SplitX = new double[1000],
			 SplitY = new double[1000];

		public double[] xSel = new double[300000],
			 ySel = new double[300000];

		public double[] zSpot = new double[300000],
			 zAdd = new double[300000],
			 zCont = new double[300000];

		public int[] nDop1 = new int[20000],
			 nDop2 = new int[20000],
			 nDop3 = new int[20000];

		// TIN минимальный
		public int[] nCent = new int[300000];

		// TIN максимальный
		public int[] nOut = new int[100000];

		/// <summary>
		/// xWork and yWork, like zWork, nameWork, rWork and pWork, have length 300000, so each of
		/// these double arrays takes about 2.4 MB; xWork1 and yWork1 hold 100000 entries, and
		/// xWork2 and yWork2 hold 200000.
		/// </summary>
		public double[] xWork = new double[300000],
			 yWork = new double[300000];
		public int[] nLongRad = new int[20000];				// Длина шнура для расчета радиуса кривизны

		public double[] xWork1 = new double[100000],
			 yWork1 = new double[100000];
		/// <summary>
		/// This statement mixes 20000-entry arrays (sWidLine through yRadLine) with 100000-entry
		/// border arrays after the vectorization comment.
		/// </summary>
		public double[] sWidLine = new double[20000],				// Ширина отрезка
			 dstLine = new double[20000],		// Длина линии для графики
			 xRadLine = new double[20000],
			 yRadLine = new double[20000],

			 // Процедура векторизации
			 xLineBord = new double[100000],
			 yLineBord = new double[100000],
			 xBorder = new double[100000],
			 yBorder = new double[100000];

		/// <summary>
		/// These four arrays share the 100000 length of nGrid, nMerge, nameGrid, dzGrid, nameMerge
		/// and zPntMerge.
		/// </summary>
		public double[] xPntGrid = new double[100000],
			 yPntGrid = new double[100000],
			 xPntMerge = new double[100000],
			 yPntMerge = new double[100000];

		public string[] nameWork = new string[300000];		// имя точки
		public double[] zWork = new double[300000],
			 xBordOper = new double[100000],
			 yBordOper = new double[100000];
		public int[] nGrid = new int[100000],
			 nMerge = new int[100000],
			 nCross = new int[2000];			// Селекция отрезков

		/// <summary>
		/// The Cross arrays and areaCross share the 2000 length of nCross.
		/// </summary>
		public double[] xCrossBeg = new double[2000],
			 yCrossBeg = new double[2000],
			 xCrossEnd = new double[2000],
			 yCrossEnd = new double[2000],
			 areaCross = new double[2000];		// Площадь закраски

		public string[] namePik = new string[100000];	// имена точек
		/// <summary>
		/// xPik, yPik and zPik share the 100000 length of namePik and nPik.
		/// </summary>
		public double[] xPik = new double[100000],
			 yPik = new double[100000],
			 zPik = new double[100000];
		public string[] nameDop = new string[300000],	  // Имена точек
			 nameAdd = new string[300000];	  // Имена точек
		public int[] LinePointCounts = new int[20000];

		/// <summary>
		/// PolygonX and PolygonY hold 300000 entries, but xWork2 and yWork2 in the same statement
		/// hold 200000.
		/// </summary>
		public double[] PolygonX = new double[300000],	  // Полигоны треугольников (отдельно)
			 PolygonY = new double[300000],	  // Полигоны треугольников
			 xWork2 = new double[200000],
			 yWork2 = new double[200000];
		/// <summary>
		/// numSign and numItem share the 50000 length of xItem, yItem and azItem.
		/// </summary>
		public int[] numSign = new int[50000],
			 numItem = new int[50000];

		public double[] xItem = new double[50000],
			 yItem = new double[50000],
			 azItem = new double[50000];
		public string[] nameGrid = new string[100000];	 // имена точек
		public double[] dzGrid = new double[100000];    // абсолютные высоты точек

		public string[] nameMerge = new string[100000];	 // имена точек
		public double[] zPntMerge = new double[100000];	 // абсолютные высоты точек

		public double[] rWork = new double[300000],
			 pWork = new double[300000];
		public double[] azBord = new double[100000];	 // Азимуты точек контура
		public int[] nPik = new int[100000];			 // Селекция точек

		public int[] nSour1 = new int[150000],  // Номера концевых точек отрезков
			 nSour2 = new int[150000];  // Номера концевых точек отрезков
		public int[] nSpot = new int[300000];
		public int[] PointCount1 = new int[100000],
			 PointCount2 = new int[100000];

		public double[] zCent = new double[300000],
			 zParc = new double[300000];

		public int[] AdditionalCount2 = new int[300000];
		// Работа с пространственной сеткой
		public int[] nSign1 = new int[1000],	// Цвет сетки
			 nSign2 = new int[1000];	// Цвет сетки
		/// <summary>
		/// xGrid and yGrid hold 20000 entries, while nSign1 and nSign2 above hold 1000.
		/// </summary>
		public double[] xGrid = new double[20000],
			 yGrid = new double[20000];

		// Построение перспектив
		public double[] xTinGrid = new double[300000],
			 yTinGrid = new double[300000],
			 zTinGrid = new double[300000],
			 xTinMerge = new double[300000],
			 yTinMerge = new double[300000],
			 zTinMerge = new double[300000],
			 TinX = new double[300000],
			 TinY = new double[300000],
			 TinZ = new double[300000];

		// Работа с архивами
		public int[] nArchive = new int[1000];
		/// <summary>
		/// arcName shares the 1000 length of nArchive.
		/// </summary>
		public string[] arcName = new string[1000];
		public string sNameArch = "";			// имя архива

		/// <summary>
		/// Private, like minArray and sText, so only MyClass code can read it; with this set, a
		/// space, a comma or a tab each end a field, and String.Split without
		/// StringSplitOptions.RemoveEmptyEntries turns two adjacent separators, such as ", ", into
		/// an empty field.
		/// </summary>
		char[] seps = { ' ', ',', '\t' };	// Разделитель строки на поля
		/// <summary>
		/// 999999 is larger than every array length in this file (the largest is 300000), so it can
		/// never be a valid index into any of these arrays.
		/// </summary>
		int minArray = 999999;
		string sText = "";
	}
}
