using System;
using System.Windows.Forms;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Формирует одну сторону боковой линии по двум параллельным сторонам контура
        /// </summary>
        /// <param name="kLineSide">Ссылка: число сторон боковой линии</param>
        /// <param name="kSide1">Массив: сторона 1, заданная номером первой точки</param>
        /// <param name="kSide2">Массив: сторона 2, заданная номером второй точки</param>
        /// <param name="xSideLine">Массив: координата х точки боковой линии</param>
        /// <param name="ySideLine">Массив: координата y точки боковой линии</param>
        /// <param name="kPntProf">Число точек контура</param>
        /// <param name="xPntProf">Массив: координата х точки контура</param>
        /// <param name="yPntProf">Массив: координата y точки контура</param>
        /// <param name="kPntSide">Ссылка: число точек боковой линии</param>
        /// <param name="nPntSide">Массив: число точек каждой стороны боковой линии</param>
        /// <param name="xPntSide">Массив:  координата х точки боковой линии</param>
        /// <param name="yPntSide">Массив:  координата у точки боковой линии</param>
        /// <param name="nw">Вспомогательный массив</param>
        /// <param name="n1">Вспомогательный массив</param>
        /// <param name="n2">Вспомогательный массив</param>
        /// <param name="xw">Вспомогательный массив</param>
        /// <param name="yw">Вспомогательный массив</param>
        public static void DoubleBorder(ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine, int kPntProf, double[] xPntProf, double[] yPntProf, 
            ref int kPntSide, int[] nPntSide, double[] xPntSide, double[] yPntSide, 
            int[] nw, int[] n1, int[] n2, double[] xw,double[] yw)
        {
            int n1Side1, n2Side1, n1Side2, n2Side2, nLine1, nLine2;
            double rx, ry, l;

            for (int k = 1; k <= kLineSide; k++)
            {
                //
                // Формируем номера сторон боковой линии
                //
                nw[k] = k;
            }
            // Ищем дублирующие стороны в боковой линии
            nLine2 = 0;
            for (int nLine_ = 1; nLine_ <= kLineSide; nLine_ ++)
            {
                if (nw[nLine_] != 0)
                {
                    //
                    // Задаем номера точек боковой линии для текущей стороны
                    //
                    n1Side1 = kSide1[nLine_];
                    n2Side1 = kSide2[nLine_];
                    //
                    // Проверяем текущую сторону на соответствие другим сторонам
                    //
                    for (int nLine = 1; nLine <= kLineSide; nLine ++)
                    {
                        if (nLine_ != nLine && nw[nLine] != 0)
                        {
                            //
                            // Задаем номера точек боковой линии для проверяемых сторон
                            //
                            n1Side2 = kSide1[nLine];
                            n2Side2 = kSide2[nLine];
                            //
                            // Вычисляем координаты векторов, образованных отрезками сторон
                            //
                            rx = xSideLine[n1Side1] - xSideLine[n1Side2]; 
                            ry = ySideLine[n1Side1] - ySideLine[n1Side2];
                            // Вычисляем длину вектора
                            l = Math.Sqrt(rx*rx+ry*ry);
                            //
                            // Проверяем первое условие совпадения
                            //
                            rx = xSideLine[n2Side1] - xSideLine[n2Side2]; 
                            ry = ySideLine[n2Side1] - ySideLine[n2Side2];
                            //
                            // Вычисляем длину вектора
                            //
                            if (l < 0.003 && Math.Sqrt(rx*rx+ry*ry) < 0.003)
                            {
                                //
                                // Найдено совпадение
                                //
                                nLine2++;
                                //
                                // Стороне присваивем номер 0
                                //
                                nw[nLine] = 0;
                            }
                            else
                            {
                                //
                                // Проверяем второе условие
                                //
                                rx = xSideLine[n1Side1] - xSideLine[n2Side2];
                                ry = ySideLine[n1Side1] - ySideLine[n2Side2];
                                l = Math.Sqrt(rx*rx+ry*ry);
                                rx = xSideLine[n2Side1] - xSideLine[n1Side2];
                                ry = ySideLine[n2Side1] - ySideLine[n1Side2];
                                if (l < 0.003 && Math.Sqrt(rx*rx+ry*ry) < 0.003)
                                {
                                    //
                                    // Найдено совпадение
                                    //
                                    nLine2++;
                                    //
                                    // Стороне присваивем номер 0
                                    //
                                    nw[nLine] = 0;
                                }
                            }
                        }
                    }
                }
            }
            int kPointTemp = 0;
            int kLineTemp = 0;
            if (nLine2 >0)
            {
                for (int nLine = 1; nLine <= kLineSide; nLine ++)
                {
                    if (nw[nLine] != 0)
                    {
                        //
                        // Переносим точки оставшейся стороны
                        //
                        n1Side1 = kSide1[nLine];
                        n2Side1 = kSide2[nLine];
                        nLine1 = 0;
                        for (int nPoint = n1Side1; nPoint <= n2Side1; nPoint ++)
                        {
                            nLine1++;
                            kPointTemp++;
                            xw[kPointTemp] = xSideLine[nPoint];
                            yw[kPointTemp] = ySideLine[nPoint];
                        }
                        if (nLine1 > 1)
                        {
                            kLineTemp ++;
                            nPntSide[kLineTemp] = nLine1;
                        }
                        else
                        {
                            kPointTemp -= nLine1;
                        }
                    }
                }
                // Задаем начальный номер и конечный номер первой стороны 
                n1[1] = 1;
                n2[1] = nPntSide[1];
                if (kLineTemp > 1)
                {
                    // Задаем начальные номера и конечные номера остальных сторон 
                    for (int nLine = 2; nLine <= kLineTemp; nLine ++)
                    {
                        n1[nLine] = n2[nLine-1] + 1;
                        n2[nLine] = n2[nLine-1] + nPntSide[nLine];
                    }
                }
                // Уточняем значения параметров боковой линии
                kLineSide = kLineTemp;
                for (int nPoint = 1; nPoint <= kPointTemp; nPoint ++)
                {
                    xSideLine[nPoint] = xw[nPoint];
                    ySideLine[nPoint] = yw[nPoint];
                }
                for (int nLine = 1; nLine <= kLineSide; nLine ++)
                {
                    kSide1[nLine] = n1[nLine];
                    kSide2[nLine] = n2[nLine];
                }
            }
            //
            // Добавляем точки контура, которых еще нет среди точек боковой линии
            //
            for (int nPointProf = 1; nPointProf <= kPntProf; nPointProf ++)
            {
                nLine2 = 0;
                for (int nPoint = 1; nPoint <= kPntSide; nPoint ++)
                {
                    rx = xPntProf[nPointProf] - xPntSide[nPoint];
                    ry = yPntProf[nPointProf] - yPntSide[nPoint];
                    l = Math.Sqrt(rx*rx+ry*ry);
                    if (l < 0.003)
                    {
                        nLine2++;
                        break;
                    }
                }
                if (nLine2 <= 0)
                {
                    kPntSide++;
                    xPntSide[kPntSide] = xPntProf[nPointProf];
                    yPntSide[kPntSide] = yPntProf[nPointProf];
                }
            }
            for (int nLine = 1; nLine <= kLineSide; nLine ++)
            {
                n1Side1 = kSide1[nLine];
                n2Side1 = kSide2[nLine];
                nLine2 = 0;
                for (int nPoint = 1; nPoint <= kPntSide; nPoint ++)
                {
                    rx = xSideLine[n1Side1] - xPntSide[nPoint];
                    ry = ySideLine[n1Side1] - yPntSide[nPoint];
                    l = Math.Sqrt(rx*rx+ry*ry);
                    if (l < 0.003)
                    {
                        nLine2++;
                        break;
                    }
                }
                if (nLine2 == 0)
                {
                    kPntSide++;
                    xPntSide[kPntSide] = xSideLine[n1Side1];
                    yPntSide[kPntSide] = ySideLine[n1Side1];
                }
                nLine2 = 0;
                for (int nPoint = 1; nPoint <= kPntSide; nPoint ++)
                {
                    rx = xSideLine[n2Side1] - xPntSide[nPoint];
                    ry = ySideLine[n2Side1] - yPntSide[nPoint];
                    l = Math.Sqrt(rx*rx+ry*ry);
                    if (l < 0.003)
                    {
                        nLine2++;
                        break;
                    }
                }
                if (nLine2 == 0)
                {
                    kPntSide++;
                    xPntSide[kPntSide] = xSideLine[n2Side1];
                    yPntSide[kPntSide] = ySideLine[n2Side1];
                }
            }
        }
    }
}
