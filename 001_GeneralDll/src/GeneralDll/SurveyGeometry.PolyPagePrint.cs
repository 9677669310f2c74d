/*
 * Geometry and page-printing helpers for survey maps, all static members of the shared
 * SurveyGeometry partial class. DeleteTre removes thin triangles on the outer edge of a
 * triangulation, using AnalyseTre to get each triangle's ratio of height to longest side.
 * TolerForm3 and TolerForm4 pick numbers and the A parameter out of text by position and pass them
 * to TolerSum; TolerForm3 first evaluates each bracketed or 'S'-prefixed group through TolerForm4.
 * LineOpenMerge joins open polylines that share end points into chains. BoundPage tiles the data
 * extent into page sheets, and Print_PolyDraw draws the polygons that fall on one sheet.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Printing;

namespace GeneralDll { public partial class SurveyGeometry
 {
//--- 09.08.2010
public static void DeleteTre(int kg, double[] xg, double[] yg,
       int kt,  int[] nt, double[] xt,double[] yt,double[] zt,
       out int  ktin,  int[] n1, int[] n2, int[] ne)
 {
// тре€гольники, завис€щие за границы обрабатываемой области, удал€ютс€
// на вход подаетс€ множество треугольников, получаемых от триангул€ции  
// сторона дл€ удалени€ находитс€ как максимальна€ длина противолежащей 
// вершине стороны треугольника, 
// если отношение высоты треугольника к длине этой стороны меньше ee = 0,06

 int    i,j,k,l,m, n,  p, n3,q,ndel,kdel,knd,kAdj ;
 // x, y and z hold one triangle record in slots 1 to 4: vertex numbers from nt, then the two
 // coordinates from xt and yt. Slot 0 stays unused, matching the 1-based records.
 int[] x = new int[5];
 double[] y = new double[5], z = new double[5];
 double x21,y21, rr,cc,ee;

  ktin = 0;
  n    = 0;  p = 0;
  // Triangle records take four consecutive slots starting at index 1 (1, 5, 9, ...), so kt is a
  // slot count and n3 the number of records. Edges are taken between slots 1-2, 2-3 and 3-4. With
  // kt = 12, n3 = 3 and i walks 1, 5, 9.
  n3   = kt  / 4;
  i    = -3;
  kdel = 0;
  // kdel counts candidates by start index in ne, and j counts their longest edges in n1/n2. Both
  // rise together, so entry m of ne pairs with entry m of n1 and n2.
  j    = 0;

//******************************************
  for(k = 1; k <= n3; k++)
  { i += 4;
    // Only triangles whose first three points all get a nonzero in_out result against the kg-point
    // outline are examined; all other triangles are kept as they are.
    m  = in_out(kg, ref xg, ref yg, xt[i], yt[i]);
if(m != 0)
 { m  = in_out(kg, ref xg, ref yg, xt[i+1], yt[i+1]);
if(m != 0)
 { m  = in_out(kg, ref xg, ref yg, xt[i+2], yt[i+2]);
if(m != 0)
 { x[1] = nt  [i];  y[1] = xt  [i];  z[1] = yt  [i];
   x[2] = nt  [i+1];     y[2] = xt  [i+1];  z[2] = yt  [i+1];
   x[3] = nt  [i+2];     y[3] = xt  [i+2];  z[3] = yt  [i+2];
   x[4] = nt  [i+3];     y[4] = xt  [i+3];  z[4] = yt  [i+3];
 // ee is the height divided by the longest side, as computed by AnalyseTre. For points (0,0),
 // (10,0), (5,0.5) it is 0.5/10 = 0.05, which is below 0.06, so that triangle becomes a candidate.
 AnalyseTre(y, z, out ee);
  if(ee < 0.060) { kdel++;  ne[kdel] = i;
   rr = 0;
   // Of the edges 1-2, 2-3 and 3-4, the longest is kept by its vertex numbers. A later edge
   // replaces an earlier one only when it is strictly longer.
   for (m = 2; m <= 4; m++)
    { x21  = y[m] -  y[m-1];
      y21  = z[m] -  z[m-1];
      cc   = System.Math.Sqrt(x21*x21 + y21*y21);
        if (cc > rr) {rr = cc;  n = x[m-1];  p = x[m];}
    }
      // The pair is stored smaller number first, so it matches a neighbour's edge whatever that
      // edge's direction.
      if (n > p) { q = n;  n = p;  p = q;}
     j = j + 1;  n1[j] = n;  n2[j] = p;
       }}}
 }
 }

  // With no candidates, the arrays are left untouched and the original slot count is returned.
  if (j == 0){ ktin = kt;  return;}
//**********************************************
       for (ndel = 1; ndel <= 2*j; ndel++)
        { knd = 0; 
            // Each pass deletes at most one candidate: the first one whose longest edge is shared
            // with no other live triangle, so that the edge lies on the open border. Deleting a
            // triangle can turn a neighbour's long edge into a border edge, so the search restarts
            // after every deletion. A pass that deletes nothing ends the loop, and 2*j passes
            // bound the work.
            l = 0;            
            for (m = 1; m <= kdel; m++ )
            {   l = l+1;
// A candidate whose n1 and n2 are both zero has already been deleted and is skipped.
if(n1[l] != 0 || n2[l] != 0)
 { kAdj = 0;              
         i = -3;
         n3 = kt / 4;
        for (k = 1; k <= n3; k++ )
         {  i = i+4;
     // The candidate itself is skipped by its start index. A record whose four vertex numbers are
     // all zero counts as deleted, so it no longer shares an edge with anything.
     if (ne[m] != i)
      {  if(nt[i] != 0 || nt[i+1] != 0 || nt[i+2] != 0 || nt[i+3] != 0)
         {
     // Each neighbour edge is put smaller number first, as n1/n2 are, before it is compared. One
     // match is enough to keep the candidate.
     n = nt[i];  p = nt[i+1];  if (n > p) { q = n;  n = p;  p = q;}
        if (n1[l] == n &&  n2[l] == p) { kAdj = kAdj+1; break;}
            n = nt[i+1];  p = nt[i+2];if (n > p) { q = n;  n = p;  p = q;}
            if (n1[l] == n &&  n2[l] == p) { kAdj = kAdj+1; break;}
        n = nt[i+2];  p = nt[i+3];if (n > p) { q = n;  n = p;  p = q;}
            if (n1[l] == n &&  n2[l] == p) { kAdj = kAdj+1; break;}
        }
      }
        }
      // Deletion zeroes the record's vertex numbers and the candidate's edge and start index.
      // Coordinates stay in place until the compaction below.
      if (kAdj == 0)
       {   i = ne[m];
        ne[m] = 0;
     nt[i]  = 0;  nt[i+1]  = 0;  nt[i+2]  = 0;  nt[i+3]  = 0;
           n1[l] = 0;  n2[l] = 0;  knd = knd + 1; break;
         }
        }
            }
        if (knd == 0) break;
        }
//**********************************************
       p  = 0;
       i  = -3;
    n3 = kt /4;
       // Live records are copied down to consecutive 1-based slots in their original order. The
       // write position never passes the record being read, so the copy works in place. Only ktin
       // carries the new slot count back, because kt is passed by value.
       for ( k = 1; k <= n3; k++)
      { i = i+4;
        if (nt[i] != 0 || nt[i+1] != 0 || nt[i+2] != 0 || nt[i+3] != 0)
         {
           p = p + 1;
      nt[p] = nt[i];         xt[p] = xt[i];
      yt[p] = yt[i];         zt[p] = zt[i];
             p = p + 1;
nt[p] = nt[i+1];       xt[p] = xt[i+1];
yt[p] = yt[i+1];       zt[p] = zt[i+1];
             p = p + 1;
nt[p] = nt[i+2];       xt[p] = xt[i+2];
yt[p] = yt[i+2];       zt[p] = zt[i+2];
             p = p + 1;
nt[p] = nt[i+3];       xt[p] = xt[i+3];
yt[p] = yt[i+3];       zt[p] = zt[i+3];

         }
        }
       kt = p;
       ktin = kt;
 }

//****************************************************************
//****************************************************************
//****** анализ треугольника *************************************
public static void AnalyseTre(double[] x, double[] y, out double ee)
{ int i, k;
  double a11,b11,x21,y21,cc,r11,r12,r;
  double x1=0.0,y1=0.0,x2=0.0,y2=0.0,x3=0.0,y3=0.0;
  ee = 0;
  cc = 0.0;  k = 0;
  // ki starts large and is passed through doubleArray for both arrays. The code requires the
  // result to be at least 4, because slots 1 to 4 are read below; otherwise it shows a message and
  // returns with ee = 0.
  int ki = 999999;
           doubleArray(x, ref ki);
           doubleArray(y, ref ki);
           if (ki < 4)
             {System.Windows.Forms.MessageBox.Show("Index array AnalyseTre");  return;}


   // k records the end slot of the longest of the edges 1-2, 2-3 and 3-4, and (x1,y1)-(x2,y2) are
   // that edge's end points. The vertex treated as opposite is slot 3, 1 or 2 for k = 2, 3 or 4.
   for (i = 2; i <= 4; i++)
     { x21 = x[i] - x[i-1]; y21 = y[i] - y[i-1];
        r11 = System.Math.Sqrt(x21*x21 + y21*y21);
      if (r11 > cc) { cc = r11; k = i;  x1 = x[i-1];  y1 = y[i-1];  x2 = x[i]; y2 = y[i];}
     }
  if (k == 2) { x3 = x[3]; y3 = y[3];}
  if (k == 3) { x3 = x[1]; y3 = y[1];}
  if (k == 4) { x3 = x[2]; y3 = y[2];}
 
  // a11 and b11 are the squared distances from the opposite vertex to the two ends of the longest
  // side.
  x21 = x1 - x3; y21 = y1 - y3;  
  a11  = x21*x21 + y21*y21;
  x21  = x2 - x3;  y21 = y2 - y3;
    b11  = x21*x21 + y21*y21;

   // r12 is the distance along the longest side from (x1,y1) to the foot of the height, from the
   // law of cosines; r is then the height by Pythagoras. Example: for (0,0), (4,0), (2,1) closing
   // back at (0,0), cc = 4, a11 = b11 = 5, r12 = 16/8 = 2, r = 1 and ee = 0.25.
   r12 = (a11 - b11 + cc*cc)/(2*cc);

   r = System.Math.Sqrt(a11 - r12*r12);

   // If every side has zero length, cc stays 0 and the result is NaN, which fails any ee < 0.06
   // test.
   ee =  r/cc;

return;
 }
//****** анализ треугольника конец *******************************


//**** TolerForm3
// Обработка текстовой и выбора линий дл€ диалоговой формы
   public static void TolerForm3(int k, ref char[] sTemp, double A, out double aNum)
    {
     char a;
     // sNum holds one operand's characters plus a '\0' terminator, so an operand can have at most
     // 19 characters. The index arrays are used from index 1, which leaves room for 9 entries.
     char[] sNum = new char[20];
     int i,j, m, k1,k2, h ,n,ns,iNum,i1,i2, iCode;
     int[] ia = new int[10]; int[] ib = new int[10];int[] ic = new int[10]; 
     int[] id = new int[10]; int[] id1 = new int[10]; int[] id2 = new int[10];
     int[] iNumb = new int[10];

     double[] rNum = new double[10];
     double Value = 0; aNum = 0;
// oбработка выбора за счет формы
     TolerAction(k, ref sTemp, out n, ref ia, ref ib, out h, ref id, ref ic, out m, ref id2, ref id1);
     // From TolerAction the code uses n groups, each with start ia[j] and end ib[j] in sTemp, and
     // m single tokens whose first character code id1[j] sits at position id2[j]. h, id and ic are
     // only passed on to TolerSum.
     iNum = 0;
     if (n > 0)
       {
         for (j = 1; j <= n; j++)
         {  i1 = ia[j];  i2 = ib[j];
             k1 = i1;
                // A group starting with 'S' or 's' (codes 83 and 115) has its first five
                // characters skipped, and the square root of its value is taken. A group starting
                // with '(' (code 40) skips only that character. Copying stops before ib[j], so
                // with ia = 3, ib = 9 and '(' at position 3, the text at 4 to 8 is evaluated.
                a = sTemp[i1];  iCode = a;
             if (iCode == 83 || iCode == 115) {k1 = i1 + 5;}
                if (iCode == 40) {k1 = i1 + 1;}
               ns = -1;
            for(i = k1; i < i2; i++)
              {
                 ns = ns+1;
                sNum[ns] = sTemp[i];

              }
            ns = ns+1;  sNum[ns] = '\0';

        // Each group's text is evaluated by TolerForm4 with the same A, and the value is recorded
        // under the group's start position.
        TolerForm4(ns, ref sNum,A,out Value);
             if (iCode == 83 || iCode == 115) {Value = System.Math.Sqrt(Value);}
                 iNum = iNum + 1;iNumb[iNum] = ia[j]; rNum[iNum] = Value;

               }
        }
     if (m > 0)
     {
     for (j = 1; j <= m; j++)
     {iCode = id1[j];
       // Codes 48 to 57 are the digits. A number is read from id2[j] through digits and '.' up to
       // index k inclusive, stops at the first other character, and is converted by TolerForm1.
       if (iCode > 47 && iCode < 58)
       {
       k1 = id2[j];
         n = -1;
         for (i=k1; i <= k; i++)
           {  a = sTemp[i]; iCode = a;
                if (iCode == 46) { n = n+1;  sNum[n] = sTemp[i]; }
            else
            if (iCode < 48  || iCode > 57)  break;
            else { n = n+1;  sNum[n] = sTemp[i];}
           }
        n = n+1;  sNum[n] = '\0';

        TolerForm1(n, ref sNum, out Value);
       iNum = iNum + 1;  iNumb[iNum] = id2[j]; rNum[iNum] = Value;
     }
     iCode = id1[j];
       // The token 'A' or 'a' (codes 65 and 97) takes the value of the parameter A, recorded at
       // the token's position.
       if (iCode == 65 || iCode == 97 )
         {
      iNum = iNum + 1;  iNumb[iNum] = id2[j]; rNum[iNum] = A;
         }
}
   }
     // Operands are exchange-sorted by text position, so TolerSum receives them in reading order
     // with each value moving along with its position. Positions 7, 2, 5 become 2, 5, 7.
     k1 = 1;
   for (i = k1; i < iNum; i++)
     {
       j = i + 1;
        for (k2 = j; k2 <= iNum; k2++)
         {    if(iNumb[i] > iNumb[k2])
               {  m = iNumb[i]; Value = rNum[i];
                    iNumb[i] = iNumb[k2];   rNum[i] = rNum[k2];
                    iNumb[k2] = m;  rNum[k2] = Value;
                }
        }
   }

   // The value that TolerSum gives back becomes aNum.
   TolerSum(iNum, ref iNumb,ref rNum, h, ref id, ref ic, out Value);

   aNum = Value;

}

//**** TolerForm4  обработка арифметических текстовых выражений

public static void TolerForm4(int k, ref char[] sTemp, double A, out double aNum   )
{
     char a;
     char[] sNum = new char[20];
     int i,j, m, k1,k2, h ,n,iNum, iCode;
     int[] ia = new int[10]; int[] ib = new int[10];int[] ic = new int[10],
      id = new int[10]; int[] id1 = new int[10]; int[] id2 = new int[10];
     int[] iNumb = new int[10];

     double[] rNum = new double[10];
     double Value = 0; aNum = 0;

     // Only the single tokens (m, id1, id2) become operands here. Grouped text is therefore
     // handled by TolerForm3, which calls this method for each group's inside.
     TolerAction(k, ref sTemp, out n, ref ia, ref ib, out h, ref id, ref ic, out m, ref id2, ref id1);
// обработка идентификаторов данных и/или переменного ѕ

     iNum = 0;
     if (m > 0)
     {
     for (j = 1; j <= m; j++)
     {iCode = id1[j];
       if (iCode > 47 && iCode < 58)
       {
       k1 = id2[j];
         n = -1;
         // When TolerForm3 is the caller, k is the index of the '\0' terminator, so the number
         // scan always stops at the end of the copied text.
         for (i=k1; i <= k; i++)
           {  a = sTemp[i]; iCode = a;
                if (iCode == 46) { n = n+1;  sNum[n] = sTemp[i]; }
            else
            if (iCode < 48  || iCode > 57)  break;
            else { n = n+1;  sNum[n] = sTemp[i];}
           }
        n = n+1;  sNum[n] = '\0';

        TolerForm1(n, ref sNum, out Value);
       iNum = iNum + 1;  iNumb[iNum] = id2[j]; rNum[iNum] = Value;
     }
     iCode = id1[j];
       if (iCode == 65 || iCode == 97 )
         {
      iNum = iNum + 1;  iNumb[iNum] = id2[j]; rNum[iNum] = A;
         }
}
   }
     // Operands are sorted by position in the same way as in TolerForm3 before TolerSum gets them.
     k1 = 1;
   for (i = k1; i < iNum; i++)
     {
       j = i + 1;
        for (k2 = j; k2 <= iNum; k2++)
         {    if(iNumb[i] > iNumb[k2])
               {  m = iNumb[i]; Value = rNum[i];
                    iNumb[i] = iNumb[k2];   rNum[i] = rNum[k2];
                    iNumb[k2] = m;  rNum[k2] = Value;
                }
        }
   }

   TolerSum(iNum, ref iNumb,ref rNum, h, ref id, ref ic, out Value);

   aNum = Value;
}
//***

//********************** LineOpenMerge()  27.08.2009*****************
//*  Ћинейные объекты с незамкнутыми лини€ми, которые имеют общие точки, 
//  объедин€ютс€ в 1 ломанную.
//******************************************************
    public static void LineOpenMerge
       (double tol, int kLin1, ref int[] k1, ref int[] k2, 
      ref double[] x1, ref double[] y1, out int kLin2, ref int[] kd1, ref int[] kd2,  ref int[] kdd,        
       ref double[] x2, ref double[] y2, ref int[] ni, 
       ref double[] xp, ref double[] yp)
{
    int kLin, kLim1, ii, kAdd, kAdd1, k11, k12;
    int iAd, iAd1,
     j,k,l,m,i,kp,kBeg,kOld,kOld1;    double dx, dy, r;
// kLin1  - кол-во исходных линий, 
// kLin2 = 0;    кол-во объединЄнных
     kLin2 = 0;
// tol = 0.003
     if (tol < 0.003) {tol = 0.003;}

  // ii starts large and is passed through intArray for each count array, and kLin1 must not exceed
  // the result. The second check does the same for the point arrays, taking k2[kLin1] as the
  // highest point index used.
  ii = 999999;
           intArray(k1, ref ii);
           intArray(k2, ref ii);
           intArray(kd1, ref ii);
           intArray(kd2, ref ii);
           intArray(kdd, ref ii);
           if (kLin1 > ii)
             {System.Windows.Forms.MessageBox.Show("Index array LineOpenMerge");  return;}
     kAdd = k2[kLin1];
    ii = 999999;
           intArray(ni, ref ii);
           doubleArray(x1, ref ii);
           doubleArray(y1, ref ii);
           doubleArray(x2, ref ii);
           doubleArray(y2, ref ii);
           doubleArray(xp, ref ii);
           doubleArray(yp, ref ii);
           if (kAdd > ii)
             {System.Windows.Forms.MessageBox.Show("Index array LineOpenMerge");  return;}
    // Line kLin runs from point k1[kLin] to point k2[kLin] in x1/y1. Its two end points are
    // gathered into xp/yp at slots 2*kLin-1 and 2*kLin.
    kAdd = 0;
    for (kLin = 1; kLin <= kLin1; kLin++)
           {  k11 = k1[kLin];  k12 = k2[kLin];   
              kLim1=kAdd+1;  xp[kLim1] = x1[k11]; yp[kLim1] = y1[k11];
              kLim1=kLim1+1; xp[kLim1] = x1[k12]; yp[kLim1] = y1[k12];
                            kAdd = kLim1;
      }
    if (kAdd == 0) return;

     // исключить повтор€ющиес€  точки
    for (j = 1; j < kAdd; j++)
       {kAdd1 = 0;    kLim1 = j+1;
          // Every later end point within tol of point j is zeroed, and point j too if any matched.
          // Ends shared by two or more lines therefore vanish, and only free chain ends remain.
          // (0,0) marks a removed point, so an end lying exactly at the origin is dropped as well.
          for (i = kLim1; i <= kAdd; i++)
            {if(xp[i] != 0.0 || yp[i] != 0.0)
               {   dx = xp[j]-xp[i]; dy = yp[j]-yp[i];  r =  System.Math.Sqrt(dx*dx+dy*dy);
                          if(r < tol)
                             {kAdd1 = kAdd1+1; xp[i] = 0; yp[i] = 0;
                    }
               }
        }
       if (kAdd1 > 0) {xp[j] = 0; yp[j] = 0;}
    }
      // The remaining free ends are packed to the front of xp/yp, and kAdd becomes their count.
      kAdd1 = 0;
      for (j = 1; j <= kAdd; j++)
        {    if(xp[j] != 0 || yp[j] != 0) 
                {kAdd1 = kAdd1+1;  xp[kAdd1] = xp[j];  yp[kAdd1] = yp[j];}
      }
      kAdd = kAdd1;
  kOld = 0; kOld1 = 0;
   // Each free end l may start a chain. It is skipped when it lies within tol of the last point
   // written, x2[kOld], because it is then the closing end of the chain just built. The last free
   // end is never used as a start, since l stops at kAdd - 1.
   for (l = 1; l < kAdd; l++)
  {
      kBeg = 0;
    if (kOld > 0)
          {
             dx = x2[kOld]-xp[l]; dy = y2[kOld]-yp[l]; r = System.Math.Sqrt(dx*dx+dy*dy);
             if (r < tol) {kBeg = kBeg+1;}
           }
      if (kBeg <= 0)
           {    kAdd1 = 0;

                // Up to kLin1 sweeps are made. Each sweep scans every line not yet listed in
                // ni[1..kOld1], and several lines can attach within one sweep. A sweep that
                // attaches nothing (kLim1 == 0) ends the chain.
                for (m = 1; m <= kLin1; m++)
                { kLim1 =0;
                    for(ii = 1; ii <= kLin1; ii++)
                     { kBeg = 0;
                        if(kOld1 > 0)
                         { for (iAd1 = 1; iAd1 <= kOld1; iAd1++)
                              {if (ni[iAd1] == ii) { kBeg = kBeg+1; break;}
                             }
                         }
                        if (kBeg <= 0)
                          {k11 = k1[ii];  k12 = k2[ii];
                             iAd = 0; iAd1 = 0;
                             // While the chain is empty (kAdd1 == 0), a line attaches if one of
                             // its ends is within tol of the free end xp[l]. After that, a line
                             // must touch the chain's current last point, x2[kOld].
                             if(kAdd1 > 0)
                                 {dx = x1[k11]-x2[kOld];dy= y1[k11]-y2[kOld];
                                  r = System.Math.Sqrt(dx*dx+dy*dy);
                                  if(r < tol)                   { iAd = iAd +1;}
                                }
                             if(kAdd1 == 0)
                                {dx = x1[k11]-xp[l]; dy= y1[k11]-yp[l];
                                 r = System.Math.Sqrt(dx*dx+dy*dy);
                                 if(r < tol)                   { iAd1 = iAd1 +1;}

                                }
                              if (iAd > 0)
                              {kLim1 = kLim1 +1; kOld1 = kOld1+1; ni[kOld1] =ii;
                              // For a start match, the whole line is copied when it begins the
                              // chain. When it extends the chain, point k11 repeats the chain's
                              // last point and is skipped.
                              for (kp = k11+1; kp <= k12; kp++)
                                 {kAdd1 = kAdd1+1;kOld = kOld+1;
                                   x2[kOld] = x1[kp];  y2[kOld]  = y1[kp];
                                  }
                               }
                               else
                          if (iAd1 > 0)
                              {kLim1 = kLim1 +1; kOld1 = kOld1+1;ni[kOld1] = ii;
                              for (kp = k11; kp<= k12; kp++)
                                  {kAdd1 = kAdd1+1; kOld = kOld+1;
                                    x2[kOld] = x1[kp];  y2[kOld] = y1[kp];
                                  }
                               }
                               else
                            { iAd = 0; iAd1 = 0;
                             if (kAdd1 > 0)
                                 {dx = x1[k12]-x2[kOld];dy= y1[k12]-y2[kOld];
                                  r = System.Math.Sqrt(dx*dx+dy*dy);
                                  if(r < tol)                   { iAd = iAd +1;}
                                 }

                             if(kAdd1 == 0)
                                {dx = x1[k12]-xp[l]; dy= y1[k12]-yp[l];
                                 r = System.Math.Sqrt(dx*dx+dy*dy);
                                 if(r < tol)                   { iAd1 = iAd1 +1;}

                                }
                              if (iAd > 0)
                              {kLim1 = kLim1 +1; 
                                 kOld1 = kOld1+1; ni[kOld1] = ii;
                              for (kp = k12-1; kp >=  k11; kp--)
                                 {kAdd1 = kAdd1+1; kOld = kOld+1;
                                    x2[kOld] = x1[kp];  y2[kOld]  = y1[kp];
                                    }
                               }
                               else
                          if (iAd1 > 0)
                              {kLim1 = kLim1 +1;
                                 kOld1 = kOld1+1; ni[kOld1] = ii;
                              for (kp = k12; kp >=k11; kp--)
                                  {kAdd1 = kAdd1+1; kOld = kOld+1;
                                    x2[kOld] = x1[kp];  y2[kOld] = y1[kp];
                                  }
                               }

                            }
                     }
                }
 if (kLim1 ==  0) { break;}
            }
//****************************************
          if(kAdd1 > 1) { kLin2 = kLin2+1;kdd[kLin2] = kAdd1;}

//*****************************************

          }
        }
//****************************************
if (kLin2 == 0) return;
 
     // kdd holds the point counts of chains with more than one point. kd1 and kd2 become running
     // index ranges, each following the previous one: counts 5 and 3 give kd1 = 1, 6 and kd2 = 5,
     // 8.
     kd1[1] = 1; kd2[1] = kdd[1];
 if (kLin2 > 1)
  {
   for(k = 2; k <= kLin2; k++)
    { kd1[k] = kd2[k-1]+1;  kd2[k] = kd2[k-1] + kdd[k];
     }
  }
 return;
}
//*********** LineOpenMerge() ................

//****** создаетс€ матрица ограничиваюих прмоугольиков 
// дл€ всех полигонов
//     
    public static void BoundPage(int mapScale, int kPnt, 
          double[] xPnt, double[] yPnt,
          int xPage, int yPage,   out int kPage,
           double[] x1, double[] y1, double[] x2, double[] y2, 
            double[] x3, double[] y3, double[] x4,  double[] y4)
         {
             kPage = 0;
         int i,k,l,m,j,kCross ;
         double s,s1,s2;
         double xmin,ymin,xmax,ymax,xCoor,yCoor,xBeg,yBeg;
    // l and m start as the page dimensions and are reused below as the column and row counts.
    l = xPage;  m = yPage;
     // kPnt must not exceed the bound that doubleArray leaves in ki. The second ki, taken from the
     // eight corner arrays, limits how many sheets can be written below.
     int ki = 999999;
           doubleArray(xPnt, ref ki);
           doubleArray(yPnt, ref ki);
           if (kPnt > ki)
             {System.Windows.Forms.MessageBox.Show("Index array BoundPage");  return;}

    ki = 999999;
           doubleArray(x1, ref ki);
           doubleArray(y1, ref ki);
           doubleArray(x2, ref ki);
           doubleArray(y2, ref ki);
           doubleArray(x3, ref ki);
           doubleArray(y3, ref ki);
           doubleArray(x4, ref ki);
           doubleArray(y4, ref ki);
 // размер страницы в м,  mapScale = знамен. масштаба
 s1=0.01*mapScale;
     // s1 = 0.01 * mapScale, so a page dimension of 18 at mapScale 500 gives sheets 90 units wide.
     // The extent is taken over points 0 to kPnt inclusive.
     xmin = 9999999.9; ymin = 9999999.9; xmax = -9999999.9; ymax = -9999999.9;
   for(i = 0; i <= kPnt; i++)
        {if(xPnt[i] < xmin){xmin = xPnt[i];}
            if(xPnt[i] > xmax){xmax = xPnt[i];}
             if(yPnt[i] < ymin){ymin = yPnt[i];}
            if(yPnt[i] > ymax){ymax = yPnt[i];}
        }
 // задаем длину х-стороны координатной сетки
  s=s1*l;
 // округляем xmin до ближайшей десятки метров
  // в сторону уменьшени€
    k = System.Convert.ToInt32(0.1*xmin+0.000001);
  // Convert.ToInt32 rounds 0.1*xmin to the nearest integer, and the code then steps back 10, so
  // xBeg ends 5 to 15 below xmin. For example, xmin 1234.7 gives 123 and xBeg 1220.
  xBeg = 10.0*k-10; 
      l = 0;
   xCoor = xBeg;
  // l counts whole sheets from xBeg until xmax is reached. With xBeg 1220, s 90 and xmax 1400,
  // columns start at 1220 and 1310, so l = 2.
  do {xCoor = xCoor+s; l = l+1;}  while(xCoor < xmax);
  do {xCoor = xCoor-10;}  while(xCoor > xmax);
  xCoor = xCoor+20;
//********************
// задаем длину y-стороны координатной сетки
  s2=s1*m;
 // округляем ymin до ближайшей десятки метров
 // в сторону уменьшени€
    k = System.Convert.ToInt32(0.1*ymin+0.000001);
  yBeg = 10.0*k-10.0;
   m = 0;
   yCoor = yBeg;
  // m counts sheet rows in the same way along y.
  do {yCoor = yCoor+s2; m = m+1;}  while(yCoor < ymax);
  do {yCoor = yCoor-10;}  while(yCoor > ymax);
  yCoor = yCoor+20;
//***************************************
       j = 0;
  yCoor = yBeg-s2;

  // Sheets are laid out row by row from the smallest y. Corner 1 is (left, lower y), corner 2 is
  // (left, higher y), corner 3 is (right, higher y) and corner 4 is (right, lower y), and j
  // numbers the sheets from 1. Writing stops with a message once j passes ki.
  for(i = 1; i <= m; i++)
          {    yCoor =  yCoor+s2;
            xCoor = xBeg-s;
      for(k = 1; k <= l; k ++)
                {  xCoor =  xCoor+s;  j++;
                        if(j > ki) { 
                        System.Windows.Forms.MessageBox.Show("Index array BoundPage");  return;}
                         x1[j] = xCoor;                  y1[j] = yCoor;
                         x2[j] = xCoor;                  y2[j] = yCoor+s2;
                         x3[j] = xCoor+s;           y3[j] = yCoor+s2;
                         x4[j] = xCoor+s;           y4[j] = yCoor;
                     }
           }
//*****************************************************
//*****************************************************
       k = 0;
    // Only sheets holding at least one point, borders included, are kept. They are packed in place
    // to the front in their original order, and their count becomes kPage.
    for(m = 1; m <= j; m++)
          { kCross = 0;
              for (l = 0; l <= kPnt; l++)
                {   if(xPnt[l] >= x1[m] && xPnt[l] <= x4[m] && yPnt[l] >= y1[m] && yPnt[l] <= y2[m])
                        {kCross = kCross+1; break;}
                  }
                if (kCross > 0)
                    {k = k+1;
                   x1[k] = x1[m];  y1[k] = y1[m];
                   x2[k] = x2[m];  y2[k] = y2[m];
                   x3[k] = x3[m];  y3[k] = y3[m];
                   x4[k] = x4[m];  y4[k] = y4[m];
                  }
          }
        j = k;
        kPage = j;
      }
//*********************************************************************
     public static void  Print_PolyDraw(PrintPageEventArgs e,
     int kPoly, string[] namePoly,int[] kPol1, int[] kPol2, 
     double[] xLab, double[] yLab, double[] arCalc, double[] arLeg, int[] nSymb,
     double[] xPol, double[] yPol,  int[] nBase, int[] nBackCol, int[] nItem, string[] sInscr,int[] iHorVer,
     int[] nItmCol, int hItem, SolidBrush[] brColor, Pen[] pnColor,
     double[] xa, double[] ya,  double[] xb, double[] yb, int[] ki1, int[] ki2,
     double[] xi, double[] yi,  int kSymbPoly, int[] np1Sign, int[] np2Sign,
     string[] spInscr, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner,
                         int xPrintBeg, int yPrintBeg,  int iColorPrint,
                          int[] nf, double[] xf, double[] yf)
{
     Graphics gr = e.Graphics; int j,n1, k, n,n2, n3, n4,n5,n6, n7, n8, n9, n251,np, nBackNom, nItmNow, iHor;
     int k1, k2, k11, k12, k15, k16, kOut, kf;
         double dxm, dym;
         double x15, y15;
         string  sItem="";
         int xc, yc,  xc1, yc1;
         // Every map point is placed at xPrintBeg + 10*dx/s1/sPixInch and yPrintBeg -
         // 10*dy/s1/sPixInch, with dx and dy measured from corner 2. y is flipped because page y
         // grows downward. With iScaleMap 500 and sPixInch 2, a point 25 east of corner 2 lands 25
         // right of xPrintBeg.
         double s1 = 0.01 * iScaleMap;
         int xbp, ybp;  int kb1 = -1;
         double[] xba = new double[10]; double[] yba = new double[10];
         n4 = n5 = 0;   n6 = 0; n9 = hItem/3;
        // The per-polygon arrays must reach index kPoly, xPol/yPol must reach index kPol2[kPoly],
        // and the corner arrays must reach index 5, each judged by the value ki holds after the
        // array calls.
        int ki = 999999;
           stringArray(namePoly, ref ki);
           intArray(kPol1, ref ki);
           intArray(kPol2, ref ki);
           intArray(nSymb, ref ki);
            doubleArray(xLab, ref ki);
            doubleArray(yLab, ref ki);
             doubleArray(arCalc, ref ki);
            doubleArray(arLeg, ref ki);
           if (kPoly > ki)
             {System.Windows.Forms.MessageBox.Show("Index array Print_PolyDraw");  return;}

           n = kPol2[kPoly];
           ki = 999999;
           doubleArray(xPol, ref ki);
           doubleArray(yPol, ref ki);
           if (n > ki)
             {System.Windows.Forms.MessageBox.Show("Index array Print_PolyDraw");  return;}
     ki = 999999;
           doubleArray(xCorner, ref ki);
           doubleArray(yCorner, ref ki);
           if (ki < 5)
             {System.Windows.Forms.MessageBox.Show("Index array Print_PolyDraw");  return;}
         n = 0;

      // Corners 1 to 5 become the sheet outline in printer coordinates, stored in xba/yba slots 0
      // to 4, which leaves kb1 = 4. This outline is the in_out region for labels and the region
      // passed to PolyIntersect.
      for (j = 1; j <= 5; j++)
        { dxm = xCorner[j] - xCorner[2]; dym = yCorner[j] - yCorner[2];
                xbp = System.Convert.ToInt32(10.0*dxm/s1/sPixInch);
                ybp = System.Convert.ToInt32(10.0*dym/s1/sPixInch);
              xc = xPrintBeg+xbp; yc = yPrintBeg-ybp;
              kb1 = kb1 + 1; xba[kb1] = xc; yba[kb1] = yc;

        }
    // The brushes, pens and font created here are disposed at the end. Those taken from brColor
    // and pnColor belong to the caller.
    SolidBrush brBoundT = new SolidBrush(Color.White);
    Pen pnBound = new Pen(Color.Black);
    SolidBrush brItm1 = new SolidBrush(Color.Black);
    Pen pnItm1 = new Pen(Color.Black);
    SolidBrush brItm = new SolidBrush(Color.Black);
    Pen pnItm = new Pen(Color.Black);
    SolidBrush brBack = new SolidBrush(Color.Black);
    Pen pnBack = new Pen(Color.Black);
    Font fntLab = new Font("Bold",7);
for (k = 1; k <= kPoly; k++)
{
    // The style n2 is found from the polygon's symbol nSymb[k]. The code first checks entries
    // whose np2Sign matches, taking that entry's np1Sign, and then entries whose np1Sign itself
    // matches. With no match, n2 stays 0.
    n2 = 0;
     for (k1 = 0; k1 <= kSymbPoly; k1++)
        {if(np2Sign[k1] > 0 && np2Sign[k1]== nSymb[k])
             {n2 = np1Sign[k1]; break;}
       }


       if(n2 == 0)
       {
     for (k1 = 0; k1 <= kSymbPoly; k1++)
        {if(np1Sign[k1] > 0 && np1Sign[k1]== nSymb[k])
           {n2 = np1Sign[k1]; break;}
        }
}

                   iHor = iHorVer[k];
            // n1 is the base style of n2. n4 and n5, the base's background and item colours, are
            // set only when n1 > 0; otherwise they keep their earlier values, which start at 0.
            n1 = nBase[n2]; nBackNom = nBackCol[n2];
            n8 = nItem[n2];sItem=spInscr[n2];nItmNow= nItmCol[n2];
               if(n1 > 0) { n4 = nBackCol[n1]; n5 = nItmCol[n1];}
                n6 = 1;
   SolidBrush brBackNom = brColor[nBackNom]; Pen pnBackNom = pnColor[nBackNom];
   SolidBrush brItmNow = brColor[nItmNow]; Pen pnItmNow = pnColor[nItmNow];
   SolidBrush brBack1 = brColor[n4];  Pen pnBack1 = pnColor[n4];
    SolidBrush brItm11 = brColor[n5]; Pen pnItm11= pnColor[n5];
        // Styles 0 to 3 draw only the name and a 5 by 5 marker at the label point, and only when
        // in_out places that point inside the sheet; no area is filled for them.
        if(n2 == 0 || n2 == 1 || n2 == 2|| n2 == 3)
          {SolidBrush brAbris = new SolidBrush(Color.Black);
          SolidBrush brLab = new SolidBrush(Color.Brown);
//** выводим название мелких полигонов
              dxm = xLab[k] - xCorner[2]; dym = yLab[k] - yCorner[2];
              xbp = System.Convert.ToInt32(10.0*dxm/s1/sPixInch);
              ybp = System.Convert.ToInt32(10.0*dym/s1/sPixInch);
              xc = xPrintBeg+xbp; yc = yPrintBeg-ybp;
              x15 = xc; y15 = yc;
               np = in_out(kb1, ref xba, ref yba, x15, y15);
                if (np > 0)
                 {
                    if(iColorPrint == 0)
                    { gr.DrawString(namePoly[k],fntLab,brAbris,xc+3,yc-7);
                    gr.FillRectangle(brAbris,xc-2,yc-2,5,5);
                     }
                    if(iColorPrint > 0)
                     {gr.DrawString(namePoly[k],fntLab,brLab,xc+3,yc-7);
                    gr.FillRectangle(brLab,xc-2,yc-2,5,5);
                     }
                }
        brAbris.Dispose(); brLab.Dispose();
        continue;
         }
//**********************************************
   
      k1 = kPol1[k]; k12 = kPol2[k];
       // xa/ya first hold the polygon's map points, 0-based with n as the last index, so that
       // smaller polygons can be tested against it.
       n = -1;
       for (k11 = k1; k11 <= k12; k11++)
        { n = n+1;  xa[n] = xPol[k11]; ya[n] = yPol[k11];}
       n3 = 0; n251 = 0;
          // For every other polygon with a smaller arCalc, its points that in_out finds inside
          // this polygon are converted to printer coordinates and appended to xi/yi, with n3 as
          // the running total. A polygon contributing more than one point gets the range
          // ki1[n251]..ki2[n251] in xi/yi.
          for (k2  = 1; k2  <= kPoly; k2 ++)

             {if (k != k2 )
             { if(arCalc[k2] < arCalc[k])
                   {    
               k11 = kPol1[k2]; k15 = kPol2[k2];
                 n7 = 0;

            for (k16 = k11; k16 <= k15; k16++)
                { np = in_out(n,ref xa,ref ya,xPol[k16],yPol[k16]);
                    if (np > 0)
                        {dxm = xPol[k16] -  xCorner[2]; dym = yPol[k16] -  yCorner[2];
                            xbp = System.Convert.ToInt32(10.0*dxm/s1/sPixInch);
                            ybp = System.Convert.ToInt32(10.0*dym/s1/sPixInch);
                        xc = xPrintBeg+xbp; yc = yPrintBeg-ybp;

                           n7 = n7+1;
                        n3 = n3+1;
                          xi[n3] = xc; yi[n3] = yc;
                }
         }

                     if(n7 > 1)
                              {
                                n251 = n251+1;
                                 if(n251 == 1)
                                 { ki1[1] = n3-n7+1; ki2[1] = n3;}
                                    else
                                { ki1[n251] = n3-n7+1;ki2[n251] = n3;}
                            }
                }
              }
        }
   // xa/ya are then overwritten with this polygon's printer coordinates. PolyIntersect with the
   // sheet outline gives kf and xf/yf, and points 0 to kf of xf/yf form the area to fill.
   n = -1;
   for (k11 = k1; k11 <= k12; k11++)
   {dxm = xPol[k11] - xCorner[2]; dym = yPol[k11] - yCorner[2];
                            xbp = System.Convert.ToInt32(10.0*dxm/s1/sPixInch);
                            ybp = System.Convert.ToInt32(10.0*dym/s1/sPixInch);
                        xc = xPrintBeg+xbp; yc = yPrintBeg-ybp;

          n = n+1;  xa[n] = xc; ya[n] = yc;
   }

       kOut = 0;   kf = 0;
         PolyIntersect(kb1, xba, yba, n, xa, ya, out kOut, xb, yb, out kf, nf, xf, yf); // нахождение координат рл€ выдел€емого

        // When kf is below zero, nothing is drawn for this polygon, neither fill nor label.
        if(kf >= 0)
        {Point[] areaF = new Point[kf+1];

   for (k11 = 0; k11 <= kf; k11++)
        {areaF[k11].X = System.Convert.ToInt32(xf[k11]);
          areaF[k11].Y = System.Convert.ToInt32(yf[k11]);
        }


   // With iColorPrint 0, every fill is white. In colour, styles below 10 also fill white. Styles
   // from 10 use brBack1 when n4 > 0; otherwise they fill white if there is a base and nBackNom is
   // 0, and brBackNom in all other cases.
   if(n2 < 10)        //  без подложки
            { if (nBackNom > 0)
                { if(iColorPrint == 0)  {gr.FillPolygon(brBoundT,areaF);}
                  if(iColorPrint > 0)
                       { SolidBrush brWhite1 = new SolidBrush(Color.White);
                          gr.FillPolygon(brWhite1,areaF); brWhite1.Dispose(); }
                }
                if (nBackNom == 0)
                { if(iColorPrint == 0)  {gr.FillPolygon(brBoundT,areaF);}
                  if(iColorPrint > 0)
                       { SolidBrush brWhite3 = new SolidBrush(Color.White);
                          gr.FillPolygon(brWhite3,areaF); brWhite3.Dispose(); }
                 }
            }
           if(n2 > 9)
            { if (n4 > 0)
                { if(iColorPrint == 0)  {gr.FillPolygon(brBoundT,areaF);}
                  if(iColorPrint > 0)   {gr.FillPolygon(brBack1,areaF);}
                }
                if (n4 == 0)
                { if(iColorPrint == 0)  {gr.FillPolygon(brBoundT,areaF);}
                  if(iColorPrint > 0)
                     {if(n1 > 0 && nBackNom == 0)
                      { SolidBrush brWhite2 = new SolidBrush(Color.White);
                        gr.FillPolygon(brWhite2,areaF); brWhite2.Dispose();}
                      else gr.FillPolygon(brBackNom,areaF);
                      }
                 }
            }

// выводим название полигонов
   dxm = xLab[k] - xCorner[2]; dym = yLab[k] - yCorner[2];
   xbp = System.Convert.ToInt32(10.0*dxm/s1/sPixInch);
   ybp = System.Convert.ToInt32(10.0*dym/s1/sPixInch);
   xc1 = xPrintBeg+xbp; yc1 = yPrintBeg-ybp;

   // The iColorPrint 0 call uses the black brushes made here, with n6 = 1. The colour call uses
   // the style's item colour, the base background and the base item colour, with n4 passed in n6's
   // place.
   if(iColorPrint == 0)
      {Print_PolyFill(e,
                 kf, xf, yf, n8, xc1, yc1, sItem, iHor, n251, ki1, ki2, xi, yi,
                n2, n1, brItm1, pnItm1, brItm, pnItm, brBack, pnBack, n6, n9,
                xb, yb, kb1, xba, yba);
        Print_PolyItem(e, kf, xf, yf, n251,
               ki1, ki2, xi, yi, n8, n9, brItm1, pnItm1, 
                            xb, yb, kb1, xba, yba);
      }
     if(iColorPrint > 0)
             {Print_PolyFill(e,
                 kf, xf, yf, n8, xc1, yc1, sItem, iHor, n251, ki1, ki2, xi, yi,
                n2, n1, brItmNow, pnItmNow, brBack1, pnBack1, brItm11, pnItm11, n4, n9,
                xb, yb, kb1, xba, yba);
         Print_PolyItem(e, kf, xf, yf, n251,
               ki1, ki2, xi, yi, n8, n9, brItmNow, pnItmNow, 
                            xb, yb, kb1, xba, yba);
         }

  }
}
    brBoundT.Dispose(); pnBound.Dispose(); brItm1.Dispose(); pnItm1.Dispose();
    brItm.Dispose(); pnItm.Dispose(); brBack.Dispose(); pnBack.Dispose();
    fntLab.Dispose();
}
//*********** Print_PolyDraw ......................
  }
}
