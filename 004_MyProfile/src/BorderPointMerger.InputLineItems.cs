/*
 * Turns map polylines into placement records for repeated line symbols and inscriptions, smooths
 * and densifies a polyline (treating closed contours separately), and asks the user for a radius
 * or distance in a small modal dialog. InputLineItem walks each line's vertices in window pixels
 * and picks a row of the symbol tables. It appends position, azimuth, symbol number and item
 * number to caller-owned arrays, advancing the shared counter kItem, which is passed by reference.
 * Coordinates go from map to window through XYtoWIN for spacing and angles, and back through
 * WINtoXY for the stored positions. Line_Spl resamples a polyline through LineSpln at a spacing
 * tuned to a vertex budget. FormCreate returns the entered values through out parameters and
 * clears them when the dialog is not confirmed.
 */
using System;
using System.Windows.Forms;  
using System.Drawing;  

namespace MyProfile 
{
    partial class BorderPointMerger
    {  
        //InputLineItem
        public  static void InputLineItem(int kPnt, double[] xPnt, double[] yPnt, int kLine,
                  int[] k1, int[] k2, double[] xLin, double[] yLin, int[] nSymb, double[] rRad,
                  ref int kItem, int[] numSign, int[] numItem, double[] xItem, double[] yItem,
                  double[] az, double[] xr, double[] yr, double[] x, double[] y, int kSymbLine,
                  int[] nItem, int[] n1Sign, int[] n2Sign, int[] iDensity, int[] iSt1, int[] iSt2,
                  string[] sInscr, double[] hInscr, double scaleWin, double xBeg, double yBeg,
                  int xWin, int yWin, double scaleGeo)
        {
            // Lines are 1-based: line t runs over vertices k1[t]..k2[t] of xLin/yLin. Records are
            // written at kItem+1, kItem+2 and so on, so on return kItem is the last filled index
            // and earlier records are kept. Stored positions are map coordinates made with
            // scaleGeo. az is in radians in [0, 2π), measured between window pixel positions. xr,
            // yr, x and y are scratch buffers that are overwritten for every line.
            double xx, yy, x0, y0, x1, y1, xxx, yyy, azim;
            int t, j, k, ii, jj, ic, kk, nn, iS0, jS0, iS1, jS1, iA, iNumb;
            int ind, jSymb, nStyle, lenSymb, lenSpace, lenGap;
            int num, im, nItem1, ni, nj, nhh, ns, naa, nal, nam, nao, nar;
            double hh, hInsc, lInsc, val1, val2, val3, dlNadp = 0.0;
            double ddelt, distF, deltaX, deltaY, rad;
            string subStr, Insc;
            // widthSymb is only the divisor that turns inscription length into iNumb. pi is only
            // used to lift negative Atan2 results by a full turn; for example, Atan2(-1, 0) = -π/2
            // becomes about 4.712.
            double pi = 3.1415926, widthSymb = 2.54E-1;
            
            Cursor.Current = Cursors.WaitCursor;
            // num goes to doubleArray by reference. The value it leaves is the bound for
            // k2[kLine], the last vertex index of the last line. If that index exceeds it, a
            // message is shown and no records are added.
            num = 999999;
            BorderPointMerger.doubleArray(xLin, ref num);
            BorderPointMerger.doubleArray(yLin, ref num);
            kk = k2[kLine];
            if (kk > num)
            {
                MessageBox.Show("Index array InputLineItem");
                return;
            }

            // пересоздадим массивы
            num = 999999;      
            BorderPointMerger.doubleArray(xItem, ref num);
            BorderPointMerger.doubleArray(yItem, ref num);
            BorderPointMerger.doubleArray(az, ref num);
            num -= 2;
            // With no lines, nothing is placed; the item arrays have already been through
            // doubleArray.
            if (kLine == 0)
                return;
            //циклы по числу линейных объектов
            for (t = 1; t <= kLine; t++)
            {
                // iNumb also serves as the inscription flag: it stays 0 unless this line's symbol
                // has a non-empty inscription, and 0 selects symbol placement over label
                // placement. It is reset for each line so one line's inscription does not carry
                // over to the next.
                Insc = "";
                iNumb = ns = 0;

                // поиск индекса condition map    
                for (j = 1; j <= kSymbLine; j++)
                {
                    if (n2Sign[j] <= 0) continue;
                    if (n2Sign[j] != nSymb[t]) continue;
                    ns = n1Sign[j]; break;
                }
                if (ns == 0)
                {
                    // Fallback: the code is looked up directly among positive n1Sign values, and a
                    // match makes ns equal to the code itself.
                    for (j = 1; j <= kSymbLine; j++)
                    {
                        if (n1Sign[j] <= 0) continue;
                        if (n1Sign[j] != nSymb[t]) continue;
                        ns = n1Sign[j]; break;
                    }
                }
                subStr = string.Format("{0}", nSymb[t]);
                // An unknown code is shown in a warning, and the whole method returns. Later lines
                // are not processed, but records already appended for earlier lines remain and are
                // counted in kItem.
                if (ns == 0)
                {
                    MessageBox.Show(subStr, "User's code line error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // ns indexes iSt1, nItem, sInscr, iDensity and hInscr, so these arrays must reach
                // past the largest n1Sign value used.
                nStyle = iSt1[ns];
                nItem1 = nItem[ns];
                Insc = sInscr[ns];
                nar = iDensity[ns];

                // Работы со Штрихами и Штриховками               
                if (nar <= 1 && nItem1 != 0)
                {                                         
                    //ДЛина надписи    
                    if (Insc != "")
                    {                       
                        hInsc = hInscr[ns];                     
                        // 1- длина надписи в пунктах                       
                        lInsc = hInsc * Insc.Length;    
                        // число символов надписи            
                        iNumb = Convert.ToInt32(lInsc / widthSymb);                       
                        // длина надписи в хода ШР по карте
                        dlNadp = lInsc / widthSymb;
                    }

                    // стиль штриховки или штриха
                    StyleParameters(nStyle, out lenSymb, out lenSpace, out lenGap);
                    // The copy loop leaves jS0 as the last index of the map copy xr/yr and ic as
                    // the last index of the pixel copy x/y; both equal k2[t] - k1[t]. A one-vertex
                    // line gives ic = 0 and therefore no segments. x and y hold whole pixel values
                    // stored as doubles, so the later Convert.ToInt32 calls recover them exactly.
                    iA = k1[t];
                    j = k2[t];

                    ic = -1;
                    jS0 = -1;
                    for (k = iA; k <= j; k++)
                    {
                        jS0 = jS0 + 1;
                        xr[jS0] = xLin[k];
                        yr[jS0] = yLin[k];

                        // преобразование ПЗ посимвольности в координаты Win 
                        BorderPointMerger.XYtoWIN(xLin[k], yLin[k], scaleWin, xBeg, yBeg, xWin, yWin, out ii, out jj);
                        //Create array for space symbol     
                        ic = ic + 1;
                        x[ic] = ii;
                        y[ic] = jj;
                    }
                    // A positive rRad[t] selects placement by vertex counts along the polyline.
                    // Zero or negative selects the segment-by-segment stepping by measured length
                    // in the else branch further down.
                    if (rRad[t] > 0.0)
                    {
                       // With rRad above 1 and an inscription, one label goes at the middle
                       // vertex. For example, ic = 20 and iNumb = 8 give jSymb = 10, iS0 = 6 and
                       // jS0 = 14. The azimuth runs from vertex 6 to vertex 14. If the span does
                       // not fit inside 0..ic-1, the line gets no record.
                       if(rRad[t]>1.0 && iNumb>0) 
                       {
                           if (ic >= iNumb) 
                           {
                               jSymb = ic / 2;
                               iS0 = jSymb - iNumb / 2;
                               jS0 = jSymb + iNumb / 2;
                               if (iS0 >= 0 && jS0 < ic) 
                               {
                                   ii = Convert.ToInt32(x[jSymb]);
                                   jj = Convert.ToInt32(y[jSymb]);
                                   BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                   kItem++;
                                   numSign[kItem] = ns;
                                   numItem[kItem] = nItem1;
                                   xItem[kItem] = xx;
                                   yItem[kItem] = yy;
                                   deltaX = x[jS0] - x[iS0];
                                   deltaY = y[jS0] - y[iS0];
                                   rad = Math.Atan2(deltaY, deltaX);
                                   if (rad < 0.0) rad = rad + 2.0 * pi;
                                   az[kItem] = rad;
                               }
                           }                       
                       }
                       else
                       {
                           // Only an rRad of exactly 1.0 takes this path. SplineToSpl resamples
                           // the map vertices xr/yr (last index jS0) into x/y and sets a new last
                           // index ic. The loop then converts those points to pixels in place, so
                           // everything after works on the splined vertices.
                           if (rRad[t] == 1.0) //преобразование m.znak to m.spl
                           {
                               SplineToSpl(jS0, xr, yr, out ic, x, y);
                               // z.символ в координаты WIN
                               for (k = 0; k <= ic; k++)
                               {
                                   BorderPointMerger.XYtoWIN(x[k], y[k], scaleWin, xBeg, yBeg, xWin, yWin, out ii, out jj);
                                   x[k] = ii;
                                   y[k] = jj;
                               }
                               // With an inscription on a splined line that has fewer than iNumb
                               // vertices, the continue moves straight to the next line and places
                               // nothing.
                               if(iNumb>0) 
                               {
                                   if (ic < iNumb) 
                                       continue;
                                   else 
                                   {
                                       // Vertices within 0.1 px of any of the points
                                       // xPnt/yPnt[0..kPnt], converted to the window, split the
                                       // line into pieces; jS1 = 0 means no split vertex. A piece
                                       // from iS1 to jS1 that spans at least iNumb vertices gets
                                       // one centred label. For example, iS1 = 1, jS1 = 15 and
                                       // iNumb = 6 give jSymb = 8 and a direction from vertex 5 to
                                       // 11. A shorter piece does not advance iS1, so it merges
                                       // into the next piece. The run after the last split vertex
                                       // is never labelled.
                                       iS1 = 1;
                                       nam = nao = 0;
                                       for (j = 1; j <= ic; j++) 
                                       {
                                           jS1 = 0;
                                           for (k = 0; k <= kPnt; k++) 
                                           {
                                               BorderPointMerger.XYtoWIN(xPnt[k], yPnt[k], scaleWin, xBeg, yBeg, xWin, yWin, out ii, out jj);
                                               x0 = 1.0 * ii;
                                               y0 = 1.0 * jj;
                                         
                                               xxx = x[j] - x0;
                                               yyy = y[j] - y0;
                                               distF = Math.Sqrt(xxx * xxx + yyy * yyy);
                                               if (distF < 0.1) 
                                               {
                                                   jS1 = j;
                                                   break;
                                               }
                                           }
                                           if (jS1 != 0) 
                                           {
                                               ind = jS1 - iS1;
                                               if (ind >= iNumb) 
                                               {
                                                   jSymb = (iS1 + jS1) / 2;
                                                   nam = jSymb - iNumb / 2;
                                                   nao = jSymb + iNumb / 2;
                                                   xxx = x[nao] - x[nam];
                                                   yyy = y[nao] - y[nam];
                                                   azim = Math.Atan2(yyy, xxx);
                                                   if (azim < 0.0) azim = azim + 2.0 * pi;
                                                   
                                                   ii = Convert.ToInt32(x[jSymb]);
                                                   jj = Convert.ToInt32(y[jSymb]);
                                                   BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                                   kItem = kItem + 1;
                                                   numSign[kItem] = ns;
                                                   numItem[kItem] = nItem1;
                                                   xItem[kItem] = xx;
                                                   yItem[kItem] = yy;
                                                   az[kItem] = azim;
                                                   iS1 = jS1 + 1;
                                               }
                                           }
                                       }
                                   }
                                   // After the inscription pass, the symbol placement below is
                                   // skipped for this line.
                                   continue;
                               }
                           }
                           // This point is reached for any positive rRad not handled above. The
                           // three loops turn lenSymb, lenSpace and lenGap into vertex counts im,
                           // naa and nal: each is the index of the first vertex where the running
                           // sum of rounded segment lengths reaches the threshold. For example,
                           // segments of 3.2, 4.4 and 5 px round to 3, 4 and 5. With lenSymb = 6
                           // the sum is 7 at j = 2, so im = 2.
                           im = 0;    
                           for (j = 1; j <= ic; j++) 
                           {
                               xxx = x[j] - x[j-1];
                               yyy = y[j] - y[j-1];
                               distF = Math.Sqrt(xxx * xxx + yyy * yyy);
                               nn = Convert.ToInt32(distF);
                               im = im + nn;   // длина всей линии в пкс                     
                               if (im >= lenSymb) { im = j; break; }
                           }
                           naa = 0;
                           for (j = 1; j <= ic; j++)
                           {
                               xxx = x[j] - x[j - 1];
                               yyy = y[j] - y[j - 1];
                               distF = Math.Sqrt(xxx * xxx + yyy * yyy);
                               nn = Convert.ToInt32(distF);
                               naa = naa + nn;   // длина всей линии в пкс                     
                               if (naa >= lenSpace) { naa = j; break; }
                           }
                           nal = 0;
                           for (j = 1; j <= ic; j++)
                           {
                               xxx = x[j] - x[j - 1];
                               yyy = y[j] - y[j - 1];
                               distF = Math.Sqrt(xxx * xxx + yyy * yyy);
                               nn = Convert.ToInt32(distF);
                               nal = nal + nn;   // длина всей линии в пкс                     
                               if (nal >= lenGap) { nal = j; break; }
                           }
                           // Each symbol spans im vertices starting at iS1. Its record is placed
                           // at the middle vertex and points from the span's first vertex to its
                           // last. The next span starts im vertices after this one ends, leaving
                           // an equal empty run. With im = 3, spans are 0–3, 6–9 and 12–15, and
                           // records sit at vertices 1, 7 and 13. The loop stops as soon as a span
                           // would pass ic.
                           if (nStyle == 1 || nStyle == 2 || nStyle == 7) 
                           {  // одинарный знак, увел штриховка,  доп. штриховка
                               iS1 = 0;
                               j = 0;
                               do 
                               {
                                   j = iS1 + im;
                                   if (j > ic) break;                                                                      
                                   
                                   jSymb = (iS1 + j) / 2;
                                   ii = Convert.ToInt32(x[jSymb]);
                                   jj = Convert.ToInt32(y[jSymb]);
                                   BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                   kItem = kItem + 1;
                                   numSign[kItem] = ns;
                                   numItem[kItem] = nItem1;
                                   xItem[kItem] = xx;
                                   yItem[kItem] = yy;
                                   deltaX = x[j] - x[iS1];
                                   deltaY = y[j] - y[iS1];
                                   rad = Math.Atan2(deltaY, deltaX);
                                   if (rad < 0.0) rad = rad + 2.0 * pi;
                                   az[kItem] = rad;
                                   iS1 = j + im;
                               } while (iS1 < ic && j < ic);
                           }                                      
                           // This style places symbols like the one above, but the empty run
                           // between spans is naa vertices (the space length) rather than im.
                           if (nStyle == 3) // удлинённый знак
                           {
                               iS1 = 0;                                      
                               j = 0;
                               do 
                               {
                                   j = iS1 + im;
                                   if (j > ic) break;
                                   jSymb = (iS1 + j) / 2;
                                   ii = Convert.ToInt32(x[jSymb]);                                          
                                   jj = Convert.ToInt32(y[jSymb]);
                                   BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                   kItem = kItem + 1;
                                   numSign[kItem] = ns;
                                   numItem[kItem] = nItem1;
                                   xItem[kItem] = xx;
                                   yItem[kItem] = yy;
                                   deltaX = x[j] - x[iS1];
                                   deltaY = y[j] - y[iS1];
                                   rad = Math.Atan2(deltaY, deltaX);
                                   if (rad < 0.0) rad = rad + 2.0 * pi;
                                   az[kItem] = rad;
                                   iS1 = j + naa;
                               } while (iS1 < ic && j < ic);
                           }                                     
                           // The spans advance as in style 3, but nn counts them and only
                           // even-numbered spans (2nd, 4th, …) produce a record. jSymb briefly
                           // holds nn/2 for the parity test: nn = 1 gives a remainder of 1 and is
                           // skipped, while nn = 2 gives 0 and is placed.
                           if (nStyle == 4) // короткий знак
                           {
                               iS1 = 0;
                               j = 0;                                      
                               nn = 0;
                               do 
                               {
                                   j = iS1 + im;
                                   if (j > ic) break;
                                   
                                   nn = nn + 1;
                                   jSymb = nn / 2;
                                   kk = nn - 2 * jSymb;
                                   if (kk == 0) 
                                   {
                                       jSymb = (iS1 + j) / 2;
                                       ii = Convert.ToInt32(x[jSymb]); 
                                       jj = Convert.ToInt32(y[jSymb]);
                                       BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                       kItem = kItem + 1;
                                       numSign[kItem] = ns;
                                       numItem[kItem] = nItem1;
                                       xItem[kItem] = xx;
                                       yItem[kItem] = yy;
                                       deltaX = x[j] - x[iS1];
                                       deltaY = y[j] - y[iS1];
                                       rad = Math.Atan2(deltaY, deltaX);
                                       if (rad < 0.0) rad = rad + 2.0 * pi;
                                       az[kItem] = rad;
                                   }
                                   iS1 = j + naa;
                               } while (iS1 < ic && j < ic);
                           }                                      
                           // точечный знак
                           if (nStyle == 5)
                           {
                               // After each symbol comes a space of naa vertices, then a gap of
                               // nal vertices with no record, then another space of naa. Each step
                               // stops once it passes the end. With im = 2, naa = 1 and nal = 3,
                               // the first symbol spans 0–2, the gap runs 3–6, and the next symbol
                               // starts at 7.
                               iS1 = 0;                                      
                               j = 0;
                               do 
                               {
                                   j = iS1 + im;
                                   if (j > ic) break;
                                   jSymb = (iS1 + j) / 2;
                                   ii = Convert.ToInt32(x[jSymb]);
                                   jj = Convert.ToInt32(y[jSymb]);
                                   BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                   kItem = kItem + 1;
                                   numSign[kItem] = ns;
                                   numItem[kItem] = nItem1;
                                   xItem[kItem] = xx;
                                   yItem[kItem] = yy;
                                   deltaX = x[j] - x[iS1];
                                   deltaY = y[j] - y[iS1];
                                   rad = Math.Atan2(deltaY, deltaX);
                                   if (rad < 0.0) rad = rad + 2.0 * pi;
                                   az[kItem] = rad;
                                   iS1 = j + naa;
                                   if (iS1 >= ic) break;
                                   j = iS1 + nal;
                                   if (j > ic) break;
                                   iS1 = j + naa;
                               } while (iS1 < ic && j < ic);
                           }                                    
                           if (nStyle == 6)
                           {
                               // After each symbol, the next start moves by naa + nal + naa
                               // vertices in two steps, and each step can end the loop. With im =
                               // 2, naa = 1 and nal = 3, the symbols span 0–2 and then 7–9. The
                               // loop condition checks only j, so the inner breaks are what stop
                               // it near the end.
                               iS1 = 0;
                               j = 0;
                               do 
                               {
                                   j = iS1 + im;
                                   if (j > ic) break;
                                   
                                   jSymb = (iS1 + j) / 2;
                                   ii = Convert.ToInt32(x[jSymb]);
                                   jj = Convert.ToInt32(y[jSymb]);
                                   BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                   kItem = kItem + 1;
                                   numSign[kItem] = ns;
                                   numItem[kItem] = nItem1;
                                   xItem[kItem] = xx;
                                   yItem[kItem] = yy;
                                   deltaX = x[j] - x[iS1];
                                   deltaY = y[j] - y[iS1];
                                   rad = Math.Atan2(deltaY, deltaX);
                                   if (rad < 0.0) rad = rad + 2.0 * pi;
                                   az[kItem] = rad;
                                   iS1 = j + naa + nal;
                                   if (iS1 >= ic) break;
                                   iS1 = iS1 + naa;
                                   if (iS1 >= ic) break;
                               } while (j < ic);
                           }
                       }                       
                   }
                   else
                   {
                       // штриховка        
                       val1 = 1.0 * lenSymb;
                       // The three style lengths are used here directly as pixel distances along
                       // each segment.
                       val2 = 1.0 * lenSpace;
                       val3 = 1.0 * lenGap;
                       x1 = y1 = 0.0;                       
                       // x/y are the unsmoothed pixel vertices from the copy loop. Each segment
                       // j-1→j is handled on its own: hh is its length in pixels and rad its
                       // direction, normalised into [0, 2π). Every style restarts at the segment's
                       // first vertex, so a leftover too short for a symbol is not carried into
                       // the next segment.
                       for(j=1;j<=ic;j++) 
                       {  
                          deltaX = x[j] - x[j - 1];
                          deltaY = y[j] - y[j - 1];
                          hh = Math.Sqrt(deltaX*deltaX + deltaY*deltaY);
                          rad = Math.Atan2(deltaY, deltaX);
                          if (rad < 0.0) rad = rad + 2.0 * pi;
                          // число символов надписи
                          if (iNumb > 0) 
                          {
                              // With an inscription, each segment longer than dlNadp gets one
                              // label at its midpoint, and shorter segments get none. For example,
                              // with dlNadp = 7.87, segments of 5 px and 12 px produce a label
                              // only on the second.
                              if(hh <= dlNadp) continue;
                              ii = Convert.ToInt32(0.5*(x[j-1] + x[j]));
                              jj = Convert.ToInt32(0.5*(y[j-1] + y[j]));
                              // преобразование компьютерных координат координаты ПЗ
                              BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                              kItem++;
                              numSign[kItem] = ns;
                              numItem[kItem] = nItem1;
                              xItem[kItem] = xx;
                              yItem[kItem] = yy;
                              az[kItem] = rad;
                              continue;
                          }
                          if (nStyle == 1 || nStyle == 2 || nStyle == 7) 
                          {   // одинарный знак, увел штриховка,  доп. штриховка                        
                              // ddelt is the distance used from the segment start. A symbol of
                              // length val1 is placed only if it fits wholly (the check is ddelt >
                              // hh), and its record sits at the symbol's midpoint. In these styles
                              // symbols follow each other with no space. For example, hh = 10 and
                              // val1 = 3 give centres at 1.5, 4.5 and 7.5; a fourth symbol would
                              // end at 12 and is not placed.
                              x0 = x[j-1];
                              y0 = y[j-1];
                              ddelt = 0.0;
                              do 
                              {
                                  // интегрируем по диапазону длины отрезка  hh
                                  ddelt = ddelt + val1;
                                  if (ddelt > hh) break;
                                  // размер символа в ширину по карте                       
                                  x1 = x0 + val1 * Math.Cos(rad);         
                                  y1 = y0 + val1 * Math.Sin(rad);
                                  
                                  xxx = 0.5 * (x0 + x1);
                                  yyy = 0.5 * (y0 + y1);
                                  ii = Convert.ToInt32(xxx);  
                                  jj = Convert.ToInt32(yyy);
                                  // преобразование компьютерных координат координаты ПЗ
                                  BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                  kItem++;
                                  numSign[kItem] = ns;
                                  numItem[kItem] = nItem1;
                                  xItem[kItem] = xx;
                                  yItem[kItem] = yy;
                                  az[kItem] = rad;
                                  x0 = x1;
                                  y0 = y1;
                              } while (ddelt < hh);
                          }                              
                          if (nStyle == 3) 
                          {   
                              // удлинённый знак                          
                              x0 = x[j-1];
                              // Each symbol is followed by a space of val2. The space check uses
                              // >=, so a space ending exactly at the segment end also stops the
                              // loop. Trace with hh = 10, val1 = 3 and val2 = 2: symbols span 0–3
                              // and 5–8, with centres at 1.5 and 6.5. The next space brings ddelt
                              // to 10 and the loop stops.
                              y0 = y[j-1];
                              ddelt = 0.0;
                              do 
                              {
                                  ddelt = ddelt + val1;
                                  if (ddelt > hh) break;
                                  x1 = x0 + val1 * Math.Cos(rad); 
                                  y1 = y0 + val1 * Math.Sin(rad);
                                  xxx = 0.5 * (x0 + x1);  
                                  yyy = 0.5 * (y0 + y1);
                                  ii = Convert.ToInt32(xxx);   
                                  jj = Convert.ToInt32(yyy);
                                  // преобразование компьютерных координат координаты ПЗ
                                  BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                  kItem = kItem + 1;
                                  numSign[kItem] = ns;
                                  numItem[kItem] = nItem1;
                                  xItem[kItem] = xx;
                                  yItem[kItem] = yy;
                                  az[kItem] = rad;
                                  // pробел между знаками
                                  ddelt = ddelt + val2;                                 
                                  if (ddelt >= hh)  break;
                                  x0 = x1 + val2 * Math.Cos(rad);  
                                  y0 = y1 + val2 * Math.Sin(rad);
                              } while (ddelt < hh);                                  
                          }                               
                          if (nStyle == 4) 
                          {    
                              // короткий знак
                              x0 = x[j-1];
                              // Stepping is the same as style 3, but nj counts symbol slots and
                              // only even slots get a record. Odd slots still use up their length
                              // and space, and nj restarts on each segment.
                              y0 = y[j-1];
                              ddelt = 0.0;
                              nj = 0;
                              do 
                              {
                                  // hh=L отрезка
                                  ddelt = ddelt + val1;
                                  if (ddelt > hh) break;
                                  x1 = x0 + val1 * Math.Cos(rad);   // размер символа в ширину по карте
                                  y1 = y0 + val1 * Math.Sin(rad);
                                  nj = nj + 1;
                                  ni = nj / 2;
                                  nhh = nj - 2 * ni;
                                  if (nhh == 0) 
                                  {
                                      xxx = 0.5 * (x0 + x1);  
                                      yyy = 0.5 * (y0 + y1);
                                      ii = Convert.ToInt32(xxx);  
                                      jj = Convert.ToInt32(yyy);
                                      // преобразование компьютерных координат координаты ПЗ
                                      BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                      kItem = kItem + 1;
                                      numSign[kItem] = ns;
                                      numItem[kItem] = nItem1;
                                      xItem[kItem] = xx;
                                      yItem[kItem] = yy;
                                      az[kItem] = rad;
                                  }
                                  // pробел между знаками
                                  ddelt = ddelt + val2;                                             
                                  if (ddelt >= hh) break;
                                  x0 = x1 + val2 * Math.Cos(rad);
                                  y0 = y1 + val2 * Math.Sin(rad);
                              } while (ddelt < hh);                                                                          
                          }
                          // точечный знак
                          if (nStyle == 5) 
                          {   
                              // Each cycle is symbol, space val2, gap val3, space val2. Trace with
                              // val1 = 3, val2 = 1, val3 = 2 and hh = 20: symbols span 0–3, 7–10
                              // and 14–17, with centres at 1.5, 8.5 and 15.5. The loop then stops
                              // when the gap brings ddelt to 20.
                              x0 = x[j-1];
                              y0 = y[j - 1];                          
                              ddelt = 0.0;
                              do 
                              {
                                  // hh=L отрезка
                                  ddelt = ddelt + val1;
                                  if (ddelt > hh) break;
                                  x1 = x0 + val1 * Math.Cos(rad);  // размер символа в ширину по карте
                                  y1 = y0 + val1 * Math.Sin(rad);
                                  xxx = 0.5 * (x0 + x1);  
                                  yyy = 0.5 * (y0 + y1);
                                  ii = Convert.ToInt32(xxx);   
                                  jj = Convert.ToInt32(yyy);
                                  // преобразование компьютерных координат координаты ПЗ
                                  BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                  kItem = kItem + 1;
                                  numSign[kItem] = ns;
                                  numItem[kItem] = nItem1;
                                  xItem[kItem] = xx;
                                  yItem[kItem] = yy;
                                  az[kItem] = rad;
                                  // pробел между знаками
                                  ddelt = ddelt + val2;                                 
                                  if (ddelt >= hh) break;
                                  x0 = x1 + val2 * Math.Cos(rad);  
                                  y0 = y1 + val2 * Math.Sin(rad);
                                  // пробел между знаков
                                  ddelt = ddelt + val3;
                                  if (ddelt >= hh) break;
                                  x1 = x0 + val3 * Math.Cos(rad);  
                                  y1 = y0 + val3 * Math.Sin(rad);
                                  ddelt = ddelt + val2;                                 
                                  if (ddelt >= hh) break;
                                  x0 = x1 + val2 * Math.Cos(rad);  
                                  y0 = y1 + val2 * Math.Sin(rad);
                              } while (ddelt < hh);
                          }          
                          if (nStyle == 6) 
                          {                             
                              // Each cycle is symbol, then two spaces of val2. Setting x1 to x0
                              // makes the second space continue from the end of the first. With
                              // val1 = 3, val2 = 1 and hh = 12, the symbols span 0–3 and 5–8; a
                              // third would end at 13 and is not placed.
                              x0 = x[j - 1];
                              y0 = y[j - 1];
                              ddelt = 0.0;
                              do 
                              {
                                  // hh=L отрезка
                                  ddelt = ddelt + val1;
                                  if (ddelt > hh) break;
                                  x1 = x0 + val1 * Math.Cos(rad);  // размер символа в ширину по карте
                                  y1 = y0 + val1 * Math.Sin(rad);
                                  xxx = 0.5 * (x0 + x1);  
                                  yyy = 0.5 * (y0 + y1);
                                  ii = Convert.ToInt32(xxx);   
                                  jj = Convert.ToInt32(yyy);
                                  // преобразование компьютерных координат координаты ПЗ
                                  BorderPointMerger.WINtoXY(ii, jj, scaleGeo, xBeg, yBeg, xWin, yWin, out xx, out yy);
                                  kItem = kItem + 1;
                                  numSign[kItem] = ns;
                                  numItem[kItem] = nItem1;
                                  xItem[kItem] = xx;
                                  yItem[kItem] = yy;
                                  az[kItem] = rad;
                                  // pробел между знаками
                                  ddelt = ddelt + val2;                                 
                                  if (ddelt >= hh) break;
                                  x0 = x1 + val2 * Math.Cos(rad);  
                                  y0 = y1 + val2 * Math.Sin(rad);
                                  // пробел между знаков
                                  x1 = x0;  y1 = y0;
                                  ddelt = ddelt + val2;
                                  if (ddelt >= hh) break;
                                  x0 = x1 + val2 * Math.Cos(rad);  
                                  y0 = y1 + val2 * Math.Sin(rad);
                              } while (ddelt < hh);
                          }
                      }
                   }
                }          
            } 
        }

        // Line_Spl
        public static void Line_Spl(int ke, ref double[] xe, ref double[] ye, out int k, ref double[] x,
                      ref double[] y, ref double[] xr, ref double[] yr, int nVertex)
        {
            // Smooths and densifies the polyline xe/ye (last index ke) through LineSpln, at a
            // spacing chosen so the result has about nVertex points. On success, x/y hold the
            // result with last index k, and xe/ye are overwritten with the same or matching
            // points. xr/yr serve as scratch space for closed contours. On an index failure, a
            // message is shown and k is 0.
            double delt;
            double y0, distP;
            double dx, dy, zl, deltaX, dist, a, d, aa, b, c;
            int j, kk, jj, ly, nn, m, l, kq, jS1;
            delt = 0.7;
            d = distP = y0 = a = 0.0;
            ly = nn = m = l = k = 0;
            jj = kk = j = 0;
            jS1 = 0;
            k = 0;         
            // ke is checked against the value doubleArray leaves in num, less a margin of 3. If it
            // is larger, the method returns with k still 0.
            int num = 999999;
            BorderPointMerger.doubleArray(xe, ref num);
            BorderPointMerger.doubleArray(ye, ref num);
            num = num - 3;  
            if (ke > num) 
            {
                MessageBox.Show("Index array Line_Spl");
                return;
            }
            // пересоздадим массивы
            num = 999999;
            BorderPointMerger.doubleArray(x, ref num);
            BorderPointMerger.doubleArray(y, ref num);
            BorderPointMerger.doubleArray(xr, ref num);
            BorderPointMerger.doubleArray(yr, ref num);                     
            num = num - 3;          
            // a and y0 keep the original first point, because xe/ye are overwritten before the
            // closed-contour branch compares the result against it.
            a = xe[0];                 // Начало линии
            y0 = ye[0];                
            // zl is the total polyline length, used only to choose the spacing delt.
            zl = 0.0;
            for (j = 1; j <= ke; j++) 
            {
                dx = xe[j] - xe[j-1];
                dy = ye[j] - ye[j-1];
                dist = Math.Sqrt(dx*dx + dy*dy);
                zl = zl + dist;
            }
            // delt grows in steps of 0.05 until round(zl / delt) is at most nVertex. The first
            // step always runs, so delt is at least 0.75. For example, zl = 30 and nVertex = 20
            // stop at about delt = 1.5, since 30 / 1.45 rounds to 21 and 30 / 1.5 gives 20.
            do 
            {
                delt = (delt + 0.05);
                nn = Convert.ToInt32(zl/delt);
            } while (nn > nVertex);
            
            // начальное сгущение линий
            ly = 0;
            // The polyline is compacted in place, keeping a vertex only if it lies at least 0.1
            // from the last kept vertex (not from the previous input vertex). The first vertex
            // always stays. For example, points at 0, 0.05 and 0.3 along a line keep 0 and 0.3.
            for (j = 1; j <= ke; j++) 
            {               
                dx = xe[j] - xe[ly];
                dy = ye[j] - ye[ly];
                deltaX = Math.Sqrt(dx * dx + dy * dy);               
                if (deltaX >= 0.1) 
                {
                    ly = ly + 1;
                    xe[ly] = xe[j];
                    ye[ly] = ye[j];
                }
            }
            ke = ly;
            //  просеирка контура на замкнутость
            dx = xe[ke] - xe[0];
            dy = ye[ke] - ye[0];
            deltaX = Math.Sqrt(dx * dx + dy * dy);            
            if (deltaX < 0.1)
            {
                ke = ke - 1;
                kk = 1;
            } 
            // Сглаживание и сгущение
            LineSpln(kk, ref xe, ref ye, ke, ref x, ref y, out m, delt);
            if (m > num) 
            {
                MessageBox.Show("Index array Line_Spl");
                k = 0;  
                return;
            }
            k = m;            
            // For a closed contour, the contour is smoothed a second time after being rotated to
            // start at its last vertex. That second result supplies the stretch across the
            // original start point, where the second smoothing has no end.
            if (kk != 0) 
            {
                // сдвиг 
                // близжайшая Из вых. вершин галса к точке ke               
                distP = 99999.9;
                jj = 0;
                for (j = 0; j <= m; j++) 
                {
                    dx = x[j] - xe[ke];
                    dy = y[j] - ye[ke];
                    deltaX = Math.Sqrt(dx * dx + dy * dy);
                    if ( deltaX <= distP ) 
                    {
                        distP = deltaX;
                        jj = j;
                    }
                } 
                // заполняем массив с учетом переопределения первой и последней точки ПЗ 
                ly = 0;
                xr[ly] = xe[ke];
                yr[ly] = ye[ke];
                kq = ke - 1;
                j = 0;
                for (j = 0; j <= kq; j++) 
                {
                    ly = ly + 1;
                    xr[ly] = xe[j];
                    yr[ly] = ye[j];
                }
                kq = ly;
                // сгущение линий
                ly = 0;
                // This is the same thinning as before. The closure test below uses <= 0.1 where
                // the first test used < 0.1.
                for (j = 1; j <= kq; j++) 
                {
                    dx = xr[j] - xr[ly];
                    dy = yr[j] - yr[ly];
                    deltaX = Math.Sqrt(dx * dx + dy * dy);
                    if (deltaX >= 0.1) 
                    {
                        ly = ly + 1;
                        xr[ly] = xr[j];
                        yr[ly] = yr[j];
                    }
                }
                kq = ly;
                //  просеирка контура на замкнутость
                dx = xr[kq] - xr[0];
                dy = yr[kq] - yr[0];
                deltaX = Math.Sqrt(dx * dx + dy * dy);
                if (deltaX <= 0.1)
                {
                    kq = kq - 1;
                }
                // Сглаживание и сгущение 2
                LineSpln(kk, ref xr, ref yr, kq, ref xe, ref ye, out ke, delt);
                if (ke == 0) 
                {
                    MessageBox.Show("Index array Line_Spl");
                    k = 0;
                    return;
                }
                // jS1 is the second-result vertex nearest xr[1], the original start, moved back by
                // one so the splice stops just before that vertex.
                l = 1;                             
                d = 99999.9;
                for (j = 0; j <= ke; j++) 
                {
                    dx = xe[j] - xr[1];
                    dy = ye[j] - yr[1];
                    deltaX = Math.Sqrt(dx * dx + dy * dy);
                    if ( deltaX <= d ) 
                    {
                        d = deltaX;
                        jS1 = j;
                    }
                }
                jS1 = jS1 - 1;               

                // добавляем выходную после ближайшей
                for (j = l; j <= jS1; j++) 
                {
                    jj = jj + 1;
                    x[jj] = xe[j];
                    y[jj] = ye[j];
                }
                m = jj;  
                k = jj;
                ke = jj;                
                // просеировка 2
                aa = x[0] - a;
                b = y[0] - y0;
                c = Math.Sqrt(aa * aa + b * b);              
                if (c >= 0.03) 
                {
                    xe[0] = a;
                    ye[0] = y0;
                    ly = 0;
                    for (j = 0; j <= ke; j++) 
                    {
                        ly = ly + 1;
                        xe[ly] = x[j];
                        ye[ly] = y[j];
                    }
                    ke = ly;
                    m = ly;
                    k = ly;
                    for (j = 0; j <= m; j++) 
                    {
                        x[j] = xe[j];     
                        y[j] = ye[j];
                    }
                }                
                if (c < 0.03) 
                {
                    for (j = 0; j <= ke; j++) 
                    {
                        xe[j] = x[j];    
                        ye[j] = y[j];
                    }
                }
                // замыкание контура
                aa = xe[ke] - xe[0];
                b = ye[ke] - ye[0];
                d = Math.Sqrt(aa * aa + b * b);
                // If the last vertex is 0.005 or more from the first, it is overwritten with the
                // first. The contour closes by replacing a vertex rather than adding one, so k
                // does not change.
                if (d >= 0.005)
                {
                    xe[ke] = xe[0];
                    ye[ke] = ye[0];
                }
                return;
            }            
            //Сдвиг в вершин сглаженной линии в 0 и ke
            x[0] = xe[0];
            y[0] = ye[0];
            x[m] = xe[ke];
            y[m] = ye[ke];
            //  сгущение в a
            ly = 0;
            // Thinning here keeps a vertex only if it is strictly more than 0.1 from the last kept
            // one. That can drop a final vertex close to its predecessor, so the input endpoint is
            // then written onto the last kept slot; k is the count after this pass.
            for (j = 1; j <= m; j++) 
            {
                dx = x[j] - x[ly];
                dy = y[j] - y[ly];
                deltaX = Math.Sqrt(dx * dx + dy * dy);
                if (deltaX > 0.1) 
                {
                    ly = ly + 1;
                    x[ly] = x[j];
                    y[ly] = y[j];
                }
            }
            x[ly] = xe[ke];
            y[ly] = ye[ke];
            m = ly;
            k = ly;
            ke = m;
            // The result is copied into xe/ye so both arrays hold the same points, and xe/ye are
            // then compacted once more with the >= 0.1 rule.
            for (j = 0; j <= ke; j++) 
            {
                xe[j] = x[j];
                ye[j] = y[j];
            }
            ly = 0;
            for (j = 1; j <= ke; j++) 
            {
                dx = xe[j] - xe[ly];
                dy = ye[j] - ye[ly];
                deltaX = Math.Sqrt(dx * dx + dy * dy);
                if (deltaX >= 0.1) { ly = ly + 1; xe[ly] = xe[j]; ye[ly] = ye[j]; }
            }
            ke = ly;
        }
        // FormCreate
        public static void FormCreate(int iParam, out int iRadio, out double rRad,
                        out double pRad, out string sForm, out string pForm,
                        string sTmp1, string sTmp2)
        {
            // Builds a fixed-size modal dialog whose labels and extra controls depend on iParam.
            // iParam 2 adds Left/Right choices, and iParam 3 adds a second field for a transient
            // radius. All outputs are set first, so every return path leaves them defined.
            iRadio = 0;
            rRad = 0.0;
            pRad = 0.0;
            sForm = "";
            pForm = "";
            // All controls are created for each call, and the form is disposed before returning on
            // both paths.
            Form Form1 = new Form();
            TextBox txtBox1 = new TextBox();
            txtBox1.Left = 110;
            txtBox1.Top = 45;
            txtBox1.Text = "0";
            txtBox1.Width = 70;
            Form1.Size = new Size(230,200);
            Form1.StartPosition = FormStartPosition.CenterScreen;
            Form1.FormBorderStyle = FormBorderStyle.FixedDialog;
            Form1.Text = "Input Data";
            Form1.MaximizeBox = false;
            Form1.MinimizeBox = false;
            Form1.Controls.Add(txtBox1);
            Form1.BackColor = Color.Gold;
            //add Button
            Button Okbtn = new Button();
            Okbtn.Text = "Confirm";
            Okbtn.Font = new System.Drawing.Font("Arial", 10, FontStyle.Bold);
            Okbtn.Size = new Size(80, 24);
            Okbtn.Location = new System.Drawing.Point(15, 120);
            Okbtn.BackColor = Color.Silver;
            Okbtn.Visible = true;
            Okbtn.DialogResult = DialogResult.OK;
            Form1.Controls.Add(Okbtn);
            //Cancel Button
            Button Cancelbtn = new Button();
            Cancelbtn.Text = "Cancel";
            Cancelbtn.Font = new System.Drawing.Font("Arial", 10, FontStyle.Bold);
            Cancelbtn.Size = new Size(80, 24);
            Cancelbtn.Location = new System.Drawing.Point(125, 120);
            Cancelbtn.BackColor = Color.Silver;
            Cancelbtn.Visible = true;
            Cancelbtn.DialogResult = DialogResult.Cancel;
            Form1.Controls.Add(Cancelbtn);
            //add Label userDist
            Label userDist = new Label();
            userDist.Left = 0;
            userDist.Top = 0;
            userDist.BackColor = Color.Yellow;
            userDist.Width = 225;
            userDist.Height = 15;
            // sTmp2 is a by-value parameter used only as scratch for the header text. For iParam
            // 1, 4 and 5 the header is empty, for 6 it shows the vertex spacing, and otherwise it
            // shows the distance from sTmp1; iParam 2 replaces it further down.
            sTmp2 = "Distance between selected points = " + sTmp1 + " m";
            if (iParam == 1 || iParam == 4 || iParam == 5)  sTmp2 = "";
            if (iParam == 6) sTmp2 = "Preceding distance between vertexes = " + sTmp1 + " m";
            userDist.Text = sTmp2;
            Form1.Controls.Add(userDist);
            //add Label R-Dis
            Label Msg2 = new Label();
            Msg2.Left = 15;
            Msg2.Top = 25;
            Msg2.BackColor = Color.Yellow;
            Msg2.Width = 190;
            Msg2.Height = 15;
            Msg2.Text = "Radius must be > then half of Distance";
            // The radius hint stays only for iParam 2 (where it is replaced), 3 and any other
            // value outside 1, 4, 5 and 6.
            if (iParam == 1 || iParam == 4 || iParam == 5 || iParam == 6) Msg2.Text = "";
            Form1.Controls.Add(Msg2);
            Label lblTxt = new Label();
            lblTxt.Left = 45;
            lblTxt.Top = 47;
            lblTxt.BackColor = Color.Yellow;
            lblTxt.Width = 60;
            lblTxt.Height = 15;
            lblTxt.Text = "Radius,m =";
            // iParam 4, 5 and 6 label the field as a distance. iParam 2 and 3 set this label again
            // in their own blocks.
            if (iParam == 4 || iParam == 5 || iParam == 6)  lblTxt.Text = "Dist.,m =";
            Form1.Controls.Add(lblTxt);
            iRadio = 0;
            // Both radio buttons are always created, but they are added to the form, with Left
            // checked, only for iParam 2. For any other iParam neither is checked, so iRadio stays
            // 0.
            RadioButton rdo1 = new RadioButton();
            RadioButton rdo2 = new RadioButton();
            if (iParam == 2) 
            {
                userDist.Text = "Set up Distance of new line from selected line";
                Msg2.Text = "and position of new line: Left or Right ";
                lblTxt.Text = "Dist.,m =";
                rdo1.Top = 70;
                rdo1.Left = 45;
                rdo1.Width = 60;
                rdo1.Height = 15;
                rdo1.BackColor = Color.LightGray;
                rdo1.Text = "Left";
                rdo1.Visible = true;
                rdo1.Checked = true;
                Form1.Controls.Add(rdo1);
                rdo2.Top = 70;
                rdo2.Left = 120;
                rdo2.Width = 60;
                rdo2.Height = 15;
                rdo2.BackColor = Color.LightGray;
                rdo2.Text = "Right";
                rdo2.Visible = true;
                Form1.Controls.Add(rdo2);
            }
            // The second text box reaches the form only for iParam 3, so pRad and pForm are filled
            // only in that case.
            TextBox txtBox2 = new TextBox();
            Label Msg3 = new Label();
            if (iParam == 3)
            {
                lblTxt.Text = "Radius,m =";
                Msg3.Left = 15;
                Msg3.Top = 90;
                Msg3.BackColor = Color.Yellow;
                Msg3.Width = 110;
                Msg3.Height = 15;
                Msg3.Text = "Transient Radius,m =";
                Form1.Controls.Add(Msg3);
                txtBox2.Left = 130;
                txtBox2.Top = 88;
                txtBox2.Text = "0";
                txtBox2.Width = 70;
                Form1.Controls.Add(txtBox2);               
            }          
            // ShowDialog blocks until Confirm, Cancel or the window close. Each button's
            // DialogResult closes the form with that result.
            Form1.ShowDialog();            
            // An empty field becomes "0". double.TryParse uses the current culture's number format
            // and yields 0 on failure, while sForm keeps the raw text.
            if (txtBox1.Text == "") txtBox1.Text = "0";
            double.TryParse(txtBox1.Text, out rRad);
            sForm = txtBox1.Text;
            if (iParam == 3) 
            {
                // An empty transient radius defaults to half the radius with two decimals. For
                // example, rRad = 25 gives "12.50" (with the culture's separator) and pRad = 12.5.
                if (txtBox2.Text == "")
                    txtBox2.Text = string.Format("{0:F2}", 0.5 * rRad);
                double.TryParse(txtBox2.Text, out pRad);
                pForm = txtBox2.Text;
            }
            // Left maps to 1 and Right to 2; an unchecked pair leaves iRadio at 0.
            if (rdo1.Checked) iRadio = 1;
            if (rdo2.Checked) iRadio = 2;            
            // Any result other than OK, such as Cancel or closing the window, resets every output
            // to the same zero and empty values set at the start.
            if (Form1.DialogResult == DialogResult.OK) 
                { Form1.Dispose(); }                            
            else
            {
                iRadio = 0;
                rRad = 0.0;
                pRad = 0.0;
                sForm = "";
                pForm = "";
                Form1.Dispose();
            }            
        }        
    }
}
