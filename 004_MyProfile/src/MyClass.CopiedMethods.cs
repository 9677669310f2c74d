/*
 * Helpers on the shared MyClass: ContoursInput reads a binary contour file into hSect, kCavei and
 * the xAdd/yAdd work arrays; DelArchProf rewrites an archive of sections without the records
 * picked by their position; RectProfSign and SymbProfDraw lay out and paint the cells of a symbol
 * legend. RectProfSign has to run before SymbProfDraw, which takes its cell count, cell positions
 * and cell size. The callers own and size every array passed in.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        // Copy of MyCadastre's MyClass.ContoursInput: reads fileContour for NewInscript.
        public void ContoursInput()
        {
            int i, nCavei;

            Cursor.Current = Cursors.WaitCursor;
            // kCavei is cleared before the file check, so a missing file leaves a count of 0.
            kCavei = 0;
            if (File.Exists(fileContour))
            {
                FileStream f = new FileStream(fileContour, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(f);
                try
                {
                    // Layout: hSect, the contour count, then per contour a point list, four
                    // doubles, two ints and a second point list; a point list is its last index
                    // followed by that many plus one x,y pairs, so a stored 3 reads indices 0 to
                    // 3.
                    hSect = reader.ReadDouble();
                    kCavei = reader.ReadInt32();
                    for (int k = 1; k <= kCavei; k++)
                    {
                        nCavei = reader.ReadInt32();
                        for (int m = 0; m <= nCavei; m++)
                        {
                            xAdd[m] = reader.ReadDouble();
                            yAdd[m] = reader.ReadDouble();
                        }
                        // Every list lands in the same xAdd/yAdd, so after the loop they hold the
                        // last contour's second list; these six values only move the reader on to
                        // it.
                        double dTemp1 = reader.ReadDouble();
                        double dTemp2 = reader.ReadDouble();
                        double dTemp3 = reader.ReadDouble();
                        double dTemp4 = reader.ReadDouble();
                        int iTemp1 = reader.ReadInt32();
                        int iTemp2 = reader.ReadInt32();
                        nCavei = reader.ReadInt32();
                        for (int m = 0; m <= nCavei; m++)
                        {
                            xAdd[m] = reader.ReadDouble();
                            yAdd[m] = reader.ReadDouble();
                        }


                    }

                }
                catch (Exception e)
                {
                    // A failed or short read keeps whatever was read so far and only writes a line
                    // to the console.
                    Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    reader.Close();
                    f.Close();
                }
            }
        }

        // Removes the archived sections indPol[1..kSel] (their numbers in the file) from fArchLayer;
        // the kept ones are copied through fileAdd, as KeepArchLayer does.
        public void DelArchProf(string fArchLayer, string fileAdd, int kSel, int[] indPol, int[] nLab, double[] xLab, double[] yLab,
                                int[] kPoly1, int[] kPoly2, double[] xPol, double[] yPol)
        {
            int i, j, k, n1, n2, kPolyLayer, nProcArch, kKeep, kDel;
            Int32 kArch;
            string sName1, sName2;
            double x1Well, y1Well, z1Well, s1Well, x2Well, y2Well, z2Well, s2Well;

            if (!File.Exists(fArchLayer)) return;

            kKeep = 0;
            FileStream fsR = new FileStream(fArchLayer, FileMode.Open, FileAccess.Read);
            BinaryReader brR = new BinaryReader(fsR);

            // FileMode.CreateNew throws when fileAdd already exists, hence the delete first.
            if (File.Exists(fileAdd)) { File.Delete(fileAdd); }
            FileStream fsA = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter bwA = new BinaryWriter(fsA);

            try
            {
                // Per record: process number, two well ends (name, x, y, z, s), then kPolyLayer
                // polygons, each with a label number and point and an absolute point range
                // kPoly1..kPoly2 into xPol/yPol, so those arrays must reach the largest range end
                // in the file.
                kArch = brR.ReadInt32();
                for (i = 1; i <= kArch; i++)
                {
                    nProcArch = brR.ReadInt32();
                    sName1 = brR.ReadString();
                    x1Well = brR.ReadDouble();
                    y1Well = brR.ReadDouble();
                    z1Well = brR.ReadDouble();
                    s1Well = brR.ReadDouble();
                    sName2 = brR.ReadString();
                    x2Well = brR.ReadDouble();
                    y2Well = brR.ReadDouble();
                    z2Well = brR.ReadDouble();
                    s2Well = brR.ReadDouble();
                    kPolyLayer = brR.ReadInt32();
                    for (j = 1; j <= kPolyLayer; j++)
                    {
                        nLab[j] = brR.ReadInt32();
                        xLab[j] = brR.ReadDouble();
                        yLab[j] = brR.ReadDouble();
                        kPoly1[j] = brR.ReadInt32();
                        kPoly2[j] = brR.ReadInt32();
                        n1 = kPoly1[j];
                        n2 = kPoly2[j];
                        for (k = n1; k <= n2; k++)
                        {
                            xPol[k] = brR.ReadDouble();
                            yPol[k] = brR.ReadDouble();
                        }
                    }

                    // Every record is read in full so the stream reaches the next one; record i is
                    // dropped when its 1-based position is anywhere in indPol[1..kSel]. Example:
                    // kArch 4 with indPol {_, 2, 4} keeps records 1 and 3, giving kKeep 2.
                    kDel = 0;
                    for (k = 1; k <= kSel; k++)
                    {
                        if (indPol[k] == i) { kDel++; break; }
                    }
                    if (kDel > 0) continue;

                    // Kept records are written without the archive count, which is known only
                    // after the loop.
                    kKeep++;
                    bwA.Write(nProcArch);
                    bwA.Write(sName1);
                    bwA.Write(x1Well);
                    bwA.Write(y1Well);
                    bwA.Write(z1Well);
                    bwA.Write(s1Well);
                    bwA.Write(sName2);
                    bwA.Write(x2Well);
                    bwA.Write(y2Well);
                    bwA.Write(z2Well);
                    bwA.Write(s2Well);
                    bwA.Write(kPolyLayer);
                    for (j = 1; j <= kPolyLayer; j++)
                    {
                        bwA.Write(nLab[j]);
                        bwA.Write(xLab[j]);
                        bwA.Write(yLab[j]);
                        bwA.Write(kPoly1[j]);
                        bwA.Write(kPoly2[j]);
                        n1 = kPoly1[j];
                        n2 = kPoly2[j];
                        for (k = n1; k <= n2; k++)
                        {
                            bwA.Write(xPol[k]);
                            bwA.Write(yPol[k]);
                        }
                    }
                }
            }
            catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
            finally
            {
                fsR.Close();
                brR.Close();
                fsA.Close();
                bwA.Close();
            }

            // The archive becomes kKeep followed by fileAdd's bytes, the same layout as the input;
            // this also runs after a failed read, leaving only the records copied before it.
            byte[] body = File.ReadAllBytes(fileAdd);
            if (File.Exists(fArchLayer)) { File.Delete(fArchLayer); }
            FileStream fsAW = new FileStream(fArchLayer, FileMode.CreateNew);
            BinaryWriter bwAW = new BinaryWriter(fsAW);
            bwAW.Write(kKeep);
            bwAW.Write(body);
            fsAW.Close();
            bwAW.Close();
        }

        // Copy of MyMining's MyClass.RectProfSign and SymbProfDraw: the cells and the
        // drawing of the section symbol library for ProfSymbols.
        public void RectProfSign(int pixWid, int pixHei,
                      int kSymbLine, int hSymbLine,
                out   int kRect, int[] nRect, double[] xRect, double[] yRect,   
                out   int idx, out int idy) 
        {
          // Cells are 90 px wide and twice the symbol line height tall, five per row (450/90),
          // numbered 1..kSymbLine row by row with nRect[k] = k.
          kRect = 0; idx = idy = 0;
          int zce = 5; 
          idx = 90;  idy = 2*hSymbLine;
          int Xco,Yco,jp;
          int KolInRow = 450/idx;

          // Example with hSymbLine 20: idy is 40, rows sit at y 20, 60, 100 and cells at x 5, 95,
          // 185, 275, 365.
          jp = 0; Yco = -idy/2;
          do
          {
            Yco += idy;
            Xco = -idx + zce;
            for(int j = 1; j <= KolInRow; j++)
            {
              jp++; Xco += idx;
              kRect = kRect + 1; nRect[kRect] = jp;xRect[kRect] = Xco;
                                 yRect[kRect] = Yco;
              // The last symbol ends both loops; kSymbLine must be at least 1, since at 0 a full
              // row of five cells is still laid out.
              if(jp == kSymbLine) { break; }
            }
            if(jp == kSymbLine) { break; }
          } while (jp < kSymbLine);
          return;
        }//RectProfSign

//...................................................................................

        public void SymbProfDraw(PaintEventArgs e, string fitemProf, 
                       int kRect, int[] nRect, double[] xRect, double[] yRect, 
                       int idx, int idy, 
                       int kProfSymb, int[] npSign2, int[] nBackCol,int[] nItem,
                       double[] kOneSymb, int[] ixp,int[] iyp,int[] nColItem,
                       SolidBrush[] brColor,Pen[] pnCol)
        {

    Graphics g = e.Graphics;
    string str11 = "", str22 = "";
    int j, Xco, jp, Xtp, Ytp, ks, jj, irow, jtype, Yco;
     int nHei = hSymbProf;
    j = 8;
    int Xsize = 25;
		int nLine, kBack, kTp,i,nFill,jpp,iii,jjj;
    	int nCor,kCol,kTrue,Xs2,Ys2,kCol2,nCol,sRow,sCol,
            iy,ix,idss;

        Font drawFont = new Font("Arial", j);
        SolidBrush drawBrush = new SolidBrush(Color.Black);
        Pen drawPen = new Pen(Color.Gray, 1);

        for (int h = 1; h <= kRect; ++h)
        {
          // jp also indexes xRect and yRect, which holds because RectProfSign sets nRect[h] = h.
          jp = nRect[h];
		  int jpr = npSign2[jp];
          irow = nItem[jp];    
            Xtp = Convert.ToInt32(xRect[jp]); Ytp = Convert.ToInt32(yRect[jp]);
            // The label is the cell number and its npSign2 code, e.g. "3-12" for cell 3 with code
            // 12.
            str11 = string.Format("{0}",jp) + "-" + string.Format("{0}",jpr);
            g.DrawString(str11, drawFont,drawBrush, Xtp, Ytp);

            g.DrawRectangle(drawPen, Xtp-1, Ytp-j, idx, idy);
            
            // The swatch sits 40 px right of the label, 25 wide and as tall as MyClass's own
            // hSymbProf: code 10 is white, codes below 10 use the shared brColor brush, codes
            // above 10 get no swatch.
            jtype = nBackCol[jp]; Xco = Xtp + 40; Yco = Ytp;
          if(jtype == 10)
            { SolidBrush brush0 = new SolidBrush(Color.White);
                // Only brushes made here are disposed; the brColor brushes belong to the caller
                // and serve every cell.
                g.FillRectangle( brush0, Xco, Yco, Xsize, nHei); brush0.Dispose(); }
          if(jtype < 10)
             { SolidBrush brush0 = brColor[jtype];
                 g.FillRectangle( brush0, Xco, Yco, Xsize, nHei); }

           Pen drawPen1 = new Pen(Color.Gray, 1);
		   if(irow != 0)
			{
				nLine = 0;
     // SelItemProf reads pattern irow of fitemProf: kTrue pixel offsets in ixp/iyp with colour
     // indices in nColItem, and iii, jjj and jpp, used below as the draw switch and the pattern's
     // width and height.
     BorderPointMerger.SelItemProf(fitemProf,irow,out iii,out jjj,out jpp,
                           out kTrue,ixp, iyp, nColItem,
                                 out str22,out kCol2);
				// With iii 0 one copy is drawn, centred across the 25 px swatch: jjj 15 gives a
				// gap of (25 - 15) / 2 = 5 px.
				if(iii == 0)
				{
                   nLine = 1;
					   Yco = (Xsize - nLine * jjj)/(nLine + 1);
					   Ys2 = Xco;
				   for(nFill = 1; nFill <= nLine; nFill++)
				   {

					   Ys2 += Yco;
					  for(i = 1; i <= kTrue; i++)
						{ 
						 Xco = Ys2 + ixp[i];
						 Yco = Ytp + iyp[i];
                         kCol2 = nColItem[i];
                         SolidBrush brush1 = brColor[kCol2];
                         // sCol centres the pattern vertically, e.g. (20 - 10) / 2 = 5 for nHei 20
                         // and jpp 10; sRow is then set to 0, so the horizontal place comes from
                         // Ys2 alone.
                         sRow = (Xsize - jjj)/2;sCol = (nHei - jpp)/2;
                                    sRow = 0;
                         g.FillRectangle(brush1, Xco+sRow, Yco+sCol, 1, 1);
						}
                        Ys2 += jjj;
				    }
				}
			}
          drawPen1.Dispose();
        }

        drawFont.Dispose();
        drawBrush.Dispose();
        drawPen.Dispose();
    return;
        }//SymbProfDraw
    }
}
