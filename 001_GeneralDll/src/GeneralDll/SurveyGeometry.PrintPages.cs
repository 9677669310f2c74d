/*
 * Works out how multi-section survey messages are laid out on printed pages, and rewrites their
 * area tables for print. Messages are 1-based string arrays split with ShareString. A line whose
 * count is 1 closes a table, a count of 2 marks a special comment whose numeric code in word[1]
 * picks the table kind, and longer lines are data rows with a name and two area values in word[1]
 * to word[3]. PageCount adds up the pixel heights of each table's header block and rows to find
 * page breaks. TablePrepare copies lines into a new array with converted, rounded or polygon-based
 * areas, and Page_Area builds one line per polygon and splits that list into pages.
 */
using System;
using System.Windows.Forms;


namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        //  Подсчет числа страниц для печати
        /*  Parametres:
         *              sPixInch    - число пикселей  в 1 дюйме
		 *              dxSheet     - горизонтальный полный размер – пиксели
		 *				dySheet     - вертикальный полный размер – пиксели
		 *				hText       - размер шрифта – пиксели
		 *				k           - число разделов сообщения
		 *				sMess       - сообщения разделов
        	 *          kPage       - число страниц печати   выход 
		 *				k1, k2      - начальный и конечный н.р.с. при печати k-страницы 	             выход 
		 *				kp          - число разделов, расположенных на 1-ом k-листе             выход
		 *				nTab        - число хорд                                             выход
        */
        public static void PageCount(double sPixInch, int dxSheet, int dySheet, int hText, int k, string[] sMess,
          out int kPage, int[] k1, int[] k2, int[] kp, int[] nTab)
        {
            // Параметры функции
            //		double sPixInch			- число пикселей  в 1 дюйме
            //		int dxSheet				- горизонтальный полный размер – пиксели
            //		int dySheet				- вертикальный полный размер – пиксели
            //		int hText				- размер шрифта – пиксели
            //		int k					- число разделов сообщения
            //		string[] sMess			- сообщения разделов
            // 
            //		int kPage				- число страниц печати   выход 
            //		int[] k1, k2			- начальный и конечный н.р.с. при печати k-страницы   выход 
            //		int[] kp				- число разделов, расположенных на 1-ом k-листе   выход
            //		int[] nTab				- число хорд  выход

            int kaTab, kh, ks, kSplit, kRas, kivc, ik, ind, kw, kHead;
            string comm = "";
            // Separators for every ShareString call here: space and comma. A line such as "A,1.5
            // 2.0" is therefore split on either character.
            char[] razd = { ' ', ',' };

            string[] word;
            int iuz = 50;
            // Holds the lines of the table being measured, from index 1 up to lMark. It is
            // overwritten for each table, so only the current table's rows are meaningful.
            string[] sComm = new string[200];
            int kSeg, kTab, kFin;
            // Number of tables that fit on the current page since the last break. It is stored in
            // nTab at each break and then reset to 0.
            kTab = 0;

            int l, lRas, xKun, yKun, dyPole, lKun;
            int lMark, lString;

            // Set first so that kPage reads 0 if an array check or a zero count from ShareString
            // makes the method return early.
            kPage = 0;
            // Присвойте нулевое значение
            ind  = 0;
            ik   = 0;
            kaTab = 0;
            kSplit = 0;

            // Вычислите длину прямоугольника 'планка'
            lRas =  Convert.ToInt32(0.25*dxSheet/sPixInch);

            // Установите длину координатной сетки
            l = 30;

            // Вычислите длину зоны с цифрами
            xKun = Convert.ToInt32(0.5*dxSheet/sPixInch);

            // Вычислите высоту страницы
            yKun =  Convert.ToInt32( (dySheet-0)/sPixInch);

            // Вычислите высоту стандартного прямоугольника 
              dyPole = hText+hText/2;

            // Присвойте начальные значения переменным 
            lString = 0;
            // kFin counts the page breaks found so far. Each break writes kp[kFin] (last line of
            // that page) and nTab[kFin].
            kFin = 0;
            kHead = 0;
            kw = 0;
            kSeg = 0;
            lMark = 0;

            // Исходную высоту страницы определяет высота 
            // считанного заголовка
            l = l+dyPole;
            // Every page starts at this height. It is the top margin of 30 plus one dyPole for the
            // header; with hText = 20, dyPole is 30 and lKun is 60. The running height l is reset
            // to lKun at each break.
            lKun = l;

            // Установите маскимально возможное значение
            // размера массива
            kSplit = 999999;

            // The helpers receive kSplit by ref and may lower it from 999999. If k then exceeds
            // the reported value, the method shows a message and returns with no pages.
            stringArray(sMess, ref kSplit);
            intArray(k1, ref kSplit);
            intArray(k2, ref kSplit);
            intArray(kp, ref kSplit);
            intArray(nTab, ref kSplit);
            if (k > kSplit)
            {
                MessageBox.Show("Index array PageCount");
                return;
            }

            // Если уже закончили работу 
            ik = 1;
            // Each outer pass scans forward from ik until a case ends the scan. ik then moves one
            // past ind, so the next pass resumes after the last line accounted for. The outer loop
            // stops once ik reaches k.
            for (kRas = 1; kRas <= k; kRas=kRas+1)
            {
                if (ik >= k) break;

                // Scans lines ik..k, remembering the current index in ind. Only lines with a count
                // of 2 (special comments) trigger any height work; other lines are passed over.
                for (kivc = ik; kivc <= k; kivc=kivc+1)
                {
                    ind = kivc;

                    comm = sMess[kivc];

                    // A zero count is treated as unreadable input: the method returns at once,
                    // leaving kPage and the output arrays as far as they were filled.
                    ShareString(comm, iuz, razd, out kSplit, out word);
                    if (kSplit == 0)
                        return;

                    // Это комментарий
                    if (kSplit == 2)
                    {
                        //  Спец - комментарии
                        bool endLoop = false;

                        // The comment code is the first word. Convert.ToInt32 throws if that word
                        // is not an integer, so a two-word line must carry a numeric code.
                        kaTab = Convert.ToInt32(word[1]);


                        switch (kaTab)
                        {

                            // 10    нач.стр.проекта  заголовок
                            case 10:
                                // Code 10 only ends the current scan. The outer loop then restarts
                                // from the line after it.
                                endLoop = true;
                                break;

                            //  210 С, 220 Р, 230 S,  240 St, 250 MP, 260 *п
                            case 210:
                            case 220:
                            case 230:
                            case 240:
                            case 250:
                            case 260:
                                // Header block of a table: 3*dyPole + 2*hText + 2*(hText/2). With
                                // hText = 20 and dyPole = 30 this adds 90 + 40 + 20 = 150 pixels.
                                l = l + dyPole;
                                l = l + 2*hText;
                                l = l + hText/2;
                                l = l + dyPole;
                                l = l + hText/2;
                                l = l + dyPole;
                                // Считайте массив фиксации и хорд
                                kSeg = 999;
                                // Collects the rows that follow the comment line into sComm, until
                                // a one-word line closes the table. kSeg = 999 only keeps the
                                // do-while running; it becomes 0 when the closing line is met.
                                lMark = 0;

                                lString = ind;
                                do
                                {
                                    lString = lString+1;

                                    // Reads past the comment one line at a time. The table must
                                    // close with a one-word line before the array ends.
                                    comm = sMess[lString];
                                    ShareString(comm, iuz, razd, out kw, out word);
                                    if (kw == 0)
                                    {
                                        return;
                                    }

                                    // A one-word line closes the table and is not stored as a row.
                                    if (kw == 1)
                                    {
                                        kSeg = 0;
                                        break;
                                    }
                                    else
                                    {
                                        lMark=lMark+1;
                                        sComm[lMark] = comm;
                                    }
                                    
                                }
                                while (kSeg != 0);

                                //  Подсчитать длину средней планки
                                for (kh=2;kh<=lMark; kh=kh+1)
                                {
                                    // Rows 2..lMark add one dyPole each, and row 1 adds one more
                                    // below. A table with lMark rows therefore adds lMark*dyPole,
                                    // e.g. 4 rows * 30 = 120.
                                    ShareString(sComm[kh], iuz, razd, out kw, out word);
                                    if (kw == 0)
                                    {
                                        return;
                                    }

                                    l = l + dyPole;
                                }

                                //  Подсчитать длину последней планки
                                ShareString(sComm[1], iuz, razd, out kw, out word);
                                if (kw == 0)
                                {
                                    return;
                                }

                                l = l + dyPole;

                                // Fit test against the page height yKun. Example: starting at 60,
                                // header 150 and 4 rows of 30 give l = 330, which fits a yKun of
                                // 1100. The table then counts on this page and ind moves to its
                                // last row.
                                if (l < yKun)
                                {
                                    ind = lString;
                                    kTab++;
                                }
                                if (l >= yKun)
                                {

                                    // The page overflowed: ind still points at this table's
                                    // comment line, which becomes the last line of the finished
                                    // page. The height restarts at lKun for the next page.
                                    kFin = kFin+1;
                                    kp[kFin] = ind;
                                    l = lKun;
                                    nTab[kFin] = kTab;
                                    kTab = 0;
                                }
                                // Ends the inner scan, so the outer loop restarts at ind + 1.
                                endLoop = true;
                            break;
                        // end case 210 - 260

                            case 270:
                            case 280:
                                // Codes 270 and 280 measure a run of tables. Each pass checks the
                                // line after ind, measures one header and its rows, and stops when
                                // that checked line had a count of 2 or lString reaches k.
                                do
                                {
                                    // kHead is the count of the line right after the last measured
                                    // line. A value of 2 there ends the run after this pass.
                                    comm = sMess[ind + 1];

                                    ShareString(comm, iuz, razd, out kHead, out word);
                                    if (kHead == 0)
                                    {
                                        return;
                                    }

                                    l = l + dyPole;
                                    l = l + 2*hText;
                                    l = l + hText/2;
                                    l = l + dyPole;
                                    l = l + hText/2;
                                    l = l + dyPole;

                                    // Считайте массив фиксации и хорд
                                    kSeg = 999;
                                    lMark = 0;

                                    lString = ind;
                                    do
                                    {
                                        lString = lString + 1;

                                        comm = sMess[lString];
                                        ShareString(comm, iuz, razd, out kw, out word);
                                        if (kw == 0)
                                        {
                                            return;
                                        }

                                        if (kw == 1)
                                        {
                                            kSeg = 0;
                                            break;
                                        }
                                        else
                                        {
                                            lMark=lMark+1;
                                            sComm[lMark] = comm;
                                        }
                                    }
                                    while (kSeg != 0);

                                    //  Подсчитать длину средней планки
                                    for (kh = 2; kh <= lMark; kh = kh + 1)
                                    {
                                        ShareString(sComm[kh], iuz, razd, out kw, out word);
                                        if (kw == 0)
                                        {
                                            return;
                                        }

                                        l = l + dyPole;
                                    }

                                    //  Подсчитать длину последней планки
                                    ShareString(sComm[1], iuz, razd, out kw, out word);
                                    if (kw == 0)
                                    {
                                        return;
                                    }

                                    l = l + dyPole;
                                    if (l < yKun)
                                    {
                                        ind = lString;
                                        kTab++;
                                    }
                                    if (l >= yKun)
                                    {
                                        // If nothing has been placed on this page yet, the
                                        // overflowing table is still counted on it. This keeps a
                                        // page from being recorded with zero tables.
                                        if (kTab == 0)
                                        {
                                            ind = lString;
                                            kTab++;
                                        }

                                        kFin = kFin+1;
                                        kp[kFin] = ind;
                                        l = lKun;
                                        nTab[kFin] = kTab;
                                        kTab = 0;
                                    }
                                }
                                while ((lString < k) && (kHead != 2));
                            // endLoop stays false here, so the inner scan goes on with the line
                            // after kivc rather than restarting from ind.
                            break;
                            // end case 270, 280

                            case 290:
                                // Code 290 measures a sequence of tables. Each pass adds one
                                // dyPole before the rest of the header and stops at the end of the
                                // pass in which the line after ind has a count of 2.
                                do
                                {
                                    // lString carries over from earlier cases or is still 0.
                                    // Reaching k means there are no more lines to measure.
                                    if (lString == k)
                                    {
                                        break;
                                    }

                                    lString = ind;

                                    comm = sMess[ind + 1];
                                    ShareString(comm, iuz, razd, out kHead, out word);
                                    if (kHead == 0)
                                    {
                                        return;
                                    }

                                    l = l + dyPole;

                                    // Если новый список рисовать не надо
                                    //  и подсчитывать по нему расстояния не надо 
                                    if (kHead == 2)
                                    {
                                        // When the next line is itself a comment, it is stepped
                                        // over, so row reading starts after it.
                                        lString = lString+1;
                                    }

                                    l = l + 2*hText;
                                    l = l + hText/2;
                                    l = l + dyPole;
                                    l = l + hText/2;
                                    l = l + dyPole;

                                    // Считайте массив фиксации и хорд
                                    kSeg = 999;
                                    lMark = 0;
                                    do
                                    {
                                        // Guards row reading against running past the last line k.
                                        if (lString == k)
                                        {
                                            break;
                                        }

                                        lString = lString+1;

                                        comm = sMess[lString];
                                        ShareString(comm, iuz, razd, out kw, out word);
                                        if (kw == 0)
                                        {
                                            return;
                                        }

                                        if (kw == 1)
                                        {
                                            kSeg = 0;
                                            break;
                                        }
                                        else
                                        {
                                            lMark=lMark+1;
                                            sComm[lMark] = comm;
                                        }

                                    }
                                    while (kSeg != 0);
                                    
                                    // Only tables with at least two rows get their row heights
                                    // counted and tested for a page break.
                                    if (lMark >= 2)
                                    {

                                        //  Подсчитать длину средней планки
                                        for (ks = 2; ks <= lMark; ks = ks + 1)
                                        {
                                            ShareString(sComm[ks], iuz, razd, out kw, out word);
                                            if (kw == 0)
                                            {
                                                return;
                                            }

                                            l = l + dyPole;
                                        }

                                        //  Подсчитать длину последней планки
                                        ShareString(sComm[1], iuz, razd, out kw, out word);
                                        if (kw == 0)
                                        {
                                            return;
                                        }

                                        l = l + dyPole;
                                        if (l < yKun)
                                        {
                                            ind = lString;
                                            kTab++;
                                        }
                                        else
                                        {

                                            kFin = kFin + 1;
                                            kp[kFin] = ind;
                                            l = lKun;
                                            nTab[kFin] = kTab;
                                            kTab = 0;
                                        }
                                    }
                                    else
                                    {
                                        // A table with fewer than two rows adds no row height; the
                                        // scan just moves past it.
                                        ind = lString;
                                    }
                                }
                                while (kHead != 2);
                            break;
                        // end case 290

                            // 310  объemы
                            case 310:
                            // Codes 310, 320 and 410 are measured exactly like 210–260: one header
                            // block plus lMark*dyPole, a fit test, then the scan ends.
                            case 320:
                            case 410:
                                l = l + dyPole;
                                l = l + 2*hText;
                                l = l + hText/2;
                                l = l + dyPole;
                                l = l + hText/2;
                                l = l + dyPole;

                                // Считайте массив фиксации и хорд
                                kSeg = 999;
                                lMark = 0;
                                lString = ind;

                                do
                                {
                                    lString = lString+1;

                                    comm = sMess[lString];
                                    ShareString(comm, iuz, razd, out kw, out word);
                                    if (kw == 0)
                                    {
                                        return;
                                    }

                                    if (kw == 1)
                                    {
                                        kSeg = 0;
                                        break;
                                    }
                                    else
                                    {
                                        lMark=lMark+1;
                                        sComm[lMark] = comm;
                                    }
                                }
                                while (kSeg != 0);

                                //  Подсчитать длину средней планки
                                for (ks = 2; ks <= lMark; ks = ks + 1)
                                {
                                    ShareString(sComm[ks], iuz, razd, out kw, out word);
                                    if (kw == 0)
                                    {
                                        return;
                                    }

                                    l = l + dyPole;
                                }

                                //  Подсчитать длину последней планки
                                ShareString(sComm[1], iuz, razd, out kw, out word);
                                if (kw == 0)
                                {
                                    return;
                                }

                                l = l + dyPole;
                                if (l < yKun)
                                {
                                    ind = lString;
                                    kTab++;
                                }
                                if (l >= yKun)
                                {

                                    kFin = kFin+1;
                                    kp[kFin] = ind;
                                    l = lKun;
                                    nTab[kFin] = kTab;
                                    kTab = 0;
                                }
                                endLoop = true;
                            break;
                        // end case 310, 320  410

                        //  Неизвестный комментарий
                        default:
                            // Any other code changes nothing, and the inner scan continues with
                            // the next line.
                            break;
                        // end default
                        }
                        // end switch

                        if (endLoop)
                            break;
                    }
                    // end комментарии
                }
                // end for content 

                // Запомните нач. ik
                ik = ind + 1;

                //  Конец обработки th-интерфейса
            }
            // end for kRas=1,k


            // Подготовьте все страницы для печати
            // Если не присутствуют вкладки
            if (kFin == 0)
            {
                kPage = 1;
                k1[1] = 1;
                k2[1] = k;
                nTab[1] = kTab;
            }

            // Есть вкладки
            if (kFin > 0)
            {
                // 	 СТРАНИЦА 1
                kPage = 1;
                k1[1] = 1;
                k2[1] = kp[1];

                // Для 2nd и всех следующих страниц
                if (kFin > 1)
                {
                    // Each later page starts one past the previous end. Example: kp = {40, 75}
                    // gives pages 1..40 and 41..75.
                    for (ks = 2; ks <= kFin; ks++)
                    {
                        kPage = kPage + 1;
                        k1[kPage] = k2[ks - 1] + 1;
                        k2[kPage] = kp[ks];
                    }
                }

                // подсчитайте хвост
                if (k > k2[kPage])
                {
                    // Lines after the last break form a final page. With k = 100 in the example
                    // above, page 3 is 76..100, and its table count is whatever kTab holds at the
                    // end.
                    kPage = kPage + 1;
                    k1[kPage] = k2[kPage - 1] + 1;
                    k2[kPage] = k;
                    nTab[kPage] = kTab;
                }
            }
        }


        //////////////////////////////////
        //  Подготовит  dSeat для печати 
        /*  Parametres:
         *              k           - число разделов сообщения
		 *				sMess       - сообщения разделов
		 *				iSquare     - номер единицы площади 
		 *				iPrecision	- число позиций после запятой 
        	 *          kMess       - число разделов                Выход
		 *				sMessNew    - новые сообщения разделов      Выход
         * 			sNew        - разделы хорды                 Выход
         *			dopCalc     - расчетные площади хорд        Выход
		 *		        dopLeg      - теоретические площади хорд    Выход
         *			sArea       - площадь границы ГЗ
		 *			arExter     - площадь общая заповедника
		 *			kPolFin     - число полигонов
		 *		        namePol     - наименования полигонов
		 *			arCalcFin   - расчетные площади полиг.
		 *			arLegFin    - теоретические площади полиг.
		 *			dCalc       - реальные расчетные площади    Выход
		 *			dLeg        - реальные теор.площадм         Выход
        */
        public static void TablePrepare(int k, string[] sMess, int iSquare, int iPrecision, out int kMess,
          string[] sMessNew, string[] sNew, double[] dopCalc, double[] dopLeg,
          double sArea, double arExter, int kPolFin, string[] namePol,
          double[] arCalcFin, double[] arLegFin, double[] dCalc, double[] dLeg )
        {
            // Copies sMess into sMessNew one table at a time and rewrites each data row as "name
            // calc  legal". Areas are converted to the iSquare unit and rounded to iPrecision, and
            // a row whose name matches a polygon takes that polygon's Equal_Area values. For the
            // 210–290 table kinds, the lead row is replaced by the sums of the other rows.
            string snew = "", chird = "";
            string part1 = "", part2 = "", part3 = "", part4 = "", part5 = "";
            string[] word;
            int iuz;
            int kSplit, ik, kRas, kTab, kWord, kStart, kType, i8, ni, nk;
            char[] razd = { ' ',	','};
            double aTab, bTab, cc, deltaTab, DSquareRas, DSquareTab, dLegRas;
            int iTabExplic, kRasExplic, kCalcRas, kLegRas, kCalcSum, delta;
            int kHss, nTr, ns;
            int fl1, kt;
            double rAcal1, rLeg1, rCalSum, rLegSum;

            kType = 0;	// Установка иициальных величин
            iTabExplic = 0;
            deltaTab = 0.0;

            // The boundary area and total reserve area are passed on as Equal_Area's fourth and
            // fifth arguments.
            rAcal1 = sArea;
            rLeg1  = arExter;
            delta = 0;

            DSquareRas = 0.0;
            dLegRas = 0.0;
            rCalSum = 0.0;
            rLegSum = 0.0;

            int ig1 = 0;
            kTab = ig1;
            ik = ig1;
            ns = ig1;
            kSplit = ig1;
            kWord = ig1;

            kCalcRas = 0;
            kLegRas = 0;
            kCalcSum = 0;
            kRasExplic = 0;

            // The rewritten message keeps the same number of lines as the input.
            kMess = k;

            iuz = 50;

            // Установите максимально допустипую длину массива
            i8 = 999999;

            // The helpers receive i8 by ref. kPolFin must not exceed the value they leave there,
            // or the method shows a message and stops before writing anything.
            doubleArray(arCalcFin, ref i8);
            doubleArray(arLegFin, ref i8);
            doubleArray(dCalc, ref i8);
            doubleArray(dLeg, ref i8);
            if (kPolFin > i8)
            {
                MessageBox.Show("Index array TablePrepare");
                return;
            }

            // Resets i8 before checking the message-sized arrays against k the same way.
            i8 = 999999;
			
			stringArray(sMess, ref i8);
			stringArray(sMessNew, ref i8);
			stringArray(sNew, ref i8);
			doubleArray(dopCalc, ref i8);
			doubleArray(dopLeg, ref i8);
			if (k > i8)
            {
				MessageBox.Show("Index array TablePrepare");
				return;
			}

            // Fills dCalc and dLeg by polygon index 1..kPolFin. The row loop below looks these up
            // by polygon name.
            Equal_Area(iSquare, iPrecision, rAcal1, rLeg1, kPolFin, arCalcFin, arLegFin, dCalc, dLeg);

            // Итоги от " doCalc " и " doLeg " 

            rCalSum = 0.0;
            rLegSum = 0.0;

            for (kt = 1; kt <= kPolFin; kt=kt+1)
            {

               rCalSum = rCalSum+dCalc[kt];
               rLegSum = rLegSum+dLeg[kt];

            }
            // end for kt

			
			ns = 1;

			// Each pass handles one table starting from line ns, then moves ns past that table's
			// closing line. The outer loop stops once ns reaches k.
			for (kt = 1; kt <= k; kt = kt + 1)
			{
				if(ns >= k)
				{
                break;
                } 

				for (kRas = ns; kRas <= k; kRas = kRas + 1)
				{
					ik = kRas;
					chird = sMess[kRas];

					// A zero count from ShareString stops the method; sMessNew is left partly
					// filled.
					ShareString(chird, iuz, razd, out kWord, out word );
					if ( kWord == 0 )
						return;
					// end if= 0

					// Выполните серую строку.  
					if( kWord == 1 )
					{
						// One-word lines (table closers and plain lines) are copied unchanged.
						sMessNew[kRas] = chird;
						continue;
					}
					// end if = 1

					if( kWord == 2 )
					{
						// чтобы проверить всех
						kSplit = Convert.ToInt32(word[1]);
						// Codes 210–290 mark table kind 1 and codes 10, 310, 320 and 410 mark kind
						// 2. Any other code leaves kType as set by the previous table.
						switch(kSplit)
						{
							case 210:
							case 220:
							case 230:
							case 240:
							case 250:
							case 260:
							case 270:
							case 280:
							case 290:
								kType = 1;
							break;
							// end case 210 - 290
						}
						// end switch

						switch(kSplit)
						{
							case 10:
							case 310:
							case 320:
							case 410:
								kType = 2;
							break;
							// end case 10, 310, 320, 410	
						}
						// end switch


						// Спeциальные комментарии
						 sMessNew[kRas] = chird;
							   // The comment line is copied as is, and its index becomes the point
							   // just before the first row to collect.
							   kTab = ik;					
					}
					// end if = 2

					if( kWord == 3 )
					{
						// Выполните данные раздела
						ns = kRas;

						// A three-word row reached without its comment is handled by searching
						// backwards for the nearest two-word comment. That comment supplies the
						// table kind.
						for( nk = 1; nk<kRas; nk=nk+1 )
						{
							ns = ns-1;
							chird = sMess[ns];

							ShareString(chird, iuz, razd, out kSplit, out word );
							if ( kSplit == 0 )
								return;

							if ( kSplit == 2 )
							{
								kSplit = Convert.ToInt32(word[1]);

								switch(kSplit)
								{
									case 210:
									case 220:
									case 230:
									case 240:
									case 250:
									case 260:
									case 270:
									case 280:
									case 290:
										kType = 1;
									break;
									// end case 210 - 290
								}
								// end switch 

								switch(kSplit)
								{
									case 10:
									case 310:
									case 320:
									case 410:
										kType = 2;
									break;
									// end case 10, 310, 320, 410	
								}
								// end switch

								kTab = kRas - 1;
								// kTab is set to the line before the current row, so collection
								// starts at this row rather than at the comment.
								break;
							}
							// end if = 2

						}
						// end for nk
					}
					// end если data раздела

                    // Копирование во временный массив и суммирование  
                    kStart = kTab;
                    // kStart marks the line before the table's first row, and output rows are
                    // written from kStart + 1. nTr = 999 only keeps the do-while running until a
                    // closing line sets it to 0.
                    nTr = 999;
                    kHss = 0;


                    // Copies the table's rows into sNew, from index 1 up to kHss, until a one-word
                    // line closes the table. That closing line goes straight into sMessNew at its
                    // own index.
                    do
                    {
                        kTab = kTab + 1;
                        chird = sMess[kTab];

                        ShareString(chird, iuz, razd, out kSplit, out word);
                        if (kSplit == 0)
                            return;

                        if (kSplit == 1)
                        {

                            sMessNew[kTab] = chird;
                            nTr = 0;
                            break;
                        }
                        else
                        {
                            kHss = kHss + 1;
                            sNew[kHss] = chird;
                        }

                    }
                    while (nTr != 0);

                    // ik now points at the closing line, so the next outer pass resumes right
                    // after it.
                    ik = kTab;



                    rCalSum = 0.0;
                    rLegSum = 0.0;

                    //  Получить данные от хорд 
                    for (ns = 1; ns <= kHss; ns = ns + 1)
                    {
                        // For each row, word[2] and word[3] are converted to the iSquare unit and
                        // then passed through Precision_Set. The second (numeric) output of
                        // Precision_Set is kept as the value.
                        ShareString(sNew[ns], iuz, razd, out kSplit, out word);
                        if (kSplit == 0)
                            return;

                        bTab = Convert.ToDouble(word[2]);
                        AreaConvert(bTab, iSquare, out aTab);
                        Precision_Set(iPrecision, aTab, out part4, out bTab);
                        aTab = bTab;

                        cc = Convert.ToDouble(word[3]);
                        AreaConvert(cc, iSquare, out DSquareTab);
                        Precision_Set(iPrecision, DSquareTab, out part5, out cc);
                        DSquareTab = cc;


                        // Восстановите точные площади 6-полигон при необходимости
                        for (ni = 1; ni <= kPolFin; ni = ni + 1)
                        {
                            // A row naming a polygon takes that polygon's Equal_Area results
                            // instead of its own numbers. Only the first matching name is used.
                            if (namePol[ni] == word[1])
                            {
                                aTab = dCalc[ni];
                                DSquareTab = dLeg[ni];
                                break;
                            }

                        }


                        // dopCalc and dopLeg hold one pair per collected row, with index 1 for the
                        // lead row.
                        dopCalc[ns] = aTab;
                        dopLeg[ns] = DSquareTab;

                        // The lead row is kept apart in DSquareRas/dLegRas; rows 2..kHss are
                        // summed.
                        if (ns > 1)
                        {
                            rCalSum = rCalSum + aTab;
                            rLegSum = rLegSum + DSquareTab;
                        }
                        if (ns == 1)
                        {

                            DSquareRas = aTab;
                            dLegRas = DSquareTab;
                        }
                    }
                    // end for ns


                    // Измените разницу 
                    kCalcRas = Convert.ToInt32(iTabExplic * DSquareRas);
                    kLegRas = Convert.ToInt32(iTabExplic * dLegRas);
                    kCalcSum = Convert.ToInt32(iTabExplic * rCalSum);
                    kRasExplic = Convert.ToInt32(iTabExplic * rLegSum);

                    // For kind 1 tables the lead row is replaced by the sum of the other rows.
                    // Example: rows of 0.5 and 0.7 make the lead row 1.2.
                    if (kType == 1)
                    {

                        DSquareRas = rCalSum;
                        dLegRas = rLegSum;
                        dopCalc[1] = rCalSum;
                        dopLeg[1] = rLegSum;
                    }

                    if (kType == 2)
                    {

                        /////////////////////////
                        /* Претворите для строгого равенства разброс для областей*/
                        /* Потому что если мы знаем что варьируются неправильно EQUAL_AREA: 0.726+0.232+0.0042=0.9602*/ 


                        delta = kCalcSum - kCalcRas;

                        if (delta > 0)
                        {

                            nTr = 0;
                            for (fl1 = 1; fl1 <= delta; fl1 = fl1 + 1)
                            {
                                for (ni = 2; ni <= kHss; ni = ni + 1)
                                {
                                    nTr = nTr + 1;
                                    dopCalc[ni] = dopCalc[ni] - deltaTab;

                                    if (nTr == delta) break;
                                }
                                // end for ni
                                if (nTr == delta) break;
                            }
                            // end for fl1
                        }
                        // end if > 0 

                        if (delta < 0)
                        {

                            delta = kCalcRas - kCalcSum;
                            nTr = 0;
                            for (fl1 = 1; fl1 <= delta; fl1 = fl1 + 1)
                            {
                                for (ni = 2; ni <= kHss; ni = ni + 1)
                                {
                                    nTr = nTr + 1;
                                    dopCalc[ni] = dopCalc[ni] + deltaTab;
                                    if (nTr == delta)
                                        break;
                                }
                                // end for ni
                                if (nTr == delta)
                                    break;
                            }
                            // end for fl1
                        }
                        // end if < 0 

                        delta = kRasExplic - kLegRas;
                        if (delta > 0)
                        {

                            nTr = 0;
                            for (fl1 = 1; fl1 <= delta; fl1 = fl1 + 1)
                            {
                                for (ni = 2; ni <= kHss; ni = ni + 1)
                                {
                                    nTr = nTr + 1;
                                    dopLeg[ni] = dopLeg[ni] - deltaTab;

                                    if (nTr == delta)
                                        break;
                                }
                                // end for ni
                                if (nTr == delta)
                                    break;
                            }
                            // end for fl1
                        }
                        // end if > 0 

                        if (delta < 0)
                        {

                            delta = kLegRas - kRasExplic;
                            nTr = 0;
                            for (fl1 = 1; fl1 <= delta; fl1 = fl1 + 1)
                            {
                                for (ni = 2; ni <= kHss; ni = ni + 1)
                                {
                                    nTr = nTr + 1;
                                    dopLeg[ni] = dopLeg[ni] + deltaTab;

                                    if (nTr == delta)
                                        break;
                                }
                                // end for ni
                                if (nTr == delta) break;
                            }
                            // end for fl1
                        }
                        // end if < 0 

                    }
                    // end if = 2


                    rCalSum = 0.0;
                    rLegSum = 0.0;
                    for (ni = 2; ni <= kHss; ni = ni + 1)
                    {

                        rCalSum = rCalSum + dopCalc[ni];
                        rLegSum = rLegSum + dopLeg[ni];
                    }
                    // end for ni

                    ShareString(sNew[1], iuz, razd, out kSplit, out word);
                    if (kSplit == 0)
                        return;

                    // The lead row keeps its own name but gets the lead values chosen above.
                    snew = word[1];

                    // part4 and part5 are the lead row's area strings, used when rebuilding that
                    // row below.
                    Precision_Set(iPrecision, DSquareRas, out part4, out bTab);
                    Precision_Set(iPrecision, dLegRas, out part5, out cc);

                    // Изменить сообщения и добавлять все заплатки
                    nTr = kStart + 1;
                    // Rows 2..kHss are written back in order at kStart + 2 onward. Each one is
                    // rebuilt as name, two spaces, calculated area, two spaces, legal area.
                    for (ns = 2; ns <= kHss; ns = ns + 1)
                    {

                        ShareString(sNew[ns], iuz, razd, out kSplit, out word);
                        if (kSplit == 0)
                            return;

                        Precision_Set(iPrecision, dopCalc[ns], out part1, out bTab);
                        Precision_Set(iPrecision, dopLeg[ns], out part2, out cc);

                        part3 = word[1] + "  " + part1 + "  " + part2;
                        nTr = nTr + 1;
                        sMessNew[nTr] = part3;
                    }
                    // end for ns

                    part3 = snew + "  " + part4 + "  " + part5;
                    // The lead row goes first, directly after kStart, in the same three-part
                    // format.
                    sMessNew[kStart + 1] = part3;

                    // One table per outer pass: leave the row loop so ns can move past the table's
                    // closing line.
                    break;
				}
				// end for kRas

				ns = ik + 1;
			}
			// end for kt
        }
        // end TablePrepare
        ///////////////////////////////////////


        //////////////////////////////////////////////////
        /// Breaks message  into pages 
        /*
        *	 Parametres:
        *				 sPixInch      - число пикселей  в 1 дюйме
        *				 dxSheet       - горизонтальный полный размер – пиксели
        *				 dySheet       - вертикальный полный размер – пиксели
        *				 hText         - размер шрифта – пиксели
        *				 iSquare       - номер единицы площади
        *				 iPrecision    - число позиций после запятой
        *				 sArea         - площадь границы ГЗ
        *				 arExter       - площадь заповедника
        *				 kPolFin       - число полигонов
        *				 namePol       - наименования полигонов
        *				 arCalcFin     - расчетные площади
        *				 arLegFin      - теоретические площади
        *		         k             - число разделов сообщения
        *				 sMess         - сообщения разделов
        *				 kNewMess      - число новых разделов           выход
        *				 sNewMess      - новые разделы сообщения      выход
        *				 kPage         - число страниц                 выход
        *				 k1, k2        - нач и конеч.н.р.с. k-страницы       выход
        *				 kp            - число разделов на 1-ом k-листе   выход
        *				 aCalc, aLeg   - площади полигонов                  выход 
        */
        public static void Page_Area(double sPixInch, int dxSheet, int dySheet, int hText, int k,
          string[] sMess, int kPolFin, string[] namePol, double[] arCalcFin, double[] arLegFin,
          out int kNewMess, string[] sNewMess, int iSquare, int iPrecision, out int kPage,
          int[] k1, int[] k2, int[] kp, double sArea, double arExter, double[] aCalc, double[] aLeg)
        {
            // Builds one print line per polygon ("name  calc  legal") in sNewMess, then splits
            // that list into pages. The result is k1/k2 ranges over sNewMess, unlike PageCount,
            // whose ranges refer to sMess. kNewMess and kPage are 0 if an array check fails.
            char[] razd = { ' ', ',' };
            string[] word;
            string comm = "", calArea = "", legAreaText = "";
            int bUn = 50;
            int kColPol;
            int p, qSeg, wSeg, y, kSeg, kY;
            int l, kTab, lHeader, lScale, dyPole, kLest;
            double xxx, calcArea, legArea, calcSum, legSum;

            xxx = 0.0;
            calcSum = 0.0;
            legSum = 0.0;

            kNewMess = 0;
            kPage = 0;

            int i9 = 0;
            kSeg = i9;
            kY = i9;
            y = i9;
            qSeg = i9;

            // Установите максимально допустипую длину массива
            int iuz1 = 999999;
            // The helpers receive iuz1 by ref. kPolFin must not exceed the value they leave there,
            // or a message box is shown and nothing is built.
            stringArray(namePol, ref iuz1);
            doubleArray(arCalcFin, ref iuz1);
            doubleArray(arLegFin, ref iuz1);
            if (kPolFin > iuz1)
            {
                MessageBox.Show("Index array Page_Area");
                return;
            }


            // Установите максимально допустипую длину массива
            iuz1 = 999999;

            // Same check for the arrays sized by message lines, against k.
            stringArray(sMess, ref iuz1);
            stringArray(sNewMess, ref iuz1);
            intArray(k1, ref iuz1);
            intArray(k2, ref iuz1);
            intArray(kp, ref iuz1);
            doubleArray(aCalc, ref iuz1);
            doubleArray( aLeg, ref iuz1);
            if (k > iuz1)
            {
                MessageBox.Show("Index array Page_Area");
                return;
            }

            // Вычислите размер столбца "площадь"
            lScale =  Convert.ToInt32(0.8*dxSheet/sPixInch);

            // Вычислите длину зоны с цифрами
            kColPol = Convert.ToInt32(0.1*dxSheet/sPixInch);

            // Установите длину координатной сетки
             l = 30;

            // lHeader is the running page height. It starts at the top margin l = 30, and l is
            // reused as the reset value after each page.
            lHeader = l;

            // Установите вычисленную выше высоту для полигонов
            dyPole = hText + hText/2;

            // Вычислите высоту нижней части страницы
            kLest = Convert.ToInt32(dySheet/sPixInch) - 10*hText;

            // Fills aCalc and aLeg per polygon. These are the fallback values for polygons that
            // have no row in sMess.
            Equal_Area(iSquare,iPrecision, sArea, arExter,kPolFin,arCalcFin,arLegFin, aCalc, aLeg);

            // Выполните подготовку массива комментарий
            for (p = 1; p <= kPolFin; p++)
            {
                // Each polygon first looks for a data row of its own in sMess. kSeg records
                // whether one was found.
                kSeg = 0;
                calcArea = 0.0;
                legArea = 0.0;
                for  (qSeg = 1; qSeg <= k; qSeg++)
                {
                    comm = sMess[qSeg];

                    ShareString(comm, bUn, razd, out kY, out word);
                    if (kY == 0)
                        return;

                    // One-word and two-word lines are skipped; only data rows can match a polygon
                    // name.
                    if (kY != 1)
                    {

                        if (kY != 2)
                        {
                            // The first row with the same name supplies the areas as written in
                            // the message. Its values are not passed through AreaConvert.
                            if (namePol[p] == word[1])
                            {
                                kSeg = kSeg+1;

                                calcArea = Convert.ToDouble(word[2]);
                                legArea = Convert.ToDouble(word[3]);

                                break;
                            }
                        }
                        // end if !=2

                    }
                    // end if !=1

                }
                // end for q


                // Если на  комментарии нет полигона
                if (kSeg == 0)
                {

                    // Without a matching row, the Equal_Area values are converted to the iSquare
                    // unit.
                    AreaConvert(aCalc[p], iSquare, out calcArea);
                    AreaConvert(aLeg[p], iSquare, out legArea); 
                }


                // Only the text outputs are used; the numeric outputs are discarded in xxx.
                Precision_Set(iPrecision, calcArea, out calArea, out xxx);
                Precision_Set(iPrecision, legArea, out legAreaText, out xxx);
                // счетчик строк комментария и формирование комментария
                kNewMess = kNewMess + 1;
                // Lines are appended from index 1, in polygon order.
                sNewMess[kNewMess] = namePol[p] + "  " + calArea + "  " + legAreaText;


                calcArea = Convert.ToDouble(calArea);
                legArea = Convert.ToDouble(legAreaText);

                // Суммирование значений для итогового комментария
                calcSum = calcSum + calcArea;
                legSum = legSum + legArea;

            }
            // end for p

            // Запишите данные вкладки -конец
            kNewMess = kNewMess + 1;
            // Appends "0" as a closing line after the polygon lines.
            sNewMess[kNewMess] = "0";


            // wSeg is the first line of the page being filled, and y counts lines placed on it.
            wSeg = 1;
            y = 0;

            for (kSeg = 1; kSeg <= kNewMess; kSeg++)
            {
                // Stops when the start index reaches the closing line. Each new page then adds a
                // header block of 4*dyPole + 2*(hText/2), which is 140 pixels for hText = 20.
                if(wSeg >= kNewMess)
                    break;

                // Установите начальное значение
                lHeader = lHeader + 2*dyPole + hText/2 + dyPole + hText/2 + dyPole;

                for (kY = wSeg; kY <= kNewMess; kY = kY + 1)
                {
                    comm = sNewMess[kY];

                    ShareString(comm, bUn, razd, out kTab, out word );

                    if (kTab == 0)
                        return;

                    // Если-комментарий
                    if (kTab == 1 || kTab == 2)
                    {
                        // Comment-like lines take no height; they just become the current end of
                        // the page.
                        qSeg = kY;
                    }
                    else
                    {
                        // Подсчитайте и суммируйте длину
                        lHeader = lHeader + dyPole;

                        // The last line always ends the page, whatever the height.
                        if (kY == kNewMess)
                        {
                            qSeg = kNewMess;
                            break;
                        }

                        if (lHeader < kLest)
                        {
                            y = y + 1;
                            qSeg = kY;
                        }
                        else if (lHeader >= kLest)
                        {

                            qSeg = kY;
                            // If no line has fitted yet, no page is recorded. wSeg then moves past
                            // this line.
                            if (y <= 0)
                                break;

                            kPage = kPage + 1;
                            // kp holds the number of lines on the page, including the one that
                            // overflowed. In the example that is 25 - 1 + 1 = 25.
                            kp[kPage] = kY - wSeg + 1;
                            lHeader = l;
                            y = 0;
                            break;
                        }


                    }
                    // [end] если-комментарий


                }
                // end for  

                if (y > 0)
                {

                    // Closes a page that ended without overflowing, such as at the last line, with
                    // qSeg - wSeg + 1 lines.
                    kPage = kPage + 1;
                    kp[kPage] = qSeg - wSeg + 1;
                    lHeader = l;
                    y = 0;
                }


                // Рассчитайте концовку страниц
                wSeg = qSeg + 1;

            }
            // end for 


            if (kPage > 0)
            {
                // Because kp holds counts rather than end indices, each page ends at the previous
                // end plus its count. Example: kp = {25, 10} gives pages 1..25 and 26..35.
                k1[1] = 1;
                k2[1] = kp[1];

                if (kPage > 0)
                {
                    for (kSeg = 2; kSeg <= kPage; kSeg++)
                    {

                        k1[kSeg] = k2[kSeg - 1] + 1;
                        k2[kSeg] = k2[kSeg - 1] + kp[kSeg];
                    }
                }

            }
        }
        // end Page_Area
        ////////////////////////////////////////
    }
}
