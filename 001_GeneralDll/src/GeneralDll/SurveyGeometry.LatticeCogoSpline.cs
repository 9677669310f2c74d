using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry  //Version=1.00
    {
        /// <summary>
        /// Массовое вычисление координат точек сетки.
        /// Генерация координат узлов сетки.
        /// Вычисление максимальных и минимальных координат.
        /// Округление координат до значения, кратного 1.
        /// </summary>
        /// <param name="shag">Шаг сетки</param>
        /// <param name="kPnt">Размерность массивов по точкам</param>
        /// <param name="xPnt">Abscissa of point</param>
        /// <param name="yPnt">Ordinate of point</param>
        /// <param name="kx">Размерность координат точек сетки по абсциссе</param>
        /// <param name="xLat">Координаты точек сетки по абсциссе</param>
        /// <param name="ky">Размерность координат точек сетки по ординате</param>
        /// <param name="yLat">Координаты точек сетки по ординате</param>
        public static void LatGrid(double shag, int kPnt, double[] xPnt, double[] yPnt,
                            out int kx, double[] xLat, out int ky, double[] yLat)
        {
            kx = ky = 0; int k1;
            double xmin = 9.9999999e6, ymin = 9.9999999e6, xmax = -9.9999999e6, ymax = -9.9999999e6, xg, yg, xMin, yMin, xMax, yMax;
            int j = 999999;
            doubleArray(xPnt, ref j); doubleArray(yPnt, ref j);
            if (kPnt > j)
            {
                MessageBox.Show("Index array Grid");
                return;
            }

            j = 999999;
            doubleArray(xLat, ref j); doubleArray(yLat, ref j);

            for (k1 = 0; k1 <= kPnt; k1++)
            {
                if (xPnt[k1] < xmin) xmin = xPnt[k1];
                if (yPnt[k1] < ymin) ymin = yPnt[k1];
                if (xPnt[k1] > xmax) xmax = xPnt[k1];
                if (yPnt[k1] > ymax) ymax = yPnt[k1];
            }

            k1 = System.Convert.ToInt32(xmin); xMin = 1.0 * k1 - 1.0;
            k1 = System.Convert.ToInt32(xmax); xMax = 1.0 * k1 + 1.0;
            k1 = System.Convert.ToInt32(ymin); yMin = 1.0 * k1 - 1.0;
            k1 = System.Convert.ToInt32(ymax); yMax = 1.0 * k1 + 1.0;

            xg = xMin - shag;
            do
            {
                xg = xg + shag; kx = kx + 1;
                if (kx > j)
                {
                    MessageBox.Show("Index array Grid");
                    kx = 0;
                    return;
                }
                xLat[kx] = xg;
            } while (xg < xMax);

            yg = yMin - shag;
            do
            {
                yg = yg + shag; ky = ky + 1;
                if (ky > j)
                {
                    MessageBox.Show("Index array Grid");
                    ky = 0;
                    return;
                }
                yLat[ky] = yg;
            } while (yg < yMax);

        }  //конец Grid

        /// <summary>
        /// Массовое вычисление координат узлов, принадлежащих ломанным линиям,
        /// - для сгущения треугольной сети.
        /// </summary>
        /// <param name="kLine">Размерность массивов по ломанным линиям</param>
        /// <param name="k1">Массив номеров начальных точек ломанных линий</param>
        /// <param name="k2">Массив номеров конечных точек ломанных линий</param>
        /// <param name="rRad">Массив радиусов кривизн ломанных линий</param>
        /// <param name="xLin">Массив аппроксимированных координат X</param>
        /// <param name="yLin">Массив аппроксимированных координат Y</param>
        /// <param name="kPnt">Размерность массивов по точкам</param>
        /// <param name="namePnt">Point name</param>
        /// <param name="xPnt">Abscissa of point</param>
        /// <param name="yPnt">Ordinate of point</param>
        /// <param name="zPnt">Height of point</param>
        /// <param name="nCode1">Classification code</param>
        /// <param name="nCode2">Blast code</param>
        /// <param name="nMax">Нумерация добавляемых точек</param>
        /// <param name="tol">Полоса совпадения добавляемых точек с заданными в метрах</param>
        /// <param name="kLat">Размерность массивов по точкам (ВХ./ВЫХ.)</param>
        /// <param name="nameLat">Массив наименований точек</param>
        /// <param name="xLat">Массив координат x точек</param>
        /// <param name="yLat">Массив координат y точек</param>
        /// <param name="zLat">Массив координат z точек</param>
        /// <param name="nLat1">Массив классификационных кодов</param>
        /// <param name="nLat2">Массив кодов разбивки</param>
        /// <param name="nameAdd">Массив наименований точек дополнения</param>
        /// <param name="xAdd">Массив координат x точек дополнения</param>
        /// <param name="yAdd">Массив координат y точек дополнения</param>
        /// <param name="zAdd">Массив координат z точек дополнения</param>
        /// <param name="nAdd1">Массив классификационных кодов точек дополнения</param>
        /// <param name="nAdd2">Массив кодов разбивки точек дополнения</param>
        public static void LineToLat(int kLine, int[] k1, int[] k2, double[] rRad,
    double[] xLin, double[] yLin, int kPnt, string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt,
    int[] nCode1, int[] nCode2, ref int nMax, double tol, ref int kLat, ref string[] nameLat,
    ref double[] xLat, ref double[] yLat, ref double[] zLat, ref int[] nLat1, ref int[] nLat2,
    string[] nameAdd, double[] xAdd, double[] yAdd, double[] zAdd, int[] nAdd1, int[] nAdd2)
        {
            int j = 0, i1, i2, j1;
            double dx, dy, dd;
            int ka, kr;
            ka = kr = 0;

            if (tol < 0.003) tol = 0.003;

            int j2 = 999999;
            stringArray(nameLat, ref j2);
            doubleArray(xLat, ref j2); doubleArray(yLat, ref j2); doubleArray(zLat, ref j2);
            if (kLat > j2)
            {
                MessageBox.Show("Index array LineToLat");
                kLat = 0;
                return;
            }
            for (j = 1; j <= kLine; j++)
            {
                i1 = k1[j]; i2 = k2[j];
                for (int m = i1; m <= i2; m++)
                {
                    ka = 0;
                    for (int l = 0; l <= kPnt; l++)
                    {
                        dx = xLin[m] - xPnt[l];
                        dy = yLin[m] - yPnt[l];
                        dd = Math.Sqrt(dx * dx + dy * dy);
                        if (dd < tol) { ka++; break; }
                    }
                    if (ka != 0)
                    {
                        kr++;
                        if (kr > j2)
                        {
                            MessageBox.Show("Index array LineToLat");
                            kLat = 0;
                            return;
                        }
                        nMax = nMax + 1;
                        nameAdd[kr] = System.Convert.ToString(nMax);
                        xAdd[kr] = xLin[m];
                        yAdd[kr] = yLin[m];
                    }
                }
            }
            if (kr > 0)
            {
                for (j = 1; j <= kr; j++)
                {
                    for (int m = 0; m <= kPnt; m++)
                    {
                        dx = xAdd[j] - xPnt[m];
                        dy = yAdd[j] - yPnt[m];
                        dd = Math.Sqrt(dx * dx + dy * dy);
                        if (dd < tol)
                        {
                            nameAdd[j] = namePnt[m]; zAdd[j] = zPnt[m];
                            nAdd1[j] = nCode1[m]; nAdd2[j] = nCode2[m];
                            break;
                        }
                    }
                }

                for (j = 1; j <= kr; j++)
                {
                    ka = 0;
                    for (j1 = 1; j1 <= kLat; j1++)
                    {
                        dx = xAdd[j] - xLat[j1];
                        dy = yAdd[j] - yLat[j1];
                        dd = Math.Sqrt(dx * dx + dy * dy);
                        if (dd < tol) { ka++; break; }
                    }
                    if (ka == 0)
                    {
                        for (j1 = 1; j1 <= kLat; j1++)
                        {
                            if (nameAdd[j] == nameLat[j1]) { ka++; break; }
                        }
                        kLat = kLat + 1;
                        if (kLat > j2)
                        {
                            MessageBox.Show("Index array LineToLat");
                            kLat = 0;
                            return;
                        }
                        if (ka == 0)
                        {
                            nameLat[kLat] = nameAdd[j];
                        }
                        if (ka > 0)
                        {
                            nMax = nMax + 1;
                            nameLat[kLat] = String.Format("{0}", nMax);
                        }
                        xLat[kLat] = xAdd[j];
                        yLat[kLat] = yAdd[j];
                        zLat[kLat] = zAdd[j];
                        nLat1[kLat] = nAdd1[j];
                        nLat2[kLat] = nAdd2[j];
                    }
                }
            }
        }  //конец LineToLat

        /// <summary>
        /// Вычисление отметок узлов, недостающих для округления сторон 
        /// треугольников до целых значений.
        /// </summary>
        /// <param name="kTre">Количество вершин треугольников</param>
        /// <param name="xTre">Массив координат x вершин треугольников</param>
        /// <param name="yTre">Массив координат y вершин треугольников</param>
        /// <param name="zTre">Массив координат z вершин треугольников</param>
        /// <param name="kLat">Количество узловых точек для округления</param>
        /// <param name="xLat">Массив координат x узловых точек</param>
        /// <param name="yLat">Массив координат y узловых точек</param>
        /// <param name="zLat">Массив координат z узловых точек</param>
        public static void LatticeHeight(int kTre, double[] xTre, double[] yTre, double[] zTre,
                                         ref int kLat, ref double[] xLat, ref double[] yLat, ref double[] zLat)
        {
            int i, j, k, ik;
            double[] x1 = new double[5];
            double[] y1 = new double[5];
            double[] z1 = new double[5];
            //Управляющая часть

            if (kTre < 4) return;
            int i1 = 999999;
            doubleArray(xTre, ref i1); doubleArray(yTre, ref i1); doubleArray(zTre, ref i1);
            if (kTre > i1)
            {
                MessageBox.Show("Index array LatticeHeight");
                return;
            }

            i1 = 999999;
            doubleArray(xLat, ref i1); doubleArray(yLat, ref i1); doubleArray(zLat, ref i1);
            if (kLat > i1)
            {
                MessageBox.Show("Index array LatticeHeight");
                return;
            }

            //обнуление высот узлов
            for (int k1 = 1; k1 <= kLat; k1++)
            {
                zLat[k1] = 0;
            }
            k = kTre / 4;

            //вычисление высот
            for (int l = 1; l <= kLat; l++)
            {
                //если высота не найдена
                if (zLat[l] == 0)
                {
                    ik = -3;
                    for (i = 1; i <= k; i++)
                    {
                        ik = ik + 4;
                        //считывание данных
                        x1[0] = xTre[ik + 0]; y1[0] = yTre[ik + 0]; z1[0] = zTre[ik + 0];
                        x1[1] = xTre[ik + 1]; y1[1] = yTre[ik + 1]; z1[1] = zTre[ik + 1];
                        x1[2] = xTre[ik + 2]; y1[2] = yTre[ik + 2]; z1[2] = zTre[ik + 2];
                        x1[3] = xTre[ik + 3]; y1[3] = yTre[ik + 3]; z1[3] = zTre[ik + 3];
                        j = in_out(3, ref x1, ref y1, xLat[l], yLat[l]);
                        //Точка вне треугольника, переходим к следующему
                        if (j == 0) continue;
                        //интерполяция
                        Treyg(x1, y1, z1, xLat[l], yLat[l], out zLat[l]);
                        break;
                    }
                }
            }


        } //конец ВысотаРешетки

        /// <summary>
        /// Вычисление превышения плоскости, заданной треугольником
        /// в указанных плановых координатах относительно местоположния.
        /// </summary>
        /// <param name="x">Массив координат вершин треугольника</param>
        /// <param name="y">Массив координат вершин треугольника</param>
        /// <param name="z">Массив координат вершин треугольника</param>
        /// <param name="xt">Координаты x местоположния</param>
        /// <param name="yt">Координаты y местоположния</param>
        /// <param name="zt">Вычисляемое превышение плоскости</param>
        public static void Treyg(double[] x, double[] y, double[] z,
                                 double xt, double yt, out double zt)
        {
            double dx, dy, xy, dz, dxt, dyt, sxy, sxz, syz, alx, aly, zcp;
            zt = 0;

            dx = x[1] - x[0];
            dy = y[1] - y[0];
            xy = x[2] - x[0];
            dz = y[2] - y[0];
            sxy = z[1] - z[0];
            sxz = z[2] - z[0];
            dxt = xt - x[0];
            dyt = yt - y[0];

            //   Вычисляем коэффициенты углов наклона плоскости сечения
            syz = dy * sxz - dz * sxy;
            sxz = dx * sxz - xy * sxy;
            sxy = dx * dz - xy * dy;

            alx = dxt * syz / sxy;
            aly = dyt * sxz / sxy;

            zcp = z[0] - alx + aly;
            zt = zcp;
        }  //конец Треугольник

        /// <summary>
        /// Выбор действительных координат из массива координат x, y 
        /// по ближайшим координатам xx, yy.
        /// </summary>
        /// <param name="kPnt">Размерность массивов координат</param>
        /// <param name="xp">Массив координат x</param>
        /// <param name="yp">Массив координат y</param>
        /// <param name="xx">Заданная координата x</param>
        /// <param name="yy">Заданная координата y</param>
        /// <param name="indx">Номер избранного набора координат</param>
        public static void SelPoint(int kPnt, double[] xp, double[] yp,
                                    double xx, double yy, out int indx)
        {
            indx = -1;
            double dx, dy, dd, dmin;

            int k = 999999;
            doubleArray(xp, ref k); doubleArray(yp, ref k);
            if (kPnt > k)
            {
                MessageBox.Show("Index array SelPoint");
                return;
            }

            dmin = 9.9999999e6;
            for (int j = 0; j <= kPnt; j++)
            {
                dx = xp[j] - xx;
                dy = yp[j] - yy;
                dd = Math.Sqrt(dx * dx + dy * dy);
                if (dd < dmin)
                {
                    indx = j;
                    dmin = dd;
                }
            }

        }  //конец SelPoint

        /// <summary>
        /// Вычисление нового наименования точки, следующего за наибольшим
        /// числовым наименованием в массиве.
        /// </summary>
        /// <param name="kPnt">Количество точек в выбранном массиве</param>
        /// <param name="pntName">Массив наименований точек</param>
        /// <param name="nName">Номер новой точки</param>
        /// <param name="sName">Наименование новой точки</param>
        public static void NewPointName(int kPnt, string[] pntName,
                                        out int nName, out string sName)
        {
            int j, k;
            string str = "", str1 = " ";
            nName = -9999999;
            sName = "";

            if (kPnt < 0) return;

            int i1 = 999999;
            stringArray(pntName, ref i1);
            if (kPnt > i1)
            {
                MessageBox.Show("Index array NewPointName");
                return;
            }

            for (int j1 = 0; j1 <= kPnt; j1++)
            {
                if (pntName[j1] == "") continue;
                str1 = "";
                str = "aa" + Convert.ToString(pntName[j1]);
                j = -1;
                for (int l = 0; l < str.Length; l++)
                {
                    if (Char.IsDigit(str[l])) { j++; str1 = str1 + str.Substring(l, 1); }
                }
                if (str1 == "") continue;
                if (j < 0) continue;
                if (!int.TryParse(str1, out k)) continue;
                if (k > nName) nName = k;
            }

            if (nName < 0)
            {
                nName = 998; //начальная точка
            }
            nName = nName + 1;
            sName = System.Convert.ToString(nName);
        } // конец NewPointName

        /// <summary>
        /// Вычисление плановых координат точки, расположенной на перпендикуляре
        /// к линии между двумя точками с известными координатами.
        /// </summary>
        /// <param name="iParam">1 - слева, 2 - справа.</param>
        /// <param name="x1">Координата x первой точки</param>
        /// <param name="y1">Координата y первой точки</param>
        /// <param name="x2">Координата x второй точки</param>
        /// <param name="y2">Координата y второй точки</param>
        /// <param name="dist1">Расстояние по линии от первой точки</param>
        /// <param name="dist2">Расстояние от линии</param>
        /// <param name="xt">Координата x точки</param>
        /// <param name="yt">Координата y точки</param>
        public static void Perpendicular(int iParam,
       double x1, double y1, double x2, double y2,
       double dist1, double dist2, out double xt, out double yt)
        {
            double one, two, azbcp, azt1, x1p, y1p, pi;

            xt = 0; yt = 0;
            two = x1p = y1p = 0;
            azt1 = 0;

            pi = 3.1415926;
            if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
            {
                MessageBox.Show("Problem of data Perpendicular");
                return;
            }

            if (double.IsNaN(dist1) || double.IsNaN(dist2))
            {
                MessageBox.Show("Problem of data Perpendicular");
                return;
            }
            if (dist1 == 0.0 && dist2 == 0.0) return;

            //Координаты // 1 ->2
            one = x2 - x1;
            two = y2 - y1;

            //Дирекционный угол линии 1->2
            azbcp = Math.Atan2(two, one);  //азимут 1 - 2
            if (azbcp < 0) azbcp += 2 * pi;

            //Дирекционный угол прямой 1 -t
            if (iParam == 1) azt1 = azbcp + 0.5 * pi;  //перпендикуляр вправо
            if (iParam == 2) azt1 = azbcp - 0.5 * pi;  //перпендикуляр влево
            if (azt1 >= 2 * pi) azt1 -= 2 * pi;
            if (azt1 < 0) azt1 += 2 * pi;

            x1p = x1 + dist1 * Math.Cos(azbcp);
            y1p = y1 + dist1 * Math.Sin(azbcp);

            xt = x1p + dist2 * Math.Cos(azt1);
            yt = y1p + dist2 * Math.Sin(azt1);

        }  //конец Перпендикуляр

        /// <summary>
        /// Вычисление плановых координат точки методом угловой засечки
        /// по углам, измеренным на двух точках с известными координатами
        /// относительно соединяющей их линии.
        /// </summary>
        /// <param name="iParam">1 - слева, 2 - справа.</param>
        /// <param name="xa">Координата x первой точки</param>
        /// <param name="ya">Координата y первой точки</param>
        /// <param name="xb">Координата x второй точки</param>
        /// <param name="yb">Координата y второй точки</param>
        /// <param name="ang1">Угол, измеренный от первой точки</param>
        /// <param name="ang2">Угол, измеренный от второй точки</param>
        /// <param name="xt">Координата x определяемой точки</param>
        /// <param name="yt">Координата y определяемой точки</param>
        public static void AngularResect(int iParam,
            double xa, double ya, double xb, double yb,
            double ang1, double ang2, out double xt, out double yt)
        {

            int iParaxa2 = 0;
            double xa1, ya1;

            double xb1, yb1, a10, a20;
            double x1p, y1p, y11, x11, azbcp, prim, r, pi;

            xt = 0; yt = 0;
            r = x1p = y1p = a10 = a20 = 0;
            xb1 = yb1 = 0; x11 = y11 = 0; azbcp = prim = 0;
            pi = 3.1415926;

            if (double.IsNaN(xa) || double.IsNaN(ya) || double.IsNaN(xb) || double.IsNaN(yb))
            {
                MessageBox.Show("Problem of data AngularResect");
                return;
            }

            if (double.IsNaN(ang1) || double.IsNaN(ang2))
            {
                MessageBox.Show("Problem of data AngularResect");
                return;
            }
            if (ang1 == 0.0 || ang2 == 0.0) return;

            // Расчет полярных координат первой точки относительно второй
            xb1 = xb - xa;
            yb1 = yb - ya;

            //Расстояние между точками
            r = Math.Sqrt(xb1 * xb1 + yb1 * yb1);

            //Дирекционный угол линии 1 -2
            azbcp = Math.Atan2(yb1, xb1);  //азимут 1 - 2
            if (azbcp < 0) azbcp += 2 * pi;

            //Измеряемые углы в радианах
            a10 = GradToRadian(ang1);   //1->2
            a20 = GradToRadian(ang2);   //2->1

            //Дирекционный угол линии T - 1
            if (iParam == 1)   //по часовой стрелке
            {
                prim = azbcp + a10;  //T-1
                if (prim >= 2 * pi) prim -= 2 * pi;
                x1p = xa + r * Math.Cos(prim);
                y1p = ya + r * Math.Sin(prim);

                //Дирекционный угол линии T - 2
                prim = azbcp + pi - a20;  //T-2
                if (prim >= 2 * pi) prim -= 2 * pi;
                if (prim < 0) prim += 2 * pi;
                x11 = xb + r * Math.Cos(prim);
                y11 = yb + r * Math.Sin(prim);
            }

            //Дирекционный угол линии T - 1
            if (iParam == 2)   //против часовой стрелки
            {
                prim = azbcp - a10;  //T-1
                if (prim < 0) prim += 2 * pi;
                x1p = xa + r * Math.Cos(prim);
                y1p = ya + r * Math.Sin(prim);

                //Дирекционный угол линии T - 2
                prim = azbcp - pi + a20;  //T-2
                if (prim >= 2 * pi) prim -= 2 * pi;
                if (prim < 0) prim += 2 * pi;
                x11 = xb + r * Math.Cos(prim);
                y11 = yb + r * Math.Sin(prim);
            }
            iParaxa2 = 0;
            TwoLine(xa, ya, xb, yb, x1p, y1p, x11, y11, out xa1, out ya1, iParaxa2);

            xt = xa1;
            yt = ya1;

        }  //конец УголоваяЗасечка

       /// <summary>
        /// Вычисление плановых координат точки методом линейной засечки.
       /// </summary>
       /// <param name="iParam">1 - возможный поворот влево, 2 - вправо</param>
       /// <param name="x1">Координаты x первой точки</param>
       /// <param name="y1">Координаты y первой точки</param>
       /// <param name="x2">Координаты x второй точки</param>
       /// <param name="y2">Координаты y второй точки</param>
       /// <param name="dist1">Расстояние до первой точки</param>
       /// <param name="dist2">Расстояние до второй точки</param>
       /// <param name="xt">Координата x определяемой точки</param>
       /// <param name="yt">Координата y определяемой точки</param>
        public static void LinearResect(int iParam, double x1, double y1, double x2, double y2,
                              double dist1, double dist2, out double xt, out double yt)
        {

            xt = 0; yt = 0;
            double xbc, ybc, zbcp, azbcp, zbca = 0, pil;
            double r11, r21;

            pil = 3.1415926;
            if (double.IsNaN(x1) || double.IsNaN(y1) || double.IsNaN(x2) || double.IsNaN(y2))
            {
                MessageBox.Show("Problem of data LinearResect");
                return;
            }

            if (double.IsNaN(dist1) || double.IsNaN(dist2))
            {
                MessageBox.Show("Problem of data LinearResect");
                return;
            }
            if (dist1 == 0.0 || dist2 == 0.0) return;

            //Координаты //1->2 
            xbc = x2 - x1;
            ybc = y2 - y1;

            //Line length
            zbcp = Math.Sqrt(xbc * xbc + ybc * ybc);

            //Azimuth 1 - 2
            azbcp = Math.Atan2(ybc, xbc);
            if (azbcp < 0) azbcp += 2 * pil;
            //Проверка условия существования треугольника
            if (zbcp >= dist1 + dist2)
            {
                return;
            }

            //Дирекционный угол линии 1 -t 
            if (iParam == 1)   //по часовой стрелке
            {
                zbca = azbcp + 0.5 * pil;   //t - first
                if (zbca >= 2 * pil) zbca -= 2 * pil;
            }
            if (iParam == 2)   //против часовой стрелки
            {
                zbca = azbcp - 0.5 * pil;   //t - first
                if (zbca < 0) zbca += 2 * pil;
            }

            Triangle(zbcp, dist1, dist2, out r11, out r21);
            xt = x1 + r11 * Math.Cos(azbcp) + r21 * Math.Cos(zbca);
            yt = y1 + r11 * Math.Sin(azbcp) + r21 * Math.Sin(zbca);

        }  //конец ЛинейнаяЗасечка

        /// <summary>
        /// Вычисление средних координат точки методом обратной угловой засечки
        /// по двум решениям - перемещение результата вычислений из ложного
        /// в истинное положение.
        /// Двухэкранное решение является необходимым и достаточным условием
        /// устранения эффекта ложного положения.
        /// Формальное решение: xt = (x1+x2)/2, yt=(y1+y2)/2 решает задачу 
        /// только в том случае, если определяемая точка располагается
        /// при повороте по или против часовой стрелочки на -180, или 
        /// +180 градусов от истинного положения. Решение задачи обратной
        /// засечки при любых соотношениях сторон и углов достигается 
        /// приближением определяемой точки к истинному положению.
        /// Окончательным решением принимается средина между двумя положениями
        /// определяемой точки при приближении от ложного положения.
        /// </summary>
        /// <param name="x">Массив из x координат трех точек</param>
        /// <param name="y">Массив из y координат трех точек</param>
        /// <param name="dir">Массив из дирекционных углов</param>
        /// <param name="xt">Полученное решение для x</param>
        /// <param name="yt">Полученное решение для y</param>
        public static void Inverse(double[] x, double[] y, double[] dir,
                                   out double xt, out double yt)
        {
            int j, n, iParaxa2;
            double[] az = new double[5];
            double xy, zt, alpha, azab, azac, azbc, xi1, xi2, yi2, zastr, a1, a2, pi, pi2, ap;
            double xa1, ya1, xa2, ya2, xb1, yb1;
            double alpha_new, xbt, ybt, xt1, yt1, xt2, yt2;

            xbt = ybt = alpha_new = xt1 = yt1 = xt2 = yt2 = 0;
            xa1 = ya1 = xa2 = ya2 = xb1 = yb1 = 0;
            xy = zt = alpha = azab = azac = azbc = xi1 = zastr = a1 = a2 = pi = pi2 = ap = 0;
            xi2 = yi2 = 0;

            xt = 0; yt = 0;
            pi = 3.141592654;
            pi2 = 2 * pi;
            n = 2;

            int i1 = 999999;
            doubleArray(x, ref i1); doubleArray(y, ref i1); doubleArray(dir, ref i1);
            if (n > i1)
            {
                MessageBox.Show("Index array Inverse");
                return;
            }

            for (j = 0; j <= n; j++)
            {
                az[j] = GradToRadian(dir[j]);
            }

            //Проверка заданий изменения дирекционного угла последовательно
            if (az[1] < az[0])
            {
                az[1] = az[1] + pi2;
            }
            if (az[2] < az[1])
            {
                az[2] = az[2] + pi2;
            }

            //Подсчет углов между точками
            alpha = az[1] - az[0];
            xi1 = az[2] - az[1];


            //Находим расстояние между крайними точками 
            xy = x[0] - x[2];
            zt = y[0] - y[2];
            zastr = Math.Sqrt(xy * xy + zt * zt);
            if (zastr < 0.005) return;
            //Azimuth 1 - 3
            azab = Math.Atan2(zt, xy);
            if (azab < 0)
                azab += pi2;
            //Расстояние между точками
            zt = Math.Sqrt(xy * xy + zt * zt);
            ap = alpha + xi1;
            a1 = xi1;
            a2 = alpha;

            //Для сумму углов
            if (ap > pi)
            {
                //первая точка
                xbt = x[0];
                ybt = y[0];
                xb1 = x[2];
                yb1 = y[2];

                //первая засечка
                azac = azab + a1;
                if (azac >= pi2) azac -= pi2;
                xt1 = xbt + zt * Math.Cos(azac);
                yt1 = ybt + zt * Math.Sin(azac);

                //вторая засечка
                azbc = azab + pi - a2;
                if (azbc >= pi2) azbc -= pi2;
                if (azbc < 0) azbc += pi2;
                xt2 = xb1 + zt * Math.Cos(azbc);
                yt2 = yb1 + zt * Math.Sin(azbc);

                iParaxa2 = 0;
                TwoLine(xbt, ybt, xb1, yb1, xt1, yt1, xt2, yt2, out xa1, out ya1, iParaxa2);

                //Начинаем приближение ...
                //   Центральная точка. 
                xi2 = x[1] - xa1;
                yi2 = y[1] - ya1;
                zastr = Math.Sqrt(xi2 * xi2 + yi2 * yi2);   //otstoyanie

                if (zastr < 0.005) return;

                //направление от решения на центральную точку
                alpha_new = Math.Atan2(yi2, xi2);
                if (alpha_new < 0)
                    alpha_new += pi2;

                //засечка от первой точки
                azac = alpha_new + alpha;
                if (azac > pi2) azac -= pi2;
                xt1 = xbt - zt * Math.Cos(azac);
                yt1 = ybt - zt * Math.Sin(azac);

                //линия от решения на центральную точку
                xb1 = xa1;
                yb1 = ya1;
                xt2 = x[1];
                yt2 = y[1];

                iParaxa2 = 0;
                TwoLine(xbt, ybt, xb1, yb1, xt1, yt1, xt2, yt2, out xa1, out ya1, iParaxa2);

                //засечка от третьей точки
                azbc = alpha_new - xi1;
                if (azbc < 0) azbc += pi2;
                xbt = x[2];
                ybt = y[2];
                xt1 = xbt - zt * Math.Cos(azbc);
                yt1 = ybt - zt * Math.Sin(azbc);

                iParaxa2 = 0;
                TwoLine(xbt, ybt, xb1, yb1, xt1, yt1, xt2, yt2, out xa2, out ya2, iParaxa2);
            }

            //Для разности углов
            if (ap < pi)
            {
                //первая точка
                xbt = x[0];
                ybt = y[0];
                xb1 = x[2];
                yb1 = y[2];

                //первая засечка
                azac = azab + a1 - pi;
                if (azac >= pi2) azac -= pi2;
                if (azac < 0) azac += pi2;
                xt1 = xbt + zt * Math.Cos(azac);
                yt1 = ybt + zt * Math.Sin(azac);

                //вторая засечка
                azbc = azab - a2;
                if (azbc >= pi2) azbc -= pi2;
                if (azbc < 0) azbc += pi2;
                xt2 = xb1 + zt * Math.Cos(azbc);
                yt2 = yb1 + zt * Math.Sin(azbc);

                iParaxa2 = 0;
                TwoLine(xbt, ybt, xb1, yb1, xt1, yt1, xt2, yt2, out xa1, out ya1, iParaxa2);

                //Начинаем приближение ...
                //   Центральная точка. 
                xi2 = x[1] - xa1;
                yi2 = y[1] - ya1;
                zastr = Math.Sqrt(xi2 * xi2 + yi2 * yi2);   //otstoyanie

                if (zastr < 0.005) return;

                //направление от решения на центральную точку
                alpha_new = Math.Atan2(yi2, xi2);
                if (alpha_new < 0)
                    alpha_new += pi2;

                //засечка от первой точки
                azac = alpha_new + alpha;
                if (azac > pi2) azac -= pi2;
                xt1 = xbt - zt * Math.Cos(azac);
                yt1 = ybt - zt * Math.Sin(azac);

                //линия от решения на центральную точку
                xb1 = xa1;
                yb1 = ya1;
                xt2 = x[1];
                yt2 = y[1];

                iParaxa2 = 0;
                TwoLine(xbt, ybt, xb1, yb1, xt1, yt1, xt2, yt2, out xa1, out ya1, iParaxa2);

                //засечка от третьей точки
                azbc = alpha_new - xi1;
                if (azbc < 0) azbc += pi2;
                xbt = x[2];
                ybt = y[2];
                xt1 = xbt - zt * Math.Cos(azbc);
                yt1 = ybt - zt * Math.Sin(azbc);

                iParaxa2 = 0;
                TwoLine(xbt, ybt, xb1, yb1, xt1, yt1, xt2, yt2, out xa2, out ya2, iParaxa2);
            }

            //Выбор среднего решения
            xt = (xa1 + xa2) * 0.5;
            yt = (ya1 + ya2) * 0.5;
            return;

        }  //конец ОбратнаяЗасечка

        public static double GradToRadian(double gra)
        {
            double rad, mnt, scn, secnd;
            double pai = 3.141592654;

            rad = pai / 180;  //1
            mnt = rad / 60;   //2
            scn = mnt / 60;    //3

            long grd, grd1;
            grd = (long)(gra / 100);
            grd1 = (long)(gra / 10000);
            secnd = gra - 100 * grd;
            long mnt1 = grd - 100 * grd1;
            return grd1 * rad + mnt1 * mnt + secnd * scn;
        } //конец ГрадянРадианы

        public static void Triangle(double a, double b, double c,
                                    out double dLine, out double dPerp)
        {
            double x = 0; dLine = 0; dPerp = 0;

            x = b + c;
            if (x <= a) return;
            if (b <= a && c <= a)
            {
                x = (a * a + b * b - c * c) / (2.0 * a);
                dLine = x;
            }
            if (b > a || c > a)
            {
                x = (b * b - a * a - c * c) / (2.0 * a);
                dLine = a + x;
            }
            dPerp = Math.Sqrt(b * b - dLine * dLine);

        }  //конец Треугольник

        /// <summary>
        /// Сглаживание координат замкнутой ломанной линии сплайнами.
        /// </summary>
        /// <param name="ke">Размерность входного массива</param>
        /// <param name="xe">Массив координат x сглаживаемой линии</param>
        /// <param name="ye">Массив координат y сглаживаемой линии</param>
        /// <param name="k">Размерность выходного массива</param>
        /// <param name="x">Массив координат x выходных</param>
        /// <param name="y">Массив координат y выходных</param>
        /// <param name="xr">Массив координат x, компенсирующих дублированную точку</param>
        /// <param name="yr">Массив координат y, компенсирующих дублированную точку</param>
        /// <param name="nVertex">Предельное число вершин сплайна</param>
        public static void Line_Spl(int ke, ref double[] xe, ref double[] ye, out int k,
                             ref double[] x, ref double[] y, ref double[] xr, ref double[] yr, int nVertex)
        {
            double sx0, sy0, d12, dy, sum, rr, sz12;
            int m, n1, n2, ind, l2, kr, k21, izam, ke21, indexvx;
            double shag = 0.7;
            for (; ; )
            {
                //предел числа вершин сплайна
                indexvx = nVertex;

                sx0 = sy0 = d12 = dy = sum = rr = sz12 = 0;
                m = n1 = n2 = ind = l2 = kr = k21 = izam = ke21 = 0;

                k = 0;

                int j = 999999;
                doubleArray(xe, ref j); doubleArray(ye, ref j);
                if (ke > j)
                {
                    MessageBox.Show("Index array Line_Spl");
                    return;
                }

                j = 999999;
                doubleArray(x, ref j); doubleArray(y, ref j);
                doubleArray(xr, ref j); doubleArray(yr, ref j);

                //Вычисление длины всей ломаной линии
                sx0 = xe[0];  //координаты первой точки, т.е. последние координаты тоже
                sy0 = ye[0];

                sum = 0;
                for (m = 1; m <= ke; m++)
                {
                    d12 = xe[m] - xe[m - 1];
                    dy = ye[m] - ye[m - 1];
                    rr = Math.Sqrt(d12 * d12 + dy * dy);
                    sum += rr;
                }
                do
                {
                    shag += 0.05;
                    kr = Convert.ToInt32(sum / shag);
                } while (kr > indexvx);

                //Прореживание слишком близких вершин ломаной линии
                n2 = 0;
                for (m = 1; m <= ke; m++)
                {
                    d12 = xe[m] - xe[n2];
                    dy = ye[m] - ye[n2];
                    rr = Math.Sqrt(d12 * d12 + dy * dy);
                    if (rr >= 0.1)
                    {
                        n2 = n2 + 1;
                        xe[n2] = xe[m];
                        ye[n2] = ye[m];
                    }
                }
                ke = n2;

                //Проверка расстояния между первой и последней точками ломаной линии
                d12 = xe[ke] - xe[0];
                dy = ye[ke] - ye[0];
                rr = Math.Sqrt(d12 * d12 + dy * dy);
                if (rr < 0.1)
                {
                    ke = ke - 1;
                    izam = 1;
                }

                //Вычисление параметров ломаной линии
                LineSpln(izam, ref xe, ref ye, ke, ref x, ref y, out k21, shag);

                if (k21 == 0)
                {
                    MessageBox.Show("Index array Line_Spl");
                    k = 0;
                    return;
                }

                k = k21;

                if (izam != 0)
                {
                    sz12 = 99999.9;
                    //Поиск точки сплайна, самой близкой к последней точке ломаной линии
                    for (m = 0; m <= k21; m++)
                    {
                        d12 = x[m] - xe[ke];
                        dy = y[m] - ye[ke];
                        rr = Math.Sqrt(d12 * d12 + dy * dy);
                        if (rr <= sz12)
                        {
                            sz12 = rr;
                            ind = m;  //ind - запоминается номер точки сколка
                        }
                    }

                    //Смещение точек сплайна в условное начало координат (по 1-й точке)
                    n2 = 0;
                    xr[n2] = xe[ke];
                    yr[n2] = ye[ke];
                    n1 = ke - 1;
                    for (m = 0; m <= n1; m++)
                    {
                        n2 = n2 + 1;
                        xr[n2] = xe[m];
                        yr[n2] = ye[m];
                    }
                    kr = n2;

                    //Прореживание слишком близких вершин сколка
                    n2 = 0;
                    for (m = 1; m <= kr; m++)
                    {
                        d12 = xr[m] - xr[n2];
                        dy = yr[m] - yr[n2];
                        rr = Math.Sqrt(d12 * d12 + dy * dy);
                        if (rr >= 0.1)
                        {
                            n2 = n2 + 1;
                            xr[n2] = xr[m];
                            yr[n2] = yr[m];
                        }
                    }
                    kr = n2;

                    //Проверка расстояния между первой и последней точками сколка
                    d12 = xr[kr] - xr[0];
                    dy = yr[kr] - yr[0];
                    rr = Math.Sqrt(d12 * d12 + dy * dy);
                    if (rr <= 0.1)
                    {
                        kr = kr - 1;
                    }
                    //Вычисление параметров сколка
                    LineSpln(izam, ref xr, ref yr, kr, ref xe, ref ye, out ke, shag);

                    if (ke == 0)
                    {
                        MessageBox.Show("Index array Line_Spl");
                        k = 0;
                        return;
                    }

                    ke21 = 1;
                    sz12 = 99999.9;
                    //Поиск точки сплайна, самой близкой ко второй точке сколка
                    for (m = 0; m <= ke; m++)
                    {
                        d12 = xe[m] - xr[1];
                        dy = ye[m] - yr[1];
                        rr = Math.Sqrt(d12 * d12 + dy * dy);
                        if (rr <= sz12)
                        {
                            sz12 = rr;
                            l2 = m;   //индекс близкой точки
                        }
                    }
                    l2 = l2 - 1;

                    //Запись координат сколка в выходной массив
                    for (m = ke21; m <= l2; m++)
                    {
                        ind = ind + 1;
                        x[ind] = xe[m];
                        y[ind] = ye[m];
                    }

                    k = ind;
                    k21 = ind;
                    ke = ind;

                    //Проверка разности координат первой точки сколка и
                    //точки ломаной линии
                    d12 = x[0] - sx0;
                    dy = y[0] - sy0;
                    rr = Math.Sqrt(d12 * d12 + dy * dy);
                    if (rr >= 0.03)
                    {
                        xe[0] = sx0;
                        ye[0] = sy0;

                        n1 = 0;
                        n2 = 0;
                        for (m = 0; m <= ke; m++)
                        {
                            n1 = n1 + 1;
                            xe[n1] = x[m];
                            ye[n1] = y[m];
                        }
                        ke = n1;
                        kr = n1;
                        k = n1;

                        for (m = 0; m <= kr; m++)
                        {
                            x[m] = xe[m];
                            y[m] = ye[m];
                        }

                    }
                    if (rr < 0.03)
                    {
                        for (m = 0; m <= ke; m++)
                        {
                            xe[m] = x[m];
                            ye[m] = y[m];
                        }
                    }


                    //Проверка расстояния между первой и последней точками
                    //сглаженной ломаной линии
                    d12 = xe[ke] - xe[0];
                    dy = ye[ke] - ye[0];
                    sum = Math.Sqrt(d12 * d12 + dy * dy);

                    if (sum >= 0.005)
                    {
                        xe[ke] = xe[0];
                        ye[ke] = ye[0];
                    }

                    break;

                }


                //Запись координат сглаженной ломаной замкнутой линии
                x[0] = xe[0];
                y[0] = ye[0];
                x[k21] = xe[ke];
                y[k21] = ye[ke];

                n2 = 0;
                for (m = 1; m <= k21; m++)
                {
                    d12 = x[m] - x[n2];
                    dy = y[m] - y[n2];
                    rr = Math.Sqrt(d12 * d12 + dy * dy);
                    if (rr > 0.1)
                    {
                        n2 = n2 + 1;
                        x[n2] = x[m];
                        y[n2] = y[m];
                    }
                }
                x[n2] = xe[ke];
                y[n2] = ye[ke];

                k21 = n2;
                k = n2;
                ke = k21;

                for (m = 0; m <= ke; m++)
                {
                    xe[m] = x[m];
                    ye[m] = y[m];
                }

                n2 = 0;
                for (m = 1; m <= ke; m++)
                {
                    d12 = xe[m] - xe[n2];
                    dy = ye[m] - ye[n2];
                    rr = Math.Sqrt(d12 * d12 + dy * dy);
                    if (rr >= 0.1)
                    {
                        n2 = n2 + 1;
                        xe[n2] = xe[m];
                        ye[n2] = ye[m];
                    }
                }
                ke = n2;

                break;

            }

        }  //конец Линия_Сплайн

        /// <summary>
        /// Cглаживание кусочно-линейной функции по входным точкам тригонометрическим сплайном
        /// </summary>
        /// <param name="it">Параметр типа на входе, определяющий тип разрыва (1 – разрывы первого рода»</param>
        /// <param name="xb">Массив координат x входной функции</param>
        /// <param name="yb">Массив координат y входной функции</param>
        /// <param name="N">Колчество координат входной функции</param>
        /// <param name="xt">Массив координат x приближенных к функции</param>
        /// <param name="yt">Массив координат y приближенных к функции</param>
        /// <param name="kxy">Количество координат приближенной функции</param>
        /// <param name="shag">Шаг разбиения сплайна</param>
        public static void LineSpln(int it, ref double[] xb, ref double[] yb, int N,
                              ref double[] xt, ref double[] yt, out int kxy, double shag)
        {
            //Сглаживание кусочно-линейной функции по входным точкам тригонометрическим сплайном
            //Входные параметры:   it - тип, определяющий тип разрыва (1 – разрывы первого рода»
            //          xb[], yb[] - координаты входной функции
            // 	              N  - длина массивов координат входной функции    

            int j1, kend, n, ik = 0;
            double a0, b0, c0, hui0, xy0, zt0, x110, y110, x220, hhh0, qqq;
            double h0, m0, shag0;
            double q, z, j, k, x, t;
            double sx0, sy0;

            a0 = b0 = c0 = hui0 = xy0 = zt0 = x110 = y110 = x220 = sx0 = sy0 = 0;
            h0 = m0 = shag0 = hhh0 = qqq = 0;
            q = z = j = k = x = t = 0;

            kxy = 0;

            int j2 = 999999;
            doubleArray(xt, ref j2); doubleArray(yt, ref j2);
            xb[N + 1] = xb[0]; yb[N + 1] = yb[0];
            //вычисление начальных производных в точке
            a0 = xb[1] - xb[0];
            b0 = yb[1] - yb[0];
            c0 = Math.Sqrt(a0 * a0 + b0 * b0);

            hui0 = c0;
            //Если функция разомкнута
            if (it <= 0)
            {
                x110 = xb[2] - xb[1];
                y110 = yb[2] - yb[1];
                x220 = Math.Sqrt(x110 * x110 + y110 * y110);
                h0 = 1.25 * a0 / c0 - 0.25 * (xb[2] - xb[1]) / x220;
                m0 = 1.25 * b0 / c0 - 0.25 * (yb[2] - yb[1]) / x220;
                ik = N;
            }
            //если функция замкнута     
            if (it > 0)
            {
                x110 = xb[0] - xb[N];
                y110 = yb[0] - yb[N];
                x220 = Math.Sqrt(x110 * x110 + y110 * y110);
                h0 = 0.5 * ((xb[0] - xb[N]) / x220 + a0 / c0);
                m0 = 0.5 * ((yb[0] - yb[N]) / x220 + b0 / c0);
                ik = N + 1;
            }

            //   Подсчет сплайнов
            kend = -1;
            for (n = 1; n <= ik; n++)
            {
                if (n > N)
                {
                    k = 0.5 * (a0 / c0 + (xb[1] - xb[0]) / hui0);
                    x = 0.5 * (b0 / c0 + (yb[1] - yb[0]) / hui0);
                }

                if (n == N && it <= 0)
                {
                    x110 = xb[N - 1] - xb[N - 2];
                    y110 = yb[N - 1] - yb[N - 2];
                    hhh0 = Math.Sqrt(x110 * x110 + y110 * y110);

                    k = 1.25 * a0 / c0 - 0.25 * (xb[N - 1] - xb[N - 2]) / hhh0;
                    x = 1.25 * b0 / c0 - 0.25 * (yb[N - 1] - yb[N - 2]) / hhh0;
                }
                if (n == N && it > 0)
                {
                    sx0 = xb[n + 1] - xb[n];
                    sy0 = yb[n + 1] - yb[n];
                    x220 = Math.Sqrt(sx0 * sx0 + sy0 * sy0);
                    k = 0.5 * (a0 / c0 + sx0 / x220);
                    x = 0.5 * (b0 / c0 + sy0 / x220);
                }

                if (n < N)
                {
                    sx0 = xb[n + 1] - xb[n];
                    sy0 = yb[n + 1] - yb[n];
                    x220 = Math.Sqrt(sx0 * sx0 + sy0 * sy0);
                    k = 0.5 * (a0 / c0 + sx0 / x220);
                    x = 0.5 * (b0 / c0 + sy0 / x220);
                }

                //Вычисление производных  сплайна в промежуточных точках 
                q = (h0 + k - 2.0 * a0 / c0) / Math.Sqrt(c0);
                z = (m0 + x - 2.0 * b0 / c0) / Math.Sqrt(c0);
                xy0 = 3 * a0 / c0 - 2 * h0 - k;
                zt0 = 3 * b0 / c0 - 2 * m0 - x;
                qqq = h0 * Math.Sqrt(c0);
                hhh0 = m0 * Math.Sqrt(c0);

                //   Формирование определенного числа вершин сплайна

                j1 = System.Convert.ToInt32(c0 / shag + 0.000001);
                if (j1 < 1) j1 = 1;
                shag0 = Math.Sqrt(c0) / j1;

                //Для последней итерации
                if (n == ik) j1++;

                //Формирование определенного числа вершин сплайна
                for (j = 0; j < j1; j++)
                {
                    t = j * shag0;
                    kend = kend + 1;
                    if (kend > j2)
                    {
                        MessageBox.Show("Index array LineSpln");
                        kxy = 0;
                        return;
                    }
                    xt[kend] = xb[n - 1] + q * t * t * t + xy0 * t * t + qqq * t;
                    yt[kend] = yb[n - 1] + z * t * t * t + zt0 * t * t + hhh0 * t;

                }
                h0 = k;
                m0 = x;
                a0 = sx0;
                b0 = sy0;
                c0 = x220;

            }

            kxy = kend;

        }  //конец ЛинииСплайны
    }
} //конец namespace GeneralDll
