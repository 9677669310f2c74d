/*
 * Turns point sets and polylines into a line topology and evaluates short formula strings.
 * TolerForm3 evaluates a formula: TolerAction splits it into bracketed functions, operands and
 * operators, TolerForm4 evaluates each bracket, and TolerSum combines the values in text order.
 * LineTopology runs LineTopoline, NodeTopology, LineDivide and RemoveDoubleLine in sequence,
 * passing line index ranges and coordinates through shared work arrays, then copies the result
 * into the output arrays. CenterTre and VertexAddition are separate helpers for triangle centroids
 * and for inserting z-bearing vertices into lines. Arrays are filled from index 1, except point
 * lists, which run from index 0 to the given count inclusive.
 */
using System;

namespace MyProfile
{
    partial class BorderPointMerger
    {




        /// <summary>
        /// Evaluates the k-character formula in sTemp, with every 'A' or 'a' operand taking the
        /// value A. Each bracketed function and each operand is reduced to a number tagged with its
        /// start position. The numbers are sorted by position, so TolerSum can pair them with the
        /// operators in text order.
        /// </summary>
        public static void TolerForm3(int k, ref char[] sTemp, double A, out double aNum)
        {

//C     Полный анализ элемента 

char[]b=new char[20];
// After TolerAction, l is the number of functions (bounded by s and w), p is the number of
// operators (in y and x), and q is the number of operands (starting at aa, with their first
// character code in z).
int c,d,e,g,h,i,j,l,m,n,p,q,r;
// Per-function and per-operand tables use indices 1 upward, so each 10-slot array holds at most
// nine entries.
int[] s=new int[10];
int[] w=new int[10];
int[] x=new int[10];
int[] y=new int[10];
int[] z=new int[10];
int[] aa=new int[10];
int[] al=new int[10];

// al and am pair each collected value with its start position in sTemp; r counts the pairs.
double[] am=new double[10];
double ao=0.0;
char a;

aNum=0.0;

//C     Окантовка скобками

TolerAction(k,ref sTemp,out l,ref s,ref w,out p,
    ref y,ref x,out q,ref aa,ref z);

//C     Поиск элементов функций

//C     k - число символов, l - кол-во функций, 
//C     p - кол-во опер., q - кол-во переменных

r=0;

//C     Цикл по функциям

//C     m - начало функции, n - конец функции

//C     s - номер оператора

if (l>0)

{

// Brackets are numbered from 1, matching how TolerAction fills s and w.
e=1;

//C     e - номер скобки

while(e<=l)

{

// A function starting with 'S' or 's' has a five-character prefix skipped before its argument is
// copied, and the result is square-rooted below. A function starting with '(' has only the bracket
// skipped.
m=s[e];n=w[e];g=m;a=sTemp[m];h=a;if(h==83||h==115){g=m+5;}

if(h==40){g=m+1;}

j=-1;

for (c=g;c<n;c++)

{

j++;b[j]=sTemp[c];

}

// A zero character marks the end of the copied argument for TolerForm4.
j++;b[j]=(char)0;

TolerForm4(j,ref b,A,out ao);

if(h==83||h==115)

{

ao=System.Math.Sqrt(ao);

}

r++;al[r]=s[e];am[r]=ao;

e++;

}
}

//C     Цикл по операторам

if (q>0)

{

e=1;

while(e<=q)
{

//C     h - тип оператора

h=z[e];

// Only operands starting with a digit (codes 48 to 57) are parsed as numbers. Characters are
// copied while they are digits or '.', so "12.5+" yields "12.5".
if (h>47&&h<58)

{

//C     aa - начало, g - конец операнда

g=aa[e];j=-1;

for (c=g;c<=k;c++)

{

a=sTemp[c];i=a;

if(i==46)

{

j++;b[j]=sTemp[c];

}

else if(i>=48&&i<=57)

{

j++;b[j]=sTemp[c];

}

else

{

break;

}

}

j++;b[j]=(char)0;

TolerForm1(j,ref b,out ao);

r++;al[r]=aa[e];am[r]=ao;

}

// A variable operand records A at its own position rather than a parsed literal.
if (h==65||h==97)

{

r++;al[r]=aa[e];am[r]=A;

}

e++;
}
}

//C     Сортировка операндов по порядку следования

for (c=1;c<r;c++)
{

// This is an exchange sort on start positions. For example, positions {7, 1, 4} become {1, 4, 7},
// and each value moves with its position.
e=c+1;

for (d=e; d<=r; d++)

{

if(al[c] > al[d])

{

h=al[c];ao=am[c];al[c]=al[d];am[c]=am[d];

al[d]=h;am[d]=ao;

}

}
}

//C     Вычисление функций

TolerSum(r,ref al,ref am,p,

    ref y,ref x,out ao);

aNum=ao;

return;

        }


        /// <summary>
        /// Evaluates the inside of one bracket, which holds only operands and operators. The steps
        /// mirror TolerForm3 without the function loop. TolerAction's outputs arrive in a different
        /// order here: m is the operand count with starts in y and types in x, and l is the
        /// operator count in w and s.
        /// </summary>
        public static void TolerForm4(int k, ref char[] sTemp, double A, out double aNum)
        {

//C     Анализ элементов внутри окантовки
        
char[]b=new char[20];
int c,d,e,g,h,i,j,l,m,n,p;
int[] q=new int[10];
int[] r=new int[10];
int[] s=new int[10];
int[] w=new int[10];
int[] x=new int[10];
int[] y=new int[10];
int[] z=new int[10];
double aa=0.0;
double[] al=new double[10];
char a;

aNum=0.0;

TolerAction(k,ref sTemp,out p,ref q,ref r,out l,
    ref w,ref s,out m,ref y,ref x);

n=0;

//C     Циклы по функциям или операторам

if (m>0)
{

//C     e - номер скобки

e=1;

while(e<=m)

{

// Digit-led operands are parsed through TolerForm1. 'A' or 'a' takes the value A, and any other
// leading character adds no value.
h=x[e];

if (h>47&&h<58)

{

//C     y - начало, g - конец операнда

g=y[e];j=-1;

for (c=g; c<=k; c++)
{

a=sTemp[c];i=a;

if(i==46)

{

j++;b[j]=sTemp[c];

}

else if(i>=48&&i<=57)

{

j++;b[j]=sTemp[c];

}

else

{

break;

}

}

j++;b[j]=(char)0;

TolerForm1(j,ref b,out aa);

n++;z[n]=y[e];al[n]=aa;

}
if (h==65||h==97)

{

n++;z[n]=y[e];al[n]=A;

}

e++;
}
}

//C     Сортировка операндов по порядку следования

for (c=1;c<n;c++)
{
// This sort puts values in text order before TolerSum combines them with the l operators.
e=c+1;

for (d=e;d<=n;d++)
{

if(z[c]>z[d])
{

h=z[c];aa=al[c];z[c]=z[d];al[c]=al[d];

z[d]=h;al[d]=aa;

}

}
}

//C     Вычисление функций

TolerSum(n,ref z,ref al,l,ref w,ref s,out aa);

aNum=aa;

return;

        }


        /// <summary>
        /// Builds the final line topology. Raw lines are first split at points within tolerance,
        /// then nodes and intersection points are found, lines are divided at those intersections,
        /// and overlapping lines are removed. Lines go out through kl1, kl2 and radLine, and
        /// vertices through xTop and yTop. Many ref arrays are scratch space shared between the
        /// stages, so their contents after one call are the input of the next.
        /// </summary>
        public static void LineTopology(double tolerance, ref int kPntPlus, ref double[] xPnt, ref double[] yPnt, ref int kLine, ref double[] rRadLine, ref int[] k1, ref int[] k2, ref double[] xLin, ref double[] yLin, out int kNode, ref double[] xNode, ref double[] yNode, out int kLineTopo, ref double[] radLine, ref int[] kl1, ref int[] kl2, ref double[] xTop, ref double[] yTop, ref int[] kt1, ref int[] kt2, ref int[] nWork, ref int[] nWork1, ref int[] nWork2, ref double[] xWork, ref double[] yWork, ref double[] zWork, ref double[] pWork, ref double[] rWork, ref double[] xWork1, ref double[] yWork1, ref double[] xAdd, ref double[] yAdd, ref int[] nDop1, ref int[] nDop2, ref double[] xDop, ref double[] yDop, ref double[] xPik, ref double[] yPik)
        {
//c    Топологизатор цепи

// c    Для совпадающих точек узлами делаются первые точки 

int a, b, c, d, e;
int g;

e = 0;
d = 0;
c = 0;
b = 0;
a = 0;

g = 0;

//C    путевой топологизатор по tolerance, точки без tolerance удаляются

LineTopoline(tolerance, kPntPlus, ref  xPnt, ref  yPnt, ref  kLine, ref  rRadLine, ref  k1, ref  k2, ref  xLin, ref yLin,
    out g, ref  pWork, ref  kt1, ref kt2, ref  xWork1, ref  yWork1, ref  nWork1, ref nWork2, ref xWork, ref yWork, ref zWork);

//C   Добавляем координаты всех точек

a = -1;
// Copies points 0 through kPntPlus, so a ends equal to kPntPlus and is passed to NodeTopology as
// the last index.
for (int i = 0; i <= kPntPlus; i++)
{
    a = a + 1;
    xAdd[a] = xPnt[i];
    yAdd[a] = yPnt[i];
}

//C      Вычисление узлов и TolerInto(1-й проход)

NodeTopology(tolerance, a, ref xAdd, ref yAdd, g, ref kt1, ref kt2, ref xWork1, ref yWork1, out kNode,
    ref xNode, ref yNode, ref nWork, ref xDop, ref yDop, out c, ref xPik, ref yPik);

//C    TolerInto второй проход - деление путей по пересечениям

LineDivide(g, ref pWork, ref kt1, ref kt2, ref xWork1, ref yWork1, c, ref xPik, ref yPik, out e,
    ref rWork, ref k1, ref k2, ref  nWork, ref xLin, ref  yLin, tolerance);

//C    Удаление наложившихся путей

kLine = e;

RemoveDoubleLine(tolerance, ref kLine, ref rWork, ref k1, ref k2, ref xLin, ref yLin, out b,
    ref pWork, ref nWork1, ref nWork2, ref xWork, ref yWork, ref xDop, ref yDop, ref nWork, ref nDop1, ref nDop2);

//C   Поиск узлов и линий дерева

kLineTopo = kLine;
for (int i = 1; i <= kLineTopo; i++)
{
    // A line whose end index is one past its start has exactly two vertices. It is stored with
    // radius 0, as a straight segment.
    d = k2[i] - k1[i];
    if (d == 1)
    {
        radLine[i] = 0.0;
    }
    else
    {
        // Radii are taken from pWork when RemoveDoubleLine reported b > 0, and from rWork
        // (LineDivide's radii) otherwise.
        radLine[i] = b > 0 ? pWork[i] : rWork[i];   // RemoveDoubleLine cut lines: their radii are in pWork
    }
    kl1[i] = k1[i];
    kl2[i] = k2[i];
}

int t_max;

// The last line's end index gives the total number of vertices to copy into xTop and yTop.
t_max = kl2[kLineTopo];
for (int j = 1; j <= t_max; j++)
{
    xTop[j] = xLin[j];
    yTop[j] = yLin[j];
}


        }




/// <summary>
/// Splits each input polyline at vertices lying within tol of a point in xpn/ypn, writing the
/// pieces to xLin2/yLin2 with their radii and vertex ranges in kt1/kt2. Straight lines (radius 0)
/// become two-vertex segments between consecutive matched points, with any other points near each
/// segment inserted in distance order. Curved lines keep their original vertices between matches.
/// </summary>
public static void LineTopoline(double tol, int kPnt, ref double[] xpn, ref double[] ypn, ref int kLine1, ref double[] rRad1, ref int[] k1, ref int[] k2, ref double[] xLin1, ref double[] yLin1, out int kLine2, ref double[] rRad2, ref int[] kt1, ref int[] kt2, ref double[] xLin2, ref double[] yLin2, ref int[] ktt, ref int[] indx, ref double[] xd, ref double[] yd, ref double[] rd)

{
//c     Путевой топологизатор по tolerance

int a, b, c, d, e, g, h, i, j, k;
double l, m, n, p, q, r, s, w, x, y, z, aa, al, am, ao;
// ar, @as and av hold the matched vertex indices and coordinates of the current straight line.
// They are doubled in size together when full, so they stay parallel.
int[] ar = new int[200];
double[] @as = new double[200];
double[] av = new double[200];

kLine2 = 0;

// A tolerance below 0.003 is raised to 0.003 before any matching.
if (tol < 0.003)
{
    tol = 0.003;
}


//C   Проверка размерности массивов

int iMassLin = 999999;
// iMassLin starts at 999999 and is passed through doubleArray or intArray for each array. The
// resulting value, less a margin, bounds kPnt, kLine1 and the last vertex index. If a bound is
// exceeded, a message is shown and the method returns with kLine2 = 0.
doubleArray(xpn, ref iMassLin);
doubleArray(ypn, ref iMassLin);
iMassLin = iMassLin - 2;
if (kPnt > iMassLin)
{
    System.Windows.Forms.MessageBox.Show("Index array LineTopoline");
    return;
}

iMassLin = 999999;
intArray(k1, ref iMassLin);
intArray(k2, ref iMassLin);
intArray(kt1, ref iMassLin);
intArray(kt2, ref iMassLin);
intArray(ktt, ref iMassLin);
intArray(indx, ref iMassLin);
doubleArray(rRad1, ref iMassLin);
doubleArray(rRad2, ref iMassLin);
iMassLin = iMassLin - 2;
if (kLine1 > iMassLin)
{
    System.Windows.Forms.MessageBox.Show("Index array LineTopoline");
    return;
}

iMassLin = 999999;
// k2[kLine1] is the last vertex index of the input, which must fit in the coordinate arrays.
c = k2[kLine1];
doubleArray(xLin1, ref iMassLin);
doubleArray(yLin1, ref iMassLin);
doubleArray(xLin2, ref iMassLin);
doubleArray(yLin2, ref iMassLin);
doubleArray(xd, ref iMassLin);
doubleArray(yd, ref iMassLin);
doubleArray(rd, ref iMassLin);
iMassLin = iMassLin - 4;
if (c > iMassLin)
{
    System.Windows.Forms.MessageBox.Show("Index array LineTopoline");
    return;
}

// c counts output vertices across all lines and is pre-incremented, so xLin2 and yLin2 are filled
// from index 1.
c = 0;
for (int iline = 1; iline <= kLine1; iline++)
{
    a = k1[iline];
    b = k2[iline];
    q = xLin1[a];
    r = yLin1[a];
    s = xLin1[b];
    w = yLin1[b];
    e = 0;

    //C     Путевой анализ tolerance==0.0

    if (rRad1[iline] == 0.0)
    {

        //C     Ищем совпадающие вершины

        k = 1;
        // The line's first vertex always starts the match list, and its original coordinates are
        // kept.
        ar[k] = a;
        @as[1] = q;
        av[1] = r;

        for (int i0 = a + 1; i0 <= b; i0++)
        {
            d = 0;

            while (d <= kPnt)
            {
                l = xLin1[i0] - xpn[d];
                m = yLin1[i0] - ypn[d];
                n = System.Math.Sqrt(l * l + m * m);
                if (n < tol)
                {
                    // A vertex is added only when its index is more than one past the entry
                    // ar[k-1]. This comparison uses the entry before the last stored one.
                    g = i0 - ar[k - 1];
                    if (g > 1)
                    {
                        k++;
                        if (k >= ar.Length)
                        {
                            Array.Resize(ref ar, 2 * ar.Length);
                            Array.Resize(ref @as, 2 * @as.Length);
                            Array.Resize(ref av, 2 * av.Length);
                        }
                        ar[k] = i0;
                        // Matched vertices store the point's coordinates, not the vertex's, which
                        // snaps the segment ends onto the points.
                        @as[k] = xpn[d];
                        av[k] = ypn[d];
                    }
                }
                d++;
            }
        }

        // With fewer than two matches there is no segment between points, so a straight line with
        // no inner matches produces no output.
        if (k < 2)
        {
            continue;
        }
        for (int i1 = 2; i1 <= k; i1++)
        {
            x = @as[i1 - 1];
            y = av[i1 - 1];
            z = @as[i1];
            aa = av[i1];
            e = 1;
            xd[1] = x;
            yd[1] = y;
            rd[1] = 0.0;

            //C     Выбираем точки, принадлежащие отрезку xbd,ybd-xcd,ycd

            for (int ik = 0; ik <= kPnt; ik++)
            {
                // A point joins the segment when DistPnt reports j > 0 and a distance ao below
                // tol. Its distance from the segment start is kept in rd for sorting.
                DistPnt(xpn[ik], ypn[ik], x, y, z, aa,
                    out ao, out j, out al, out am);
                if (j > 0 && ao < tol)
                {
                    e++;
                    indx[e] = e;
                    xd[e] = xpn[ik];
                    yd[e] = ypn[ik];
                    l = xpn[ik] - x;
                    m = ypn[ik] - y;
                    rd[e] = System.Math.Sqrt(l * l + m * m);
                }
            }

            // The segment end is always appended last, with its full length as rd.
            e++;
            indx[e] = e;
            xd[e] = z;
            yd[e] = aa;
            l = z - x;
            m = aa - y;
            rd[e] = System.Math.Sqrt(l * l + m * m);

            //C    Сортируем точки

            if (e >= 2)
            {
                for (int i7 = 1; i7 < e; i7++)
                {
                    j = i7 + 1;
                    for (d = j; d <= e; d++)
                    {
                        if (rd[i7] > rd[d])
                        {
                            al = xd[i7];
                            am = yd[i7];
                            p = rd[i7];
                            xd[i7] = xd[d];
                            yd[i7] = yd[d];
                            rd[i7] = rd[d];
                            xd[d] = al;
                            yd[d] = am;
                            rd[d] = p;
                        }
                    }
                }

                //C    Удаляем с одинаковыми радиусами

                d = 1;
                indx[d] = d;
                for (int i8 = 2; i8 <= e; i8++)
                {
                    p = rd[i8] - rd[i8 - 1];
                    if (!(p <= 0.0))
                    {
                        d = d + 1;
                        indx[d] = d;
                        xd[d] = xd[i8];
                        yd[d] = yd[i8];
                        rd[d] = rd[i8];
                    }
                }
                e = d;
                if (e >= 2)
                {
                    for (int i2 = 2; i2 <= e; i2++)
                    {
                        // Each consecutive pair of kept points becomes its own two-vertex line, so
                        // ktt is 2.
                        c++;
                        xLin2[c] = xd[i2 - 1];
                        yLin2[c] = yd[i2 - 1];
                        c++;
                        xLin2[c] = xd[i2];
                        yLin2[c] = yd[i2];
                        kLine2 = kLine2 + 1;
                        rRad2[kLine2] = rRad1[iline];
                        ktt[kLine2] = 2;
                    }
                }
            }
        }
    }

    //C     Путевой анализ - tolerance>>0.0 

    if (rRad1[iline] > 0.0)
    {

        //C     Ищем совпадающие вершины

        e = 1;
        // For curved lines, indx holds vertex indices into xLin1, while xd, yd and rd hold the
        // matched point data.
        indx[e] = a;
        xd[1] = q;
        yd[1] = r;
        for (int i9 = a + 1; i9 <= b; i9++)
        {
            d = 0;

            while (d <= kPnt)
            {
                l = xLin1[i9] - xpn[d];
                m = yLin1[i9] - ypn[d];
                n = System.Math.Sqrt(l * l + m * m);
                if (n < tol)
                {
                    g = i9 - indx[e - 1];
                    if (g > 1)
                    {
                        e++;
                        indx[e] = i9;
                        xd[e] = xpn[d];
                        yd[e] = ypn[d];
                        l = xpn[d] - q;
                        m = ypn[d] - r;
                        rd[e] = System.Math.Sqrt(l * l + m * m);
                    }
                }
                d++;
            }

        }
        // If no inner vertex matched, the line's last vertex is appended, so the whole line is one
        // piece.
        if (e < 2)
        {
            e++;
            indx[e] = b;
            xd[e] = s;
            yd[e] = w;
        }
        for (int i3 = 2; i3 <= e; i3++)
        {
            h = indx[i3 - 1];
            i = indx[i3];
            n = 0;

            //C    Выбираем линию, состоящую не менее чем из двух отрезков

            for (int i4 = h + 1; i4 <= i; i4++)
            {
                l = xLin1[i4] - xLin1[i4 - 1];
                m = yLin1[i4] - yLin1[i4 - 1];
                p = System.Math.Sqrt(l * l + m * m);
                n = n + p;
            }

            // A piece is kept only if its summed polyline length is at least tol. Its vertices h
            // through i are copied unchanged, so ktt is i - h + 1.
            if (!(n < tol))
            {
                d = 0;
                for (int i5 = h; i5 <= i; i5++)
                {
                    c++;
                    d++;
                    xLin2[c] = xLin1[i5];
                    yLin2[c] = yLin1[i5];
                }
                kLine2 = kLine2 + 1;
                rRad2[kLine2] = rRad1[iline];
                ktt[kLine2] = d;
            }
        }
    }
}

// C    ktt(.) - число точек в линии

// C    k1t(.) и kt2(.) - номера начальной и конечной точек топологической линии

kt1[1] = 1;
// kt1 and kt2 are cumulative from the piece sizes. For example, ktt = {2, 5} gives ranges 1 to 2
// and 3 to 7.
kt2[1] = ktt[1];
if (kLine2 > 1)
{
    for (int i6 = 2; i6 <= kLine2; i6++)
    {
        kt1[i6] = kt2[i6-1] + 1;
        kt2[i6] = kt2[i6-1] + ktt[i6];
    }
}


}




/// <summary>
/// Computes the centroid of each triangle in xtin/ytin. Triangles are stored in blocks of four
/// entries starting at index 1, and the first three entries of each block are used. For example,
/// ktin = 8 gives two triangles, read from indices 1 to 3 and 5 to 7.
/// </summary>
public static void CenterTre(int ktin, double[] xtin, double[] ytin, out int kCenter, double[] xCenter, double[] yCenter)

{
//C   Центры треугольников

int a, b, c;
double[] d=new double [5];
double[] e=new double[5];

//C   Проверка размерности массивов

kCenter = 0;

int t_max = 999999;
doubleArray(xtin, ref t_max);
doubleArray(ytin, ref t_max);
if (ktin > t_max)
{
    System.Windows.Forms.MessageBox.Show("Index array CenterTre");
    return;
}

t_max=999999;
doubleArray(xCenter, ref t_max);
doubleArray(yCenter, ref t_max);
t_max = t_max - 2;

//C   Последовательный вызов треугольников

c = ktin / 4;
b = -3;

for (a = 1; a <= c; a++)
{
    // b advances 1, 5, 9, and so on, so the fourth entry of each block is skipped.
    b = b + 4;
    d[1] = xtin[b];
    e[1] = ytin[b];
    d[2] = xtin[b + 1];
    e[2] = ytin[b + 1];
    d[3] = xtin[b + 2];
    e[3] = ytin[b + 2];
    // The check runs before each write. Once kCenter exceeds the bound from the xCenter and
    // yCenter arrays, a message is shown and the method returns with the centroids counted so far.
    if (kCenter > t_max)
    {
        System.Windows.Forms.MessageBox.Show("Index array CenterTre");
        return;
    }
    kCenter = kCenter + 1;
    xCenter[kCenter] = (d[1] + d[2] + d[3]) / 3.0;
    yCenter[kCenter] = (e[1] + e[2] + e[3]) / 3.0;
}



}




/// <summary>
/// For each line, adds vertices from TriangLine between consecutive line vertices that coincide
/// with a point carrying a z value, and collects them in xVert, yVert and zVert. Points of straight
/// lines are added as returned. On curved lines, each point is moved onto the nearest line vertex
/// in that stretch, keeping its z.
/// </summary>
public static void VertexAddition(int kLine, int[] k1, int[] k2, double[] radLine, double[] xLin, double[] yLin, int kPnt, double[] xPnt, double[] yPnt, double[] zPnt, out int kVert, double[] xVert, double[] yVert, double[] zVert, double[] xr, double[] yr, double[] zr, int[] nr, double [] radDop, double[] xDop, double[] yDop, double[] zDop, double[] rDop, int[] nDop, int[] nDop1, int [] nDop2)
        {
// C    Включение в линии линейки вершин декомпозиции

// C    Круглые линии и вершины

int a, b, c, d, e, g, h, i;
double j, k, l, m, n,p,q,r,s, w;
kVert = 0;

int t_max = 999999;
doubleArray(xVert, ref t_max);
doubleArray(yVert, ref t_max);
doubleArray(zVert, ref t_max);
t_max = t_max - 3;

for (int i0 = 1; i0 <= kLine; i0++)
{
    b = k1[i0];
    c = k2[i0];
    a = 0;

//C   Координаты точек линии

    for (i = b; i <= c; i++)
    {
        // A vertex closer than 0.005 to the previously kept one is dropped, so xr and yr hold the
        // line without near-duplicates.
        if (a > 0)
        {
            j = xr[a] - xLin[i];
            k = yr[a] - yLin[i];
            l = System.Math.Sqrt(j * j + k * k);
            if (l < 0.005)
            {
                continue;
            }
        }
        a++;
        xr[a] = xLin[i];
        yr[a] = yLin[i];
        zr[a] = 0.0;
    }

//C    Нахождение координат третьего порядка

    e = 0;
    for (int i1 = 1; i1 <= a; i1++)
    {
        for (int i2 = 0; i2 <= kPnt; i2++)
        {
            j = xr[i1] - xPnt[i2];
            k = yr[i1] - yPnt[i2];
            l = System.Math.Sqrt(j * j + k * k);
            // The first point within 0.003 supplies the vertex's z, and its index is recorded in
            // nr. Unmatched vertices keep z = 0 and are not used as stretch ends.
            if (l < 0.003)
            {
                zr[i1] = zPnt[i2];
                e++;
                nr[e] = i1;
                break;
            }
        }
    }

// C     Треугольник, образованный точками xr(ng),yr(ng),zr(ng) и xr(ng1),yr(ng1),zr(ng1) не делим

    for (int i3 = 2; i3 <= e; i3++)
    {
        g = nr[i3 - 1];
        h = nr[i3];
        n = xr[g];
        p = yr[g];
        q = zr[g];
        r = xr[h];
        s = yr[h];
        w = zr[h];
        // TolerLine is not called here; TriangLine returns i extra points in xDop, yDop and zDop
        // for the stretch between vertices g and h.
        TriangLine(n, p, q, r, s, w, kPnt, xPnt, yPnt, zPnt, out i, xDop, yDop, zDop, rDop, nDop1, nDop2);

        //C     Линии не круглые

        if (radLine[i0] == 0.0 && i > 0)
        {
            for (int i4 = 1; i4 <= i; i4++)
            {
                kVert++;
                xVert[kVert] = xDop[i4];
                yVert[kVert] = yDop[i4];
                zVert[kVert] = zDop[i4];
            }
        }

//C    Круглые линии

            if ((radLine[i0] > 0.0) && i > 0)
            {
                for (int i5 = 1; i5 <= i; i5++)
                {
                    // m starts at a large sentinel so that the first distance always replaces it.
                    // d ends as the vertex in g..h nearest to the point.
                    m = 9.9999999E+06;
                    d = 0;
                    for (int i6 = g; i6 <= h; i6++)
                    {
                        j = xDop[i5] - xr[i6];
                        k = yDop[i5] - yr[i6];
                        l = System.Math.Sqrt(j * j + k * k);
                        if (m > l)
                        {
                            m = l;
                            d = i6;
                        }
                    }
                    kVert++;
                    xVert[kVert] = xr[d];
                    yVert[kVert] = yr[d];
                    zVert[kVert] = zDop[i5];
                }
            }
        }
    }
}




    }
}
