/*
 * Survey routines that work on parallel 1-based arrays of point names and coordinates (slot 0
 * unused), where a zero coordinate means the value was not measured. Ground points are paired with
 * image or final points by exact name match: xyzCenter and DifCoord turn the pairs into centroids
 * and discrepancies, while TransItems, AbsItems and ModelOrient use them to orient a model. Every
 * least-squares fit follows one scheme. FactNorm and FormMatrix add into a flat n×n normal matrix
 * and a right side, Minv inverts the matrix in place, and Gmprd multiplies the inverse by
 * the negated right side to give the unknowns. PolyFact and CoorPnt fit and evaluate a polynomial
 * correction, which PolyCoor applies one coordinate per call. Several routines size-check their
 * arrays first; on failure they show a message box and return early.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        //находим центр масс
        public static void xyzCenter(int kGeo, String[] nameGeo, double[] xGeo, double[] yGeo, double[] zGeo,
                                     int kFin, ref String[] nameFin, ref double[] xFin, ref double[] yFin, ref double[] zFin,
                                     out int kxy, out double xc, out double yc, ref double[] xFot, ref double[] yFot, ref double[] dxDop, ref double[] dyDop,
                                     out int kz, out double zc, ref double[] xDop, ref double[] yDop, ref double[] zFot, ref double[] dzDop)
        {
            // Pairs each ground point with the first final point of the same name and sorts it by
            // which ground coordinates are nonzero. With x, y and z all set it is both a plan and
            // a height point; with x and y only it is a plan point; with z only it is a height
            // point; any other mix is ignored. Plan points fill xFot, yFot, dxDop and dyDop in
            // slots 1..kxy, and height points fill xDop, yDop, zFot and dzDop in slots 1..kz. The
            // centroids xc, yc and zc are means of the final coordinates, not the ground ones.
            int i, j, kxy1, kz1;
            double sumX, sumY, sumZ;
            kxy1 = kz1 = 0;
            sumX = sumY = sumZ = 0;


            for (i = 1; i <= kGeo; i++)
            {
                for (j = 1; j <= kFin; j++)
                {
                    // String == compares exactly and case-sensitively; the break below keeps only
                    // the first final point for each ground name.
                    if (nameGeo[i] == nameFin[j])
                    {
                        //если все координаты заданы 
                        if (xGeo[i] != 0 && yGeo[i] != 0 && zGeo[i] != 0)
                        {
                            kxy1 = kxy1 + 1;                //считаем количество точек для нахождения ц.м.
                            xFot[kxy1] = xFin[j];
                            yFot[kxy1] = yFin[j];
                            // Differences are final minus ground, e.g. final x 1005.2 against
                            // ground 1000.0 gives 5.2.
                            dxDop[kxy1] = xFin[j] - xGeo[i];
                            dyDop[kxy1] = yFin[j] - yGeo[i];
                            sumX = sumX + xFin[j];
                            sumY = sumY + yFin[j];
                            //----------------------------------
                            //считаем количество точек для нахождения ц.м по Z
                            kz1 = kz1 + 1;
                            xDop[kz1] = xFin[j];
                            yDop[kz1] = yFin[j];
                            zFot[kz1] = zFin[j];
                            dzDop[kz1] = zFin[j] - zGeo[i];
                            sumZ = sumZ + zFin[j];

                        }
                        if (xGeo[i] != 0 && yGeo[i] != 0 && zGeo[i] == 0)
                        {
                            kxy1 = kxy1 + 1;                //считаем количество точек для нахождения ц.м.
                            xFot[kxy1] = xFin[j];
                            yFot[kxy1] = yFin[j];
                            dxDop[kxy1] = xFin[j] - xGeo[i];
                            dyDop[kxy1] = yFin[j] - yGeo[i];
                            sumX = sumX + xFin[j];
                            sumY = sumY + yFin[j];
                        }
                        if (xGeo[i] == 0 && yGeo[i] == 0 && zGeo[i] != 0)
                        {
                            //считаем количество точек для нахождения ц.м по Z
                            kz1 = kz1 + 1;
                            xDop[kz1] = xFin[j];
                            yDop[kz1] = yFin[j];
                            zFot[kz1] = zFin[j];
                            dzDop[kz1] = zFin[j] - zGeo[i];
                            sumZ = sumZ + zFin[j];
                        }

                        break;


                    }//конец if (nameGeo[i] == nameFin[j])
                }//конец for(j=1;j<=kFin;j++)
            }//конец for(i=1;i<=kGeo;i++)


            kxy = kxy1;
            kz = kz1;
            // With no qualifying plan points kxy1 is 0, so these double divisions give NaN instead
            // of throwing; the same holds for zc when kz1 is 0.
            xc = sumX / kxy1;
            yc = sumY / kxy1;
            zc = sumZ / kz1;
        }

        //вычисление параметров
        public static void PolyFact(int kp, double[] xp, double[] yp, double[] dz, out int mm, ref double[] b,int iParam  )
        {

            // Fits the coefficients b of a polynomial in (xp, yp) to the values dz by least
            // squares. nEqua is passed as 0, so FactNorm picks the term count itself: m = kp − 1
            // when kp < 6, otherwise 5. For example, kp = 4 gives the terms 1, x, y, and kp = 10
            // gives 1, x, y, x², xy (in y-first order when iParam is 2). The right side is negated
            // before solving, so b reproduces −dz. If dz holds final-minus-ground differences such
            // as dxDop, the polynomial yields ground minus final, which is the correction PolyCoor
            // adds.
            int i, j, m;
            int[] iText1 = new int[10];
            int[] iText2 = new int[10];
            double dd;
            // aa holds the m×m normal matrix in slots 1..m·m (49 at most). b needs at least eight
            // slots, because slots 1..7 are cleared below and FactNorm adds into them.
            double[] aa = new double[51];
            double[] bb = new double[10];

            // FactNorm and FormMatrix only add into aa and b, so both are zeroed first.
            for (i = 1; i <= 50; i++) aa[i] = 0;
            for (i = 1; i <= 7; i++) b[i] = 0;

            //вычисляем матрицу нормальных уравнений по "а" ( первый раз nEqua=0 )
            j = 0;
            FactNorm(j, kp, xp, yp, dz, ref aa, ref b, out m, iParam);

            // bb takes the negated right side. Once Minv has replaced aa by its inverse,
            // Gmprd writes inverse × bb back into b, overwriting it with the coefficients.
            for (i = 1; i <= m; i++) bb[i] = -b[i];

            //обращаем матрицу нормальных уравнений по "aa"
            Minv(ref aa, m, out dd, ref iText1, ref iText2);

            //вычисляем параметры преобразования по "b"
            Gmprd(aa, bb, ref b, m, m, 1);



            mm = m;

        }


        /// <summary>
        /// Applies the polynomial from PolyFact to kf points, updating in place only the coordinate
        /// chosen by nRec (1 = x, 2 = y, 3 = z). The polynomial is evaluated at coordinates shifted
        /// by (xh, yh), so b must have been fitted on points shifted by the same origin, with the
        /// same m and iParam. A call with nRec = 1 rewrites xf, and a later call with nRec = 2
        /// reads it. The y correction is then evaluated at the corrected x, so call order matters.
        /// </summary>
        public static void PolyCoor(int kf, int nRec, ref double[] xf, ref double[] yf, ref double[] zf,
                                    double xh, double yh, double zh, int m, double[] b, int iParam  )
        {
            int i;
            double xt, yt, zt, xfr;
            for (i = 1; i <= kf; i++)
            {
                //смотрим координаты, подающиеся на преобразование
                xt = xf[i] - xh;
                yt = yf[i] - yh;
                zt = zf[i] - zh;


                //получаем разности 
                CoorPnt(m, xt, yt, b, out xfr,iParam);
                // xt + xh restores the original coordinate, so each branch just adds the
                // correction xfr; e.g. xf 512.0 with xh 500.0 and xfr −0.3 becomes 511.7. Any
                // other nRec leaves the point unchanged.
                if (nRec == 1)
                {
                    //прибавляем к разности исходную координату и смещение
                    xf[i] = xt + xfr + xh;
                }
                if (nRec == 2)
                {
                    yf[i] = yt + xfr + yh;
                }
                if (nRec == 3)
                {
                    zf[i] = zt + xfr + zh;
                }
            }
        }
        //Подпрограмма проверки фототриангуляционной сети на предмет того,
        //попали ли три литерных точки в полосу.
        //Ширина полосы определяется как одна четвертая от длины полосы. 

        public static void MonoMark(int kMet, double[] x, double[] y, out int kMark, ref int[] nt, ref double[] xt, ref double[] yt, out int iprz)
        {
            // Splits the x range of the kMet points into three bands, each measured from a quarter
            // of the length. The first lies around the minimum x (xm ± dx), the second around the
            // maximum x (xm1 ± dx), and the third between them (xm + dx to xm1 − dx). Points
            // strictly inside a band are sorted by y and written to fixed marker slots in nt, xt
            // and yt. The low-x end uses slots 1, 3, 5, the high-x end 2, 4, 6, and the middle 3,
            // 4 or 7, 8. kMark is the last slot assigned; slots not assigned keep their old
            // contents.
            int i, j, k, i1, i2, j1;
            double xm, xm1, dx, dx1, dx2, temp1, temp2;
            // xx and yy hold at most nine points per band, in slots 1..9.
            double[] xx = new double[10];
            double[] yy = new double[10];

            temp1 = temp2 = 0;          //тупое присваивание для уменьшения кол-ва предупреждений

            iprz = 0;
            // xm and xm1 start at ±9999999 so the first point replaces them; with kMet 0 they stay
            // there and no band receives a point.
            xm = 9999999;
            xm1 = -9999999;

            //Ищем минимальное и максимальное значения координаты х для определения длины полосы 
            for (i = 1; i <= kMet; i++)
            {
                if (x[i] < xm) xm = x[i];
                if (x[i] > xm1) xm1 = x[i];
            }

            // Example: x from 0 to 100 gives dx 25, so the bands are (−25, 25), (75, 125) and (25,
            // 75). A point exactly at 25 or 75 falls in no band. When all x are equal, dx is 0,
            // every band is empty and kMark stays 0.
            dx = (xm1 - xm) / 4;
            j1 = 0;

            //Определяем полосы 
            for (i1 = 1; i1 <= 3; i1++)
            {
                if (i1 == 1)
                {
                    temp1 = xm - dx;
                    temp2 = xm + dx;
                }
                if (i1 == 2)
                {
                    temp1 = xm1 - dx;
                    temp2 = xm1 + dx;
                }
                if (i1 == 3)
                {
                    temp1 = xm + dx;
                    temp2 = xm1 - dx;
                }

                j = 0;
                for (i = 1; i <= kMet; i++)
                {
                    if ((x[i] > temp1) && (x[i] < temp2))
                    {
                        j = j + 1;
                        xx[j] = x[i];
                        yy[j] = y[i];

                    }
                }

                // A lone point at the low-x end goes to slot 1 and one at the high-x end to slot
                // 2. A lone middle point is not stored, though it still sets iprz to 1.
                if (j == 1)
                {
                    iprz = 1;
                    if (i1 == 1)
                    {
                        j1 = 1;
                        nt[j1] = 1;
                        xt[j1] = xx[1];
                        yt[j1] = yy[1];
                    }
                    if (i1 == 2)
                    {
                        j1 = 2;
                        nt[j1] = 2;
                        xt[j1] = xx[1];
                        yt[j1] = yy[1];
                    }
                }
                //Если в полосе две или более точек, то сортируем их по y 
                if (j > 1)
                {
                    // Exchange sort on yy that swaps xx along with it, so the pairs stay together;
                    // afterwards yy[1] is the smallest y.
                    for (i = 1; i < j; i++)
                    {
                        i2 = i + 1;
                        for (k = i2; k <= j; k++)
                        {
                            if (yy[i] > yy[k])
                            {
                                dx1 = xx[i];
                                dx2 = yy[i];
                                xx[i] = xx[k];
                                yy[i] = yy[k];
                                xx[k] = dx1;
                                yy[k] = dx2;
                            }
                        }
                    }
                    //Case 2-х точек в вершинах угла 
                    if (i1 == 1)
                    {
                        // Low-x end: with two points the smaller y goes to slot 1 and the larger
                        // to slot 3, with iprz 4. With three points the smallest goes to 1, the
                        // middle to 5 and the largest to 3, with iprz 8. Four or more points are
                        // sorted but not stored.
                        if (j == 2)
                        {
                            iprz = 4;
                            nt[1] = 1;
                            xt[1] = xx[1];
                            yt[1] = yy[1];
                            j1 = 3;
                            nt[3] = 3;
                            xt[3] = xx[2];
                            yt[3] = yy[2];

                        }
                        if (j == 3)
                        {
                            iprz = 8;
                            nt[1] = 1;
                            xt[1] = xx[1];
                            yt[1] = yy[1];
                            j1 = 5;
                            nt[5] = 5;
                            xt[5] = xx[2];
                            yt[5] = yy[2];
                            nt[3] = 3;
                            xt[3] = xx[3];
                            yt[3] = yy[3];

                        }
                    }
                    // The high-x end fills slots in the opposite y order. The largest y goes to
                    // slot 2 and the smallest to slot 4; with three points the middle one goes to
                    // slot 6. iprz is not changed here.
                    if (i1 == 2)
                    {
                        if (j == 2)
                        {
                            nt[2] = 2;
                            xt[2] = xx[2];
                            yt[2] = yy[2];
                            j1 = 4;
                            nt[4] = 4;
                            xt[4] = xx[1];
                            yt[4] = yy[1];
                        }
                        if (j == 3)
                        {
                            nt[2] = 2;
                            xt[2] = xx[3];
                            yt[2] = yy[3];
                            j1 = 6;
                            nt[6] = 6;
                            xt[6] = xx[2];
                            yt[6] = yy[2];
                            nt[4] = 4;
                            xt[4] = xx[1];
                            yt[4] = yy[1];

                        }
                    }
                    // Middle band with two points: they fill slots 3 and 4 when the end bands left
                    // j1 at 2, or slots 7 and 8 when j1 is 6. Any other j1 stores nothing, so the
                    // outcome depends on the end bands processed before.
                    if (i1 == 3)
                        if (j == 2)
                        {
                            if (j1 == 2)
                            {
                                nt[3] = 3;
                                xt[3] = xx[1];
                                yt[3] = yy[1];
                                j1 = 4;
                                nt[4] = 4;
                                xt[4] = xx[2];
                                yt[4] = yy[2];
                            }
                            if (j1 == 6)
                            {
                                nt[7] = 7;
                                xt[7] = xx[1];
                                yt[7] = yy[1];
                                j1 = 8;
                                nt[8] = 8;
                                xt[8] = xx[2];
                                yt[8] = yy[2];

                            }

                        }
                }

            }

            //Определяем количество точек в модели 
            kMark = j1;

        }//end MonoMark()

        //подпрограмма вычисления координат расчётной точки по их разностям на основе
        //многочленов вида f=a0 + a1x + a2y + a3x^2 + a4yx + a5y^2 for iParam = 1  x
        //многочленов вида g=b0 + b1y + b2x + b3y^2 + b4xy + b5x^2 for iParam = 1  y
        //при n=6


        public static void CoorPnt(int nEqua, double x, double y, double[] a, out double xt, int iParam )
        {

            // Evaluates the polynomial with coefficients a[1..nEqua] at (x, y). The basis is 1, x,
            // y, x², xy, y², x³ for iParam 1 and 1, y, x, y², xy, x², y³ for iParam 2. That is the
            // order FactNorm uses, so coefficients fitted there apply here. Example: iParam 1,
            // nEqua 3, a = {_, 2, 0.5, −1}, x 4, y 3 gives 2 + 2 − 3 = 1. For any other iParam the
            // basis stays zero and xt is 0.
            int i;
            double xx;
            double[] xxx = new double[10];
            xt = 0;

            //--
            int res = 999999;
            // res starts at 999999 and goes to doubleArray with a; if nEqua exceeds the value that
            // comes back, a message is shown and xt stays 0.
            doubleArray(a, ref res);

            if (nEqua > res)
            {
                MessageBox.Show("Index array CoorPnt");
                return;
            }
            //--

            if (iParam == 1)
            //вычисляем аргументы функции d= f(x,y)  nEqua=n    
            {
                xxx[1] = 1;
                xxx[2] = x;
                xxx[3] = y;
                xxx[4] = x * x;
                xxx[5] = x * y;
                xxx[6] = y * y;
                xxx[7] = x * x * x;
            }
            //--
            if (iParam == 2)
            //вычисляем аргументы функции d= f(y,x)  nEqua=n    
            {
                xxx[1] = 1;
                xxx[2] = y;
                xxx[3] = x;
                xxx[4] = y * y;
                xxx[5] = x * y;
                xxx[6] = x * x;
                xxx[7] = y * y * y;
            }


            xx = 0;
            //вычисляем d  с помощью функции
            for (i = 1; i <= nEqua; i++)
            {
                xx = xx + a[i] * xxx[i];
            }
            xt = xx;

        }

        //произведение матриц r = a*b
        public static void Gmprd(double[] a, double[] b, ref double[] r, int n, int m, int l)
        {
            //n кол-во строк в a;
            //m кол-во столбцов в a и строк в b;
            //l кол-во столбцов в b;

            int i, j;
            // Multiplies the n×m matrix a by the m×l matrix b into r, all stored column by column
            // in 1-based flat arrays: element (row, col) of a sits at row + (col − 1)·n. ij walks
            // r in that order, nn steps along a row of a by adding n, and kk steps down a column
            // of b. Example: n = m = 2 and l = 1 give r[1] = a[1]b[1] + a[3]b[2] and r[2] =
            // a[2]b[1] + a[4]b[2]. r must be a separate array from a and b, since each r[ij] is
            // zeroed before its sum.
            int ij = 0;
            int nn;
            int ik;


            ik = -m;

            for (i = 1; i <= l; i++)
            {
                ik = ik + m;

                for (j = 1; j <= n; j++)
                {
                    ij = ij + 1;
                    int kk;
                    nn = j - n;
                    kk = ik;
                    r[ij] = 0;

                    for (int k = 1; k <= m; k++)
                    {
                        nn = nn + n;
                        kk = kk + 1;
                        r[ij] += a[nn] * b[kk];
                    }
                }
            }

        }


        //Обращение матрицы aa для эквивалентного массива
        //aa[1:_ n*n,1:n]
        //такое деление исходного массива было сделано для
        //быстродействия
        public static void Minv(ref double[] a, int n, out double d, ref int[] l, ref int[] m)
        {
            // Inverts the n×n matrix in a in place by Gauss–Jordan elimination with full pivoting.
            // At step k the largest remaining element in absolute value becomes the pivot, its row
            // and column are swapped into place, and l and m record the swaps; the final loop
            // undoes them in reverse order. d stays 1 on success and becomes 0 at an exactly zero
            // pivot, in which case a is returned partly transformed. The inverse of a transpose is
            // the transpose of the inverse, so the result holds in either storage layout. l and m
            // need n + 1 slots.
            d = 1;
            int nk = -n;
            int k, i, j, kk, ij, iz, ki, ji, j1;
            double biga;
            for (k = 1; k <= n; k++)
            {
                nk += n;
                l[k] = k;
                m[k] = k;
                kk = nk + k;

                biga = a[kk];
                for (i = k; i <= n; i++)
                //Смотрим по строкам матрицы разех
                {
                    // iz + j addresses element (i, j) as n·(i − 1) + j; the search covers only
                    // rows and columns k..n that are not yet pivoted.
                    iz = n * (i - 1);
                    for (j = k; j <= n; j++)
                    //Смотрим по столбцам матрицы разех 
                    {
                        ij = iz + j;
                        if (Math.Abs(biga) < Math.Abs(a[ij]))
                        {
                            biga = a[ij];
                            l[k] = j;
                            m[k] = i;
                        }
                    }
                }

                //Если номер столбца с максимальным элементом не равен k, то
                //делаем перестановку всех элементов i-го столбца с k-м. И наоборот
                j = l[k];
                // Each swap negates one side of the exchanged pair; the reverse swaps at the end
                // negate again.
                if (j > k)
                {
                    ki = k - n;
                    for (i = 1; i <= n; i++)
                    {
                        ki = ki + n;
                        double savei;
                        savei = -a[ki];
                        j1 = ki - k + j;
                        a[ki] = a[j1];
                        a[j1] = savei;
                    }
                }

                //Если номер строки с максимальным элементом не равен k, то
                //делаем перестановку всех элементов J-oй строки с k-й. И наоборот
                j = m[k];
                if (j > k)
                {
                    iz = n * (j - 1);
                    for (i = 1; i <= n; i++)
                    {
                        ji = nk + i;
                        j1 = iz + i;
                        double saveij;
                        saveij = -a[ji];
                        a[ji] = a[j1];
                        a[j1] = saveij;

                    }

                }
                //Проверяем, не равен ли макс. элемент 0
                if (biga == 0)
                {
                    // An exact zero pivot means every remaining element is zero, so the matrix is
                    // singular; tiny nonzero pivots are accepted.
                    d = 0;
                    return;
                }


                // Elimination in three loops. First the pivot row (slots n·(k − 1) + j) is divided
                // by −pivot. Next, every element outside the pivot row and column gains the
                // product of its pivot-row and pivot-column entries. Finally the pivot column is
                // divided by the pivot, and the pivot itself becomes its reciprocal.
                for (j = 1; j <= n; j++)
                {

                    if (j != k)
                    {
                        ki = nk + j;
                        a[ki] = a[ki] / (-biga);
                    }
                }

                for (j = 1; j <= n; j++)
                {
                    ki = nk + j;
                    double ak;
                    ak = a[ki];
                    int ij1;
                    ij1 = j - n;
                    for (i = 1; i <= n; i++)
                    {
                        ij1 = ij1 + n;
                        if (j != k)
                        {
                            if (i != k)
                            {
                                j1 = ij1 - j + k;
                                a[ij1] = ak * a[j1] + a[ij1];
                            }
                        }
                    }
                }

                j1 = k - n;
                for (i = 1; i <= n; i++)
                {
                    j1 = j1 + n;
                    if (i != k)
                    {
                        a[j1] = a[j1] / biga;
                    }
                }
                a[kk] = 1 / biga;

            }



            // Undo pass: k runs from n − 1 down to 1. Step n never swaps, since its search sees
            // only element (n, n). Each recorded interchange is reversed in the opposite
            // orientation from the forward pass.
            k = n;
            int i1;
            do
            {
                k = k - 1;
                if (k <= 0)
                {
                    return;
                }


                j = l[k];
                if (j > k)
                {
                    ki = n * (k - 1);
                    iz = n * (j - 1);
                    for (i = 1; i <= n; i++)
                    {
                        j1 = ki + i;
                        double ik;
                        ik = a[j1];
                        i1 = iz + i;
                        a[j1] = -a[i1];
                        a[i1] = ik;
                    }
                }

                i = m[k];
                if (i > k)
                {
                    ji = k - n;
                    for (j = 1; j <= n; j++)
                    {
                        ji = ji + n;
                        double ik;
                        ik = a[ji];
                        j1 = ji - k + i;
                        a[ji] = -a[j1];
                        a[j1] = ik;

                    }
                }


            } while (k > 0);



        }

        /// <summary>
        /// Adds one observation equation per point to the normal equations. For point i it builds
        /// the basis vector a, in CoorPnt's term order as chosen by iParam, and FormMatrix adds
        /// a·aᵀ to aa and a·dv[i] to b. The term count j is min(nEqua, 7) when nEqua &gt; 1. When
        /// nEqua ≤ 1 it is k − 1 for fewer than six points and 5 otherwise, so there are always
        /// fewer terms than points. nDeg returns that count and is 0 when k is 0. aa and b are not
        /// cleared here.
        /// </summary>
        public static void FactNorm(int nEqua, int k, double[] x, double[] y, double[] dv, ref double[] aa, ref double[] b, out int nDeg,int iParam)
        {
            int i, j;
            // a has slots 1..9; only 1..7 are filled.
            double[] a = new double[10];

            j = 0;


            for (i = 1; i <= k; i++)
            //Берём поочерёдно координаты x и y (x[i] и y[i])
            {
                double xg, yg;
                xg = x[i];
                yg = y[i];

                //--
                //Многочлен в виде f=ax0 + ax1x + ax2y + ax3xx + ax4yx + ax5yy + ax6xxx


                if (iParam == 1)  //x
                {
                    a[1] = 1;
                    a[2] = xg;
                    a[3] = yg;
                    a[4] = xg * xg;
                    a[5] = xg * yg;
                    a[6] = yg * yg;
                    a[7] = xg * xg * xg;
                }
                //--
            //Многочлен в виде g=ay0 + ay1y + ay2x + ay3yy + ay4xy + ay5xx + ay6yyy
                if (iParam == 2)  //y
                {
                    a[1] = 1;
                    a[2] = yg;
                    a[3] = xg;
                    a[4] = yg * yg;
                    a[5] = xg * yg;
                    a[6] = xg * xg;
                    a[7] = yg * yg * yg;
                }

                j = nEqua;
                if (nEqua > 7) j = 7;
                if (nEqua <= 1)
                {
                    // Example: k = 4 points gives j = 3 (1, x, y); k = 8 gives j = 5 (1, x, y, x²,
                    // xy); k = 1 gives j = 0 and nothing is added.
                    if (k < 6) j = k - 1;
                    else j = 5;
                }

                FormMatrix(a, ref aa, dv[i], ref b, j, 1);
            }
            nDeg = j;

        }//end FactNorm

        //Подпрограмма формирует одну часть матрицы нормильных уравнений;
        //Матрица A4 описывается одной строкой.
        public static void FormMatrix(double[] a, ref double[] aa, double w, ref double[] b, int n, double p)
        {
            // Adds one weighted observation to the normal equations, for i, j = 1..n: aa[(i − 1)·n
            // + j] grows by a[i]·a[j]·p and b[i] by a[i]·w·p, where w is the observed value and p
            // the weight. k tracks the first slot of row i. Example: n = 2, a = {_, 1, 3}, w = 2,
            // p = 1 adds 1, 3, 3, 9 to aa[1..4] and 2, 6 to b[1..2]. aa needs n·n + 1 slots.
            int k = 1;
            {
                int j;
                for (int i = 1; i <= n; i++)
                {
                    for (j = 1; j <= n; j++)
                    {
                        int ij;
                        ij = j + k - 1;
                        aa[ij] = aa[ij] + a[j] * a[i] * p;
                    }
                    k = k + n;
                    b[i] = b[i] + a[i] * w * p;
                }
            }
        }

        /// <summary>
        /// Orients image points to ground in four steps. TransItems finds both centroids plus a
        /// representative scale and rotation angle from the matched points, and TransFoto turns
        /// xFoto and yFoto by that angle about the image centroid. AbsItems then refines three
        /// angles, the scale and the shifts by iterated least squares, and AbsOrient2 applies them
        /// to the image coordinates. xDop and yDop go to TransItems as its per-point scale and
        /// angle arrays, so they come back holding those. scale becomes 0 if the ground arrays fail
        /// the size check and stays 1 if the image arrays fail.
        /// </summary>
        public static void ModelOrient(int kGeo, String[] nameGeo, double[] xGeo, double[] yGeo, double[] zGeo,
                             int kFot, ref String[] fotoName, ref double[] xFoto, ref double[] yFoto, ref double[] zFoto,
                             ref String[] dopName, ref double[] xDop, ref double[] yDop, out double scale)
        {
            int kDop;
            double angle;
            double[] pFact = new double[10];
            scale = 1;
            double e1, e2, e3, fx, fy, dzc, angX, angY, angZ, camX, camY, camZ, focus;

            //--
            int res = 999999;
            stringArray(nameGeo, ref res);
            doubleArray(xGeo, ref res);
            doubleArray(yGeo, ref res);
            doubleArray(zGeo, ref res);

            if (kGeo > res)
            {
                MessageBox.Show("Index array ModelOrient");
                scale = 0;
                return;
            }

            res = 999999;
            stringArray(fotoName, ref res);
            doubleArray(xFoto, ref res);
            doubleArray(yFoto, ref res);
            doubleArray(zFoto, ref res);
            stringArray(dopName, ref res);
            doubleArray(xDop, ref res);
            doubleArray(yDop, ref res);

            if (kFot > res)
            {
                MessageBox.Show("Index array ModelOrient");
                return;
            }
            //--

            TransItems(kGeo, nameGeo, xGeo, yGeo, zGeo, kFot, fotoName, xFoto, yFoto, zFoto, out kDop, ref dopName, ref xDop, ref yDop, ref pFact);

            // pFact layout from TransItems: slots 1–3 hold the ground centroid, 4–6 the image
            // centroid, 7 the scale and 8 the angle.
            e1 = pFact[1];
            e2 = pFact[2];
            e3 = pFact[3];
            fx = pFact[4];
            fy = pFact[5];
            dzc = pFact[6];
            scale = pFact[7];
            angle = pFact[8];

            TransFoto(kFot, ref xFoto, ref yFoto, angle, fx, fy);
            AbsItems(kGeo, nameGeo, xGeo, yGeo, zGeo, kFot, fotoName, xFoto, yFoto, zFoto, scale,
                     e1, e2, e3, fx, fy, dzc, out angX, out angY, out angZ, out camX, out camY, out camZ, out focus);

            // focus is the scale AbsItems ended with, replacing the first estimate from
            // TransItems.
            scale = focus;
            e1 = camX;
            e2 = camY;
            e3 = camZ;
            AbsOrient2(kFot, ref xFoto, ref yFoto, ref zFoto, e1, e2, e3, fx, fy, dzc, scale, angX, angY, angZ);
        }//end ModelOrient()

        /// <summary>
        /// Rotates the vector (a, b, c) by the direction-cosine matrix DirCosin builds from the
        /// angles e1, e2, e3; each output is one row (l1–l3, l4–l6 or l7–l9) dotted with the input.
        /// </summary>
        public static void Trans(double a, double b, double c, double e1, double e2, double e3, out double aa, out double bb, out double cc)
        {
            double l1, l2, l3, l4, l5, l6, l7, l8, l9;

            DirCosin(e1, e2, e3, out l1, out l2, out l3, out l4, out l5, out l6, out l7, out l8, out l9);

            aa = a * l1 + b * l2 + c * l3;
            bb = a * l4 + b * l5 + c * l6;
            cc = a * l7 + b * l8 + c * l9;
        }

        /// <summary>
        /// The first pass averages ground and image coordinates over matched points, using only the
        /// first image point of each name. Plan centroids use points with a nonzero ground x or y,
        /// and height centroids use those with a nonzero ground z. The second pass has no break, so
        /// every image point with a matching name yields an entry. For each plan point, offsets
        /// from the centroids give a ground-to-image length ratio (ScaleFact) and a bearing
        /// difference (AngleDifference), kept when the ratio is at least 0.001. The entries are
        /// sorted by scale, and one representative scale and angle go to pFact with the centroids.
        /// </summary>
        public static void TransItems(int kPnt, string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt,
                                        int kFot, string[] fotName, double[] xFot, double[] yFot, double[] zFot,
                                        out int kDop, ref string[] dopName, ref double[] dopScl, ref double[] dopAng, ref double[] pFact)
        {
            int i, j, k, dk;
            double dx, dy, dxf, dyf, scale, scaleM, tempAngle, xg, yg, zg, xf, yf, zf, kxy, kz;
            string sdn = "";
            kDop = 0;
            scaleM = tempAngle = 0;
            xg = yg = zg = 0;
            xf = yf = zf = 0;
            kxy = kz = 0;
            for (i = 1; i <= kPnt; i++)
            {
                for (j = 1; j <= kFot; j++)
                {
                    if (namePnt[i] == fotName[j])
                    {
                        if (xPnt[i] != 0 || yPnt[i] != 0)
                        {
                            xg += xPnt[i];
                            yg += yPnt[i];
                            xf += xFot[j];
                            yf += yFot[j];
                            kxy = kxy + 1;
                        }
                        if (zPnt[i] != 0)
                        {
                            zg += zPnt[i];
                            zf += zFot[j];
                            kz += 1;
                        }
                        break;
                    }
                }
            }
            // With no plan points kxy is 0 and the plan centroids become NaN; with kz 0 the height
            // centroids stay 0.
            xg /= kxy; yg /= kxy; xf /= kxy; yf /= kxy;
            if (kz > 0) { zg /= kz; zf /= kz; }
            dk = 0;
            for (i = 1; i <= kPnt; i++)
            {
                for (j = 1; j <= kFot; j++)
                {
                    if (namePnt[i] == fotName[j])
                    {
                        if (xPnt[i] != 0 || yPnt[i] != 0)
                        {
                            dx = xPnt[i] - xg;
                            dy = yPnt[i] - yg;
                            dxf = xFot[j] - xf;
                            dyf = yFot[j] - yf;
                            // ScaleFact returns 0 when either offset is shorter than 0.01, e.g.
                            // for a point lying on the centroid, and the test below drops such
                            // points.
                            ScaleFact(dy, dx, dxf, dyf, out scale);
                            if (!(scale < 0.001))
                            {
                                dk += 1;
                                dopName[dk] = namePnt[i];
                                dopAng[dk] = AngleDifference(dy, dx, dxf, dyf);
                                dopScl[dk] = scale;
                            }
                        }
                    }
                }
            }
            // Exchange sort by ascending scale, moving the name and angle with each scale so every
            // triple stays together.
            for (i = 1; i < dk; i++)
            {
                k = i + 1;
                for (j = k; j <= dk; j++)
                {
                    if (dopScl[i] > dopScl[j])
                    {
                        sdn = dopName[i];
                        scaleM = dopScl[i];
                        tempAngle = dopAng[i];
                        dopName[i] = dopName[j];
                        dopScl[i] = dopScl[j];
                        dopAng[i] = dopAng[j];
                        dopName[j] = sdn;
                        dopScl[j] = scaleM;
                        dopAng[j] = tempAngle;
                    }
                }
            }
            kDop = dk;
            // Two entries are averaged. With more, the entry at (dk + 1) / 2 (integer division) is
            // taken, e.g. entry 2 for dk 3 or 4, and its own angle comes with it. With one entry
            // or none, scale and angle stay 0.
            if (dk == 2)
            {
                scaleM = 0.5 * (dopScl[1] + dopScl[2]);
                tempAngle = 0.5 * (dopAng[1] + dopAng[2]);
            }
            if (dk > 2)
            {
                i = (dk + 1) / 2; scaleM = dopScl[i]; tempAngle = dopAng[i];
            }
            pFact[1] = xg;
            pFact[2] = yg;
            pFact[3] = zg;
            pFact[4] = xf;
            pFact[5] = yf;
            pFact[6] = zf;
            pFact[7] = scaleM;
            pFact[8] = tempAngle;
        }

        /// <summary>
        /// Solves iteratively for seven unknowns: the rotation angles p, q, r (starting at 0), the
        /// scale rcp, and the shift xss, yss, zss (starting at the ground centroid xo, yo, zo).
        /// Each of up to 20 passes rebuilds the direction cosines. It then adds two equations per
        /// matched plan point and one per height point to a 7×7 normal system with weight 0.01. The
        /// system is solved as in PolyFact and the corrections are added to the unknowns. The loop
        /// stops early once every correction is at most 0.00005 in absolute value.
        /// </summary>
        public static void AbsItems(int kPnt, string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt,
                                        int kFot, string[] fotName, double[] xFot, double[] yFot, double[] zFot,
                                        double rcp, double xo, double yo, double zo, double xof, double yof, double zof,
                                        out double ee1, out double ee2, out double ee3, out double xcc, out double ycc, out double zcc, out double rsp)
        {
            int i, j, l, n;
            int[] ii = new int[10];
            int[] jj = new int[10];
            double[] kk = new double[10];
            double[] kkf = new double[51];
            double[] bb = new double[10];
            double[] bbt = new double[10];
            double p, q, r, l1, l2, l3, l4, l5, l6, l7, l8, l9, deltaY, det;
            double sinQ, sinR, cosR, cosQ, xS1, yS1, zS1, dxi, dyi, dzi, xss, yss, zss;

            // Outputs are zeroed first, so an early return leaves them all 0.
            ee1 = 0; ee2 = 0; ee3 = 0; xcc = 0; ycc = 0; zcc = 0; rsp = 0;

            //--
            int res = 999999;
            stringArray(namePnt, ref res);
            doubleArray(xPnt, ref res);
            doubleArray(yPnt, ref res);
            doubleArray(zPnt, ref res);

            if (kPnt > res)
            {
                MessageBox.Show("Index array AbsItems");
                return;
            }

            res = 999999;
            stringArray(namePnt, ref res);
            doubleArray(xPnt, ref res);
            doubleArray(yPnt, ref res);
            doubleArray(zPnt, ref res);

            if (kFot > res)
            {
                MessageBox.Show("Index array AbsItems");
                return;
            }
            //--

            p = 0; q = 0; r = 0;
            xss = xo;
            yss = yo;
            zss = zo;
            for (l = 1; l <= 20; l++)
            {
                // kkf and bbt are cleared every pass because FormMatrix only adds; kkf uses 49
                // entries and bbt seven.
                for (j = 1; j <= 8; j++) bbt[j] = 0;

                for (j = 1; j <= 50; j++) kkf[j] = 0;
                DirCosin(p, q, r, out l1, out l2, out l3, out l4, out l5, out l6, out l7, out l8, out l9);
                for (i = 1; i <= kPnt; i++)
                {
                    for (j = 1; j <= kFot; j++)
                    {
                        if (namePnt[i] == fotName[j])
                        {
                            if (xPnt[i] != 0 || yPnt[i] != 0)
                            {
                                xS1 = xPnt[i] - xss;
                                yS1 = yPnt[i] - yss;
                                dxi = xFot[j] - xof;
                                dyi = yFot[j] - yof;
                                dzi = zFot[j] - zof;
                                // kk[1..7] are this equation's coefficients for the corrections to
                                // p, q, r, rcp, xss, yss, zss; kk[5] = 1 links the x equation to
                                // the x shift alone.
                                kk[1] = -rcp * (l7 * dyi + l8 * dxi + l9 * dzi);
                                kk[2] = -rcp * Math.Sin(p) * (l4 * dyi + l5 * dxi + l6 * dzi);
                                kk[3] = l2 * dyi * rcp - l1 * dxi * rcp;
                                kk[4] = l1 * dyi + l2 * dxi + l3 * dzi;
                                kk[5] = 1;
                                kk[6] = 0; kk[7] = 0;
                                // deltaY is the misclosure passed to FormMatrix as w; the right
                                // side is negated before solving, so the corrections act to reduce
                                // it.
                                deltaY = kk[4] * rcp - xS1;
                                FormMatrix(kk, ref kkf, deltaY, ref bbt, 7, 0.01);
                                sinQ = Math.Sin(q);
                                sinR = Math.Sin(r);
                                cosR = Math.Cos(r);
                                cosQ = Math.Cos(q);
                                kk[1] = 0;
                                kk[2] = -rcp * (sinQ * sinR * dyi + sinQ * cosR * dxi + cosQ * dzi);
                                kk[3] = (l5 * dyi - l4 * dxi) * rcp;
                                kk[4] = l4 * dyi + l5 * dxi + l6 * dzi;
                                kk[5] = 0;
                                kk[6] = 1;
                                kk[7] = 0;
                                deltaY = kk[4] * rcp - yS1;
                                FormMatrix(kk, ref kkf, deltaY, ref bbt, 7, 0.01);
                            }
                            if (zPnt[i] != 0)
                            {
                                zS1 = zPnt[i] - zss;
                                dxi = xFot[j] - xof;
                                dyi = yFot[j] - yof;
                                dzi = zFot[j] - zof;
                                kk[1] = (l1 * dyi + l2 * dxi + l3 * dzi) * rcp;
                                // kk[2] reads kk[4] before the next line reassigns it, so it uses
                                // the value left by the preceding equation.
                                kk[2] = kk[4] * rcp * Math.Cos(p);
                                kk[3] = (l8 * dyi - l7 * dxi) * rcp;
                                kk[4] = l7 * dyi + l8 * dxi + l9 * dzi;
                                kk[5] = 0;
                                kk[6] = 0;
                                kk[7] = 1;
                                deltaY = kk[4] * rcp - zS1;
                                FormMatrix(kk, ref kkf, deltaY, ref bbt, 7, 0.01);
                            }
                            break;
                        }
                    }
                }
                // Negate, invert, multiply: bbt becomes the vector of corrections in the order p,
                // q, r, rcp, xss, yss, zss.
                for (i = 1; i <= 7; i++) bb[i] = -bbt[i];
                Minv(ref kkf, 7, out det, ref ii, ref jj);
                Gmprd(kkf, bb, ref bbt, 7, 7, 1);
                p = p + bbt[1];
                q = q + bbt[2];
                r = r + bbt[3];
                rcp = rcp + bbt[4];
                xss = xss + bbt[5];
                yss = yss + bbt[6];
                zss = zss + bbt[7];
                n = 0;
                // n becomes 1 as soon as one correction exceeds 0.00005; n 0 means all are within
                // tolerance and the iteration ends.
                for (i = 1; i <= 7; i++)
                {
                    if (Math.Abs(bbt[i]) > 0.00005)
                    {
                        n = n + 1;
                        break;
                    }
                }
                if (n == 0) break;
            }
            ee1 = p;
            ee2 = q;
            ee3 = r;
            xcc = xss;
            ycc = yss;
            zcc = zss;
            rsp = rcp;
        }

        /// <summary>
        /// Rotates kFot image points in place about (fx, fy) by angle in radians. cosa holds the
        /// sine and sinus the cosine, so the lines below are the usual counterclockwise rotation.
        /// For example, angle π/2 moves a point one unit right of (fx, fy) to one unit above it.
        /// </summary>
        public static void TransFoto(int kFot, ref double[] xFot, ref double[] yFot, double angle, double fx, double fy)
        {
            int i;
            double cosa = Math.Sin(angle);
            double sinus = Math.Cos(angle);
            double ex1, ey1, drx, dry;
            for (i = 1; i <= kFot; i++)
            {
                ex1 = xFot[i] - fx;
                ey1 = yFot[i] - fy;
                drx = ex1 * sinus - ey1 * cosa;
                dry = ex1 * cosa + ey1 * sinus;
                xFot[i] = drx + fx;
                yFot[i] = dry + fy;
            }
        }

        /// <summary>
        /// Returns the ground offset length divided by the image offset length, e.g. ground (3, 4)
        /// against image (0.3, 0.4) gives 5 / 0.5 = 10. If either length is below 0.01 no ratio is
        /// formed and scale stays 0.
        /// </summary>
        public static void ScaleFact(double dx, double dy, double dxf, double dyf, out double scale)
        {
            scale = 0;
            double scaleGeo = Math.Sqrt(dx * dx + dy * dy);
            double scaleFot = Math.Sqrt(dxf * dxf + dyf * dyf);
            if (scaleGeo < 0.01 || scaleFot < 0.01) return;
            scale = scaleGeo / scaleFot;
        }

        /// <summary>
        /// Returns Atan2(dxf, dyf) − Atan2(dx, dy) in radians, adding 2·3.1415926 when the
        /// difference is negative, so the result is roughly in [0, 2π). Example: dx 1, dy 0 gives
        /// π/2, and dxf 0, dyf 1 gives 0; the difference −π/2 becomes about 4.712.
        /// </summary>
        public static double AngleDifference(double dx, double dy, double dxf, double dyf)
        {
            double fi, fig, dx1;
            dx1 = 0;
            fig = 3.1415926;
            fi = Math.Atan2(dx, dy);
            dx1 = Math.Atan2(dxf, dyf);
            dx1 = dx1 - fi;
            if (dx1 < 0) dx1 = dx1 + 2 * fig;
            return dx1;
        }

        /// <summary>
        /// Lists final-minus-ground discrepancies for every matched pair, using xyzCenter's three
        /// cases and skipping other mixes. Each row gets the name, the components and sDif, their
        /// Euclidean length (plan only, or the absolute height difference for z-only points). There
        /// is no break after a match, so a ground name that matches several final points gives one
        /// row each. Components not compared are written as 0, and an exact zero difference becomes
        /// 0.0001, so a zero entry always means not compared.
        /// </summary>
        public static void DifCoord(int kGeo, string[] geoName, double[] xGeo, double[] yGeo, double[] zGeo,
                                    int kFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin,
                                    out int kDif, ref string[] sName, ref double[] sDx, ref double[] sDy, ref double[] sDz, ref double[] sDif)
        {
            kDif = 0;
            int i, j, k;
            double dlx, dly, dlz;

            //--
            int res = 999999;
            stringArray(geoName, ref res);
            doubleArray(xGeo, ref res);
            doubleArray(yGeo, ref res);
            doubleArray(zGeo, ref res);

            if (kGeo > res)
            {
                MessageBox.Show("Index array DifCoord");
                return;
            }

            res = 999999;
            stringArray(nameFin, ref res);
            doubleArray(xFin, ref res);
            doubleArray(yFin, ref res);
            doubleArray(zFin, ref res);

            if (kFin > res)
            {
                MessageBox.Show("Index array DifCoord");
                return;
            }

            // This res bounds the output arrays and caps k in the loop. Exceeding it shows a
            // message and returns with kDif still 0, though earlier rows are already written.
            res = 999999;
            stringArray(sName, ref res);
            doubleArray(sDx, ref res);
            doubleArray(sDy, ref res);
            doubleArray(sDz, ref res);
            doubleArray(sDif, ref res);

            //--

            k = 0;
            for (i = 1; i <= kGeo; i++)
            {
                for (j = 1; j <= kFin; j++)
                {
                    if (geoName[i] == nameFin[j])
                    {
                        //если все координаты заданы
                        if (xGeo[i] != 0 && yGeo[i] != 0 && zGeo[i] != 0)
                        {
                            dlx = xFin[j] - xGeo[i];
                            dly = yFin[j] - yGeo[i];
                            dlz = zFin[j] - zGeo[i];
                            k = k + 1;
                            if (k > res)
                            {
                                MessageBox.Show("Index array DifCoord");
                                return;
                            }
                            sName[k] = geoName[i];
                            if (dlx == 0) dlx = 0.0001;
                            if (dly == 0) dly = 0.0001;
                            if (dlz == 0) dlz = 0.0001;
                            sDx[k] = dlx;
                            sDy[k] = dly;
                            sDz[k] = dlz;
                            sDif[k] = Math.Sqrt(dlx * dlx + dly * dly + dlz * dlz);
                        }

                        if (xGeo[i] != 0 && yGeo[i] != 0 && zGeo[i] == 0)
                        {
                            dlx = xFin[j] - xGeo[i];
                            dly = yFin[j] - yGeo[i];
                            k = k + 1;
                            if (k > res)
                            {
                                MessageBox.Show("Index array DifCoord");
                                return;
                            }
                            sName[k] = geoName[i];
                            if (dlx == 0) dlx = 0.0001;
                            if (dly == 0) dly = 0.0001;
                            sDx[k] = dlx;
                            sDy[k] = dly;
                            sDz[k] = 0;
                            sDif[k] = Math.Sqrt(dlx * dlx + dly * dly);
                        }

                        if (xGeo[i] == 0 && yGeo[i] == 0 && zGeo[i] != 0)
                        {
                            dlz = zFin[j] - zGeo[i];
                            k = k + 1;
                            if (k > res)
                            {
                                MessageBox.Show("Index array DifCoord");
                                return;
                            }
                            sName[k] = geoName[i];
                            sDx[k] = 0;
                            sDy[k] = 0;
                            if (dlz == 0) dlz = 0.0001;
                            sDz[k] = dlz;
                            sDif[k] = Math.Sqrt(dlz * dlz);
                        }

                    }//конец if (geoName[i] == nameFin[j])
                }//конец for(j=1;j<=kFin;j++)
            }//конец for(i=1;i<=kGeo;i++)
            kDif = k;
        }//конец DifCoord

        /// <summary>
        /// Averages repeated measurements. Each name's first occurrence is combined with all later
        /// records of that name, and the means go to namePnt, xPnt, yPnt and zPnt in order of first
        /// appearance. Later duplicates are marked by setting all three coordinates to −1, so the
        /// outer loop skips them; a point actually measured at (−1, −1, −1) is skipped too. The
        /// averaged points are then copied over the first kPnt input records; records beyond kPnt
        /// keep their old contents, including the −1 marks.
        /// </summary>
        public static void MiddleCoord(int kFin, ref string[] nameFin, ref double[] xFin, ref double[] yFin, ref double[] zFin,
                                       out int kPnt, ref string[] namePnt, ref double[] xPnt, ref double[] yPnt, ref double[] zPnt, ref int[] ind)
        {
            kPnt = 0;
            int i, j, ki, kol, k1, i1;
            double dl, dsl, dsr;

            //--
            int res = 999999;
            stringArray(nameFin, ref res);
            doubleArray(xFin, ref res);
            doubleArray(yFin, ref res);
            doubleArray(zFin, ref res);
            intArray(ind, ref res);

            if (kFin > res)
            {
                MessageBox.Show("Index array MiddleCoord");
                return;
            }

            res = 999999;
            stringArray(namePnt, ref res);
            doubleArray(xPnt, ref res);
            doubleArray(yPnt, ref res);
            doubleArray(zPnt, ref res);
            //--
            k1 = 0;
            for (i = 1; i <= kFin; i++)
            {
                // A record is skipped only when all three of its coordinates are −1.
                if (xFin[i] != -1 || yFin[i] != -1 || zFin[i] != -1)
                {
                    dl = xFin[i]; dsl = yFin[i]; dsr = zFin[i];
                    ki = 1;
                    kol = 0;
                    if (i < kFin)
                    {
                        j = i + 1;
                        for (i1 = j; i1 <= kFin; i1++)
                        {
                            if (nameFin[i] == nameFin[i1])
                            {
                                ki = ki + 1;
                                dl = dl + xFin[i1];
                                dsl = dsl + yFin[i1];
                                dsr = dsr + zFin[i1];
                                kol = kol + 1;
                                // ind collects this name's duplicate indices in slots 1..kol and
                                // is reused for each new name, so it needs as many slots as the
                                // largest duplicate count.
                                ind[kol] = i1;
                            }
                        }
                    }
                    // Example: A at x 10, B at 20 and A again at 14 give A = 12 and B = 20, with
                    // kPnt 2.
                    dl = dl / ki; dsl = dsl / ki; dsr = dsr / ki;
                    k1 = k1 + 1;
                    if (k1 > res)
                    {
                        MessageBox.Show("Index array MiddleCoord");
                        return;
                    }
                    namePnt[k1] = nameFin[i];
                    xPnt[k1] = dl;
                    yPnt[k1] = dsl;
                    zPnt[k1] = dsr;
                    if (kol > 0)
                    {
                        for (j = 1; j <= kol; j++)
                        {
                            i1 = ind[j];
                            xFin[i1] = -1;
                            yFin[i1] = -1;
                            zFin[i1] = -1;
                        }
                    }
                }
            }

            // Copying back puts the averaged list at the front of the input arrays, in place of
            // the raw records.
            for (i = 1; i <= k1; i++)
            {
                nameFin[i] = namePnt[i];
                xFin[i] = xPnt[i];
                yFin[i] = yPnt[i];
                zFin[i] = zPnt[i];
            }

            kPnt = k1;


        }//end MiddleCoord
    }
}
