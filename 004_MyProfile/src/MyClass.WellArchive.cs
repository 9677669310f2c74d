/*
 * Renders legend cells for point, line and polygon symbols, and keeps binary well files. Each well
 * record is a length-prefixed name, four doubles (x, y, z and a fourth value), an Int32 layer
 * count and that many Int32 code / double height pairs. Every array here is used from index 1, so
 * it needs one slot more than its largest count. Readers loop on ReadString and stop when reading
 * past the last record throws. Edits copy records to a scratch file, delete the original and
 * rebuild it from the copy.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace MyProfile
{
	public partial class MyClass
	{
		//------------------------------------
		public void SymbPntDraw(PaintEventArgs e,
									string fsymbPnt,
                                    int kRect, 
									int[] nRect,
									double[] xRect, 
									double[] yRect,
									int idx,
									int idy,
									int kSymbPnt,
									int[] nRec,
									int[] nUser,
									int[] ixp,
									int[] iyp,
									int[] nClr,
                                    SolidBrush[] brColor)
		{
			// Draws one cell per entry in nRect[1..kRect]. Each cell gets a label, a sample placed
			// by the outputs of SelSymbPnt, and a gray frame. nRect maps the row to an entry index
			// nd, which then indexes xRect, yRect and nUser.
			Graphics g = e.Graphics;

			string ss1 = "", cItem="";
			int nt=8;
			int nd, idx1, idy1, ix, iy, ix1, iy1, kPoint, ncol;
			int ksc;
			// nt is the 8 pt font size, and it also lifts each frame nt/2 pixels above the label's
			// y.
			Font fnt = new Font("Arial", nt);
			SolidBrush sbr = new SolidBrush(Color.Black);
            Pen pb = new Pen(Color.Gray, 1);

			for(int nr=1; nr <= kRect; nr++)
			{
                nd = nRect[nr];
                kPoint = nUser[nd];
				ix = Convert.ToInt32(xRect[nd]);	iy = Convert.ToInt32(yRect[nd]);
				ss1 = string.Format("{0}", nd) +
					  "-" + string.Format("{0}",kPoint);
				// The label is "entry-code", for example "3-12", drawn at the cell's top-left
				// point.
				g.DrawString(ss1, fnt, sbr, ix, iy);

                // SelSymbPnt resolves code kPoint against fsymbPnt and the kSymbPnt entries. Its
                // ksc output picks the drawing path, and idy1 is used below as the sample height
                // for vertical centring. The text path takes its text and color from the sText and
                // mColor members this call fills.
                BorderPointMerger.SelSymbPnt(fsymbPnt, kPoint, kSymbPnt, nRec, nUser,
                                                out ksc, out idx1, out idy1, out cItem,
                                                out ncol, ixp, iyp, nClr, out sText,
                                                out mColor);
			
                // Example: ix=100, iy=50, idx=60, idy=20, idy1=10 gives ix1=130 (mid-cell) and
                // iy1=50+(20-10)/2-3=52. So the sample is centred vertically and then raised 3 px.
                ix1 = ix + idx / 2; iy1 = iy + (idy - idy1) / 2 - 3;

				// ksc 0 goes to SignDraw and a positive ksc goes to DrawText. A negative ksc
				// leaves only the label and frame.
				if(ksc ==0)
					BorderPointMerger.SignDraw(e, ix1, iy1, ncol, ixp, iyp, nClr, brColor);

				if(ksc > 0)
					BorderPointMerger.DrawText(e, sText, idy1, ix1, iy, mColor, brColor);
	
				// With the example values above, the frame's top-left corner is (99, 46) and it is
				// 60 by 20.
				g.DrawRectangle(pb, ix -1, iy - nt /2, idx, idy);
			}
		}

		//---------------------------------------
		public void SymbLineDraw(PaintEventArgs e, string fitemLine,
									int kRect,int[] nRect,
									double[] xRect, double[] yRect, 
									int idx, int idy, int kSymbLine,
									int[] n2Sign, int[] nBaseSymb, int[] nColLine,
									int[] iWidth1, int[] iWidth2, int[] iStyle1,
									int[] iStyle2, int[] nItem, int[] itemLoc,
									int[] iDensity, int[] nColorItm, 
									int[] ixp, int[] iyp,
                                    SolidBrush[] brColor, System.Drawing.Pen[] pnCol)
		{
			// Draws line-symbol cells. Each gets a label, an 80 px horizontal sample segment
			// starting 35 px right of the cell, optional item marks along it, and then the line
			// itself. The line is single for nbSym 1 to 7 and a parallel pair for nbSym 8. All
			// per-entry attributes come from parallel arrays indexed by nd.
			Graphics g = e.Graphics;
															
			string ss1 = "", cItm="";			
			int nd,idx1,idy1,ix, iy, ixy;
			int nSign,nbSym, ncol, kItem,kitm, kv, ix1, iy1, kb;
			int ilt,ncol1,iwd1,iwd2,istl1,istl2,ivis=1,iptr;
			int nt=8;
            // Only the first ivis+1 = 2 slots of xbt/ybt and xb1/yb1 are used. xb/yb receive the
            // points from CoordLineItem, read from index 1 to kv, so kv must stay below 20.
            double[] xbt = new double[5];
            double[] ybt = new double[5];
            double[] xb1 = new double[5];
            double[] yb1 = new double[5];
            double[] xb = new double[20];
            double[] yb = new double[20];
		
			nt =8;
			Font fnt = new Font("Arial", nt);
			SolidBrush sbr = new SolidBrush(Color.Black);
            Pen pb = new Pen(Color.Gray, 1);

			for(int nn=1; nn <= kRect; nn++)
			{
                nd = nRect[nn];
                nSign = n2Sign[nd];
                ix = Convert.ToInt32(xRect[nd]);
                iy = Convert.ToInt32(yRect[nd]);
				ss1 = string.Format("{0}", nd) + "-" + string.Format("{0}",nSign);
				g.DrawString(ss1, fnt, sbr, ix, iy);
				
                // Example: ix=100, iy=50, idy=20 gives a segment from (135, 60) to (215, 60).
                ixy = ix + 35;	
			    xbt[0] = 1.0 * ixy;	xbt[1] = 1.0 * (ixy + 80);
			    ybt[0] = 1.0 * (iy + idy /2);	ybt[1] = 1.0 * (iy + idy /2);
				 				
				nbSym = nBaseSymb[nd];
				ncol = nColLine[nd];   
				iwd1 = iWidth1[nd];				
                iwd2 = iWidth2[nd];
				istl1 = iStyle1[nd];
				istl2 = iStyle2[nd];
                kitm = nItem[nd];
                iptr = itemLoc[nd];
                kb = iDensity[nd];

                // pnt refers to the pen stored in pnCol. The Width assignments below therefore
                // stay on pnCol[ncol] after this method returns.
                Pen pnt = pnCol[ncol];
				// Marks are drawn only when the entry has an item code (kitm > 0) and SelItemLine
				// reports kItem 0. idx1 and idy1 from that call set each mark's horizontal and
				// vertical offsets and its spacing.
				if(kitm > 0)							
				{					
                    BorderPointMerger.SelItemLine(fitemLine, kitm, out kItem, out idx1, out idy1,
                                            out ncol1, ixp, iyp, nColorItm, out cItm, out ilt);
					
					// With density 1, CoordLineItem places the marks along a copy of the sample
					// segment.
					if(kb==1)
					{
						for(int kx=0; kx <= ivis; kx++)
						{
                            xb1[kx] = xbt[kx]; yb1[kx] = ybt[kx];
						}

                        BorderPointMerger.CoordLineItem(kb, ivis, xb1, yb1, nbSym, out kv, xb, yb);

						if(kItem==0)
						{
							for(int ikv=1; ikv <= kv; ikv++)
							{	
                                ix1 = Convert.ToInt32(xb[ikv]);
                                iy1 = Convert.ToInt32(yb[ikv]);

								// For a single line (nbSym below 8), the mark is centred on the
								// line, and iptr 1 or 3 moves it a further half height up or down.
								// For the double line (nbSym 8), iptr 1 or 3 moves it a full
								// height instead.
								if(nbSym <8)
								{
                                    ix1 = ix1 - idx1 / 2;    
									iy1 = iy1 - idy1/2;
									if(iptr==1) iy1 = iy1 - idy1/2;
									if(iptr==3) iy1 = iy1 + idy1/2;
								}

								if(nbSym==8)
								{
                                    ix1 = ix1 - idx1 /2;    
									iy1 = iy1 - idy1/2;
									if(iptr==1) iy1 = iy1 - idy1;
									if(iptr==3) iy1 = iy1 + idy1;
								}

                                BorderPointMerger.SignDraw(e, ix1, iy1, ncol1, ixp, iyp, nColorItm, brColor);
							}							
						}
					}

					// Densities 2 to 5 place marks at a fixed step ic of 4, 3, 2 or 1 mark widths.
					// Any other density leaves ic at 0, so no marks are drawn and no division by
					// zero occurs.
					if(kb > 1)
					{
						int ic=0, ix0, ix2, iy2;	

						if(kItem==0)
						{

                            ix0 = Convert.ToInt32(xbt[0]); ix2 = Convert.ToInt32(xbt[1]);
                            iy2 = Convert.ToInt32(ybt[0]);

							if(kb==1) ic = 5*idx1;
							if(kb==2) ic = 4*idx1;
							if(kb==3) ic = 3*idx1;
							if(kb==4) ic = 2*idx1;
							if(kb==5) ic = 1*idx1;

							if(ic > 0)
							{
								// kv counts the marks that fit across the 80 px segment, with the
								// first mark at its start. Example: idx1=8 and kb=3 give ic=24 and
								// kv=80/24+1=4, so marks sit at x0, x0+24, x0+48 and x0+72. ix1
								// starts one step before ix0, so the first loop pass lands on ix0.
								kv = (ix2 - ix0)/ic + 1;
								ix1 = ix0 - ic;
								for(int ikv=1; ikv <= kv; ikv++)
								{
									ix1 = ix1 + ic;	iy1 = iy2;

									if(nbSym <8)
									{
										iy1 = iy1 - idy1/2;	
										if(iptr==1) iy1 = iy1 - idy1/2;
										if(iptr==3) iy1 = iy1 + idy1/2;
									}

									if(nbSym ==8)
									{
										iy1 = iy1 - idy1/2;				
										if(iptr==1) iy1 = iy1 - idy1;
										if(iptr==3) iy1 = iy1 + idy1;
									}				
                                 
									BorderPointMerger.SignDraw(e, ix1, iy1, ncol1, ixp, iyp, nColorItm, brColor);
								}
							}
						}
					}
				}

                // nbSym 1 through 7 draw one line through xbt/ybt with style istl1 and width iwd1.
                // nbSym 0 or 9 and above draw no line.
                if (nbSym == 1 || nbSym==2)
                {
                    pnt.Width = iwd1;
                    BorderPointMerger.LineSymbolStyle(e, pnt, istl1, ivis, xbt, ybt, iwd1);
                }

                if (nbSym > 2 && nbSym <8)
                {
                    pnt.Width = iwd1;
                    BorderPointMerger.LineSymbolStyle(e, pnt, istl1, ivis, xbt, ybt, iwd1);
                }

				// nbSym 8 draws two lines, 3 px above and 3 px below the segment's centre. The
				// upper line uses istl1/iwd1 and the lower uses istl2/iwd2, each only when its
				// style is 1 to 7. Example: iy=50 and idy=20 put them at y=57 and y=63. ybt is
				// overwritten here, but it is reassigned at the top of each iteration.
				if(nbSym==8)
				{
					iy1 = iy - 3 + idy / 2; 
					pnt.Width = iwd1;
					if(istl1==1 || istl1==2)
					{
						ybt[0] = iy1;	ybt[1] = iy1;
                        BorderPointMerger.LineSymbolStyle(e, pnt, istl1, ivis, xbt, ybt, iwd1);
					}

					if(istl1 > 2 && istl1 < 8)
					{
						ybt[0] = iy1;	ybt[1] = iy1;
                        BorderPointMerger.LineSymbolStyle(e, pnt, istl1, ivis, xbt, ybt, iwd1);
					}

					pnt.Width = iwd2;
					iy1 = iy + 3 + idy / 2;
					if(istl2==1 || istl2 ==2)
					{
						ybt[0] = iy1 ;	ybt[1] = iy1;
                        BorderPointMerger.LineSymbolStyle(e, pnt, istl2, ivis, xbt, ybt, iwd2);

					}

					if(istl2 > 2 && istl2 < 8)
					{
						ybt[0] = iy1;	ybt[1] = iy1;
                        BorderPointMerger.LineSymbolStyle(e, pnt, istl2, ivis, xbt, ybt, iwd2);
					}
				}		

                g.DrawRectangle(pb, ix-1, iy - nt /2, idx, idy);
			}	

		}

		//--------------------------------------
		public void SymbPolyDraw(PaintEventArgs e, string fitemPoly, 
									int kRect, int[] nRect,
									double[] xRect, double[] yRect,
									int idx, int idy, int kPolySymb,
									int[] npSign2, int[] nBackCol, int[] nItem,
									int[] nOneSymb, int[] ixp, int[] iyp,
									int[] nColItem,
                                    SolidBrush[] brColor, System.Drawing.Pen[] pnCol)

		{
            // Draws polygon-symbol cells. Each gets a label, a frame and a 25 px wide background
            // swatch 40 px right of the cell, with its height taken from the hSymbPoly member.
            // Entries with a nonzero item code also get one pattern of 1 px dots from SelItemPoly,
            // centred in the swatch.
            Graphics g = e.Graphics;
			string ss1 = "", s1="";
			int nd, itype, tPar, tSide, idx1, ix, iy, ncol, kno;
			int numitm, ixx, ix0, ix1, iy1, npw, kitm;
			int sgnBox;
            int nt;
			int wbackgr=25;
            int hpoly = hSymbPoly;

			nt=8;
			Font fnt = new Font("Arial", nt);
			SolidBrush sbr = new SolidBrush(Color.Black);
            Pen pb = new Pen(Color.Gray, 1);

            for(int nr=1; nr <= kRect; nr++)
			{	
			    nd = nRect[nr]; kno = npSign2[nd]; ncol = nItem[nd];
			    ix = Convert.ToInt32(xRect[nd]);	iy = Convert.ToInt32(yRect[nd]);
				ss1 = string.Format("{0}", nd) + "-" + string.Format("{0}", kno);
				g.DrawString(ss1, fnt, sbr, ix, iy);
				
                // This frame starts nt (8 px) above the label, unlike the nt/2 used by the point
                // and line cells.
                g.DrawRectangle(pb, ix - 1, iy - nt, idx, idy);

				sgnBox =nBackCol[nd];

                ixx = ix + 40;

                // Code 10 paints a white swatch, and codes below 10 take their brush from brColor.
                // Codes above 10 leave the swatch unpainted.
                if (sgnBox == 10)
                {
                    SolidBrush s1Brush = new SolidBrush(Color.White);
                    g.FillRectangle(s1Brush, ixx, iy, wbackgr, hpoly);      //ставлю белый для черного торца
                }

                if (sgnBox < 10)
                {
                    SolidBrush sBrush = brColor[sgnBox];
                    g.FillRectangle(sBrush, ixx, iy, wbackgr, hpoly);
                }

                Pen bPen = new System.Drawing.Pen(System.Drawing.Color.Gray, 1);

				// nItem[nd] is the item code looked up in fitemPoly, and 0 means no pattern. Only
				// the numitm 0 result is drawn, as a single copy (npw 1) of a pattern itype px
				// wide.
				if(ncol != 0)
				{
					npw = 0;
                    BorderPointMerger.SelItemPoly(fitemPoly, ncol, out numitm, out itype, out tPar,
                                        out tSide, ixp, iyp, nColItem, out s1, out kitm);
					
					if(numitm== 0)
					{
						npw = 1;
						// просто центрирую
						int del1 = (wbackgr - npw * itype) / (npw + 1);
						ix1 = ixx;
						for(int kx = 1; kx <= npw; kx++)
						{
                            ix1 += del1;

							for(int jk=1; jk <= tSide; jk++)
							{
								// SelItemPoly fills ixp/iyp with the offsets of dots 1..tSide, and
								// nColItem gives each dot's brColor index. ix is reused here, but
								// it is reloaded from xRect at the next row.
								ix = ix1 + ixp[jk];	iy1 = iy + iyp[jk];

								kitm = nColItem[jk];

                                SolidBrush s1Brush = brColor[kitm];

								// idx1 is zeroed, so only the vertical centring takes effect. ix0
								// = (hpoly - tPar)/2, so hpoly 20 and tPar 10 shift the dots down
								// 5 px.
								idx1 = (wbackgr - itype)/ 2;	ix0 = (hpoly - tPar) / 2;
								idx1 =0;
								g.FillRectangle(s1Brush, ix+idx1, iy1+ix0, 1, 1);
							}
                            ix1 += itype;
						}
					}
				}
			}
		}
        //--------------------------
		//-------------------------
        public void LoadWell(string fileWell, string datName, out int kWell,
                                string[] listWell, double[] xHole, double[] yHole,
                                double[] zHole, ref string wellName, ref double xWell,
                                ref double yWell, ref double zWell, ref double subSoil,
                                ref int kLayer, int[] nLayer, double[] hLayer)
        {
            //    datName - выбранная для построения скважина
            //    listWell - массив всех скважин
            //    wellName - выбранная для построения скважина
            //    xWell - выбранная для построения скважина : x
            //    yWell - выбранная для построения скважина : y
            //    zWell - выбранная для построения скважина : z
            //    subSoil - выбранная для построения скважина : 
            //    kLayer - выбранная для построения скважина : количество статик
            //    nLayer - выбранная для построения скважина : код статик
            //    hLayer - выбранная для построения скважина : высота статик

            int kk = 0;
            // Reads the well file in one of two modes. With datName empty, it lists every named
            // record into listWell and xHole/yHole/zHole from index 1, with the count in kWell.
            // Otherwise it stops at the first record named datName and leaves its values in the
            // ref parameters and nLayer/hLayer. A missing file leaves every number zero and
            // wellName unchanged.
            kWell = 0; xWell = 0;  yWell = 0; zWell = 0; 
            subSoil = 0; kLayer = 0;
            if (File.Exists(fileWell))
            {
                // The finally block closes both streams even though the read loop normally ends by
                // exception.
                FileStream rf = new FileStream(fileWell, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(rf);

                try
                {
                    int j;
                    // ReadString never yields null, so the loop ends when reading past the last
                    // record throws and the catch absorbs it. wellName then keeps the last name
                    // read.
                    while ((wellName = br.ReadString()) != null)
                    {
                        xWell = br.ReadDouble();
                        yWell = br.ReadDouble();
                        zWell = br.ReadDouble();
                        subSoil = br.ReadDouble();
                        kLayer = br.ReadInt32();
                        for (j = 1; j <= kLayer; j++)
                        {
                            nLayer[j] = br.ReadInt32();
                            hLayer[j] = br.ReadDouble();
                        }

                        // Records with an empty name are skipped when listing.
                        if (datName == "" && wellName != "")
                        {
                            kWell = kWell + 1;
                            listWell[kWell] = wellName;
                            xHole[kWell] = xWell;
                            yHole[kWell] = yWell;
                            zHole[kWell] = zWell;
                        }
                        else
                        {
                            if (datName != "" && datName == wellName)
                            {
                                kk++;
                                break;
                            }
                        }
                    }
                }

                catch (System.Exception excpt)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }

                finally
                {
                    rf.Close();
                    br.Close();
                }

            }
            // kk counts only a name match. So in listing mode, or when no record matches, kLayer
            // comes back as 0, while nLayer/hLayer and the coordinates hold the last record read.
            if (kk == 0)
            {
                kLayer = 0;
            }

        }

        //----------------------------
        public void WellDelete(int nOrder, int[] nLayer, double[] hLayer)
        {
            // Removes the nOrder-th record (counting from 1) from the file named by the fileWell
            // member, using the fileAdd member as scratch. One pass counts the records, a second
            // copies every other record to fileAdd, and a third rebuilds fileWell from fileAdd.
            // nLayer and hLayer serve as buffers and end holding a record's layers.
            int k = 0, kd=0, kLayer;
            string wellName;			
			double xw, yw, zw, soil;

            if (File.Exists(fileWell))
            {
                FileStream rf = new FileStream(fileWell, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(rf);

                try
                {
					int j;
                    while ((wellName = br.ReadString()) != null)
                    {
                        xw = br.ReadDouble();
                        yw = br.ReadDouble();
                        zw = br.ReadDouble();
                        soil = br.ReadDouble();
                        kLayer = br.ReadInt32();
                        for (j = 1; j <= kLayer; j++)
                        {
                            nLayer[j] = br.ReadInt32();
                            hLayer[j] = br.ReadDouble();
                        }                        
                        // kd grows only after a record's layers are fully read, so a record cut
                        // off by end of file is not counted.
                        kd = kd + 1;
                       
                    }
                }

                catch (System.Exception excpt)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }

                finally
                {
                    br.Close();
                    rf.Close();
                }

				if(kd < 2) // одну запись не переписываем
				{
					if(File.Exists(fileWell))
					{
						File.Delete(fileWell);
					}

					return;
				}
				// kd is reused to count the records actually written to fileAdd.
				kd = 0;


				if(File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}
				FileStream cf = new FileStream(fileAdd, FileMode.CreateNew);
				BinaryWriter cw = new BinaryWriter(cf);

                FileStream rf1 = new FileStream(fileWell, FileMode.Open, FileAccess.Read);
                BinaryReader br1 = new BinaryReader(rf1);

				//----------------------
                try
                {
					int j;
                    while ((wellName = br1.ReadString()) != null)
                    {
                        xw = br1.ReadDouble();
                        yw = br1.ReadDouble();
                        zw = br1.ReadDouble();
                        soil = br1.ReadDouble();
                        kLayer = br1.ReadInt32();
                        for (j = 1; j <= kLayer; j++)
                        {
                            nLayer[j] = br1.ReadInt32();
                            hLayer[j] = br1.ReadDouble();
                        }

						k = k + 1;
						// An nOrder outside 1..record count copies every record, so the rebuilt
						// file matches the original.
						if(k != nOrder)
						{
						    kd = kd +1;
							cw.Write(wellName);
							cw.Write(xw);
							cw.Write(yw);
							cw.Write(zw);
							cw.Write(soil);
							cw.Write(kLayer);
							for(j=1; j <= kLayer; j++)
							{
								cw.Write(nLayer[j]);
								cw.Write(hLayer[j]);
							}
						}
                    }
                }

                catch (System.Exception excpt)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }

                finally
                {
					rf1.Close();
					br1.Close();
                    cw.Close();
					cf.Close();
                }


				// The rebuild reads exactly kd records with a counted loop, so it does not rely on
				// an end-of-file exception. fileAdd is left on disk afterwards.
				if(kd > 0)
				{
					if(File.Exists(fileWell))
					{
						File.Delete(fileWell);
					}

                    FileStream dfile = new FileStream(fileWell, FileMode.CreateNew);
                    BinaryWriter dwrt = new BinaryWriter(dfile);

                    FileStream rfile = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader rdr = new BinaryReader(rfile);

                    //----------------------
                    int j;
					for(int i=1; i <= kd; i++)
					{
                        wellName = rdr.ReadString();                       
                        xw = rdr.ReadDouble();
                        yw = rdr.ReadDouble();
                        zw = rdr.ReadDouble();
                        soil = rdr.ReadDouble();
                        kLayer = rdr.ReadInt32();
                        for (j = 1; j <= kLayer; j++)
                        {
                            nLayer[j] = rdr.ReadInt32();
                            hLayer[j] = rdr.ReadDouble();
                        }

                        dwrt.Write(wellName);
						dwrt.Write(xw);
						dwrt.Write(yw);
						dwrt.Write(zw);
						dwrt.Write(soil);
						dwrt.Write(kLayer);
						for(j=1; j <= kLayer; j++)
						{
							dwrt.Write(nLayer[j]);
							dwrt.Write(hLayer[j]);
						}
					}

                    rfile.Close();
                    rdr.Close();
                    dwrt.Close();
					dfile.Close();
				}

            }
        }

		/// <summary>
		/// Stores a well in the archive by position. Every archived record whose x,y lies within
		/// toler of (xWell, yWell) is replaced by the new well's record, and if none lies that
		/// close the new record is appended. Names are not compared. Replacement goes through
		/// fileAdd and a full rebuild of fArchive. A missing archive is created holding only the
		/// new record.
		/// </summary>
		public void ArchiveFill(string fArchive, string fileAdd, string wellName,
									double xWell, double yWell, double zWell,
									double subSoil, int kLayer, int[] nLayer, 
									double[] hLayer, int[] nDop, double[] hDop, double toler)
		{
            string wName = "";
            // Any tolerance below 1 becomes 2.
            if (toler < 1) toler = 2;

            if (File.Exists(fArchive))
            {
                double wx, wy, wz, wsoil, dx, dy, rr;
                int kLayarch, i, k;
                
                // k ends as the 1-based position of the last record within tolerance, and 0 means
                // none matched.
                int kWell = k = 0;
				if(File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}
				FileStream bf2 = new FileStream(fileAdd, FileMode.CreateNew);
				BinaryWriter bw2 = new BinaryWriter(bf2);

                FileStream rf = new FileStream(fArchive, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(rf);
             
                try
                {
					while ((wName = br.ReadString()) != null)
					{
						kWell = kWell + 1;
		                wx = br.ReadDouble();
                        wy = br.ReadDouble();
                        wz = br.ReadDouble();
                        wsoil = br.ReadDouble();
                        kLayarch = br.ReadInt32();
						if(kLayarch > 0)
						{
							for(i=1; i <= kLayarch; i++)
							{
								nDop[i] = br.ReadInt32();
								hDop[i] = br.ReadDouble();
							}
						}

						// Example with toler 2 and the new well at (100, 100): a well at (101,
						// 101) has rr≈1.41 and is replaced, while one at (102, 101) has rr≈2.24
						// and is kept. Several records within tolerance each become a copy of the
						// new well.
						dx = wx - xWell; dy = wy - yWell;
						rr = Math.Sqrt(dx*dx + dy*dy);
						if(rr <= toler)
						{
							k=kWell;
							bw2.Write(wellName);
							bw2.Write(xWell);
							bw2.Write(yWell);
							bw2.Write(zWell);
							bw2.Write(subSoil);
							bw2.Write(kLayer);
							if(kLayer > 0)
							{
								for(i=1; i <= kLayer; i++)
								{
									bw2.Write(nLayer[i]);
									bw2.Write(hLayer[i]);
								}
							}
						}
						else
						{
							bw2.Write(wName);
							bw2.Write(wx);
							bw2.Write(wy);
							bw2.Write(wz);
							bw2.Write(wsoil);
							bw2.Write(kLayarch);
							if(kLayarch > 0)
							{
								for(i=1; i <= kLayarch; i++)
								{
									bw2.Write(nDop[i]);
									bw2.Write(hDop[i]);
								}
							}
						}
					}
                }

                catch (System.Exception excpt)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }

                br.Close();
                rf.Close();
                bw2.Close();
				bf2.Close();

				// With no match, the scratch copy goes unused and the new record is appended to
				// the end of the archive.
				if(k==0)
				{
                    FileStream bf1 = new FileStream(fArchive, FileMode.Append, FileAccess.Write);
                    BinaryWriter bw1 = new BinaryWriter(bf1);
                    try
                    {
                        bw1.Write(wellName);
                        bw1.Write(xWell);
                        bw1.Write(yWell);
                        bw1.Write(zWell);
                        bw1.Write(subSoil);
                        bw1.Write(kLayer);
                        if (kLayer > 0)
                        {
                            for (i = 1; i <= kLayer; i++)
                            {
                                bw1.Write(nLayer[i]);
                                bw1.Write(hLayer[i]);
                            }
                        }
                    }

                    catch (System.Exception excpt)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }

                    bf1.Close();
						bw1.Close();
				}

				// On a match, fArchive is deleted and rebuilt from fileAdd record by record. The
				// caller's nLayer and hLayer arrays are the buffers here, so they end holding the
				// last copied record's layers.
				if(k > 0)
				{
					if(File.Exists(fArchive))
					{
						File.Delete(fArchive);
					}
                    FileStream bf = new FileStream(fArchive, FileMode.CreateNew);
                    BinaryWriter bw = new BinaryWriter(bf);
                    FileStream tf = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader tr = new BinaryReader(tf);
                 
					try
					{
						while ((wellName = tr.ReadString()) != null)
						{
							wx = tr.ReadDouble();
							wy = tr.ReadDouble();
							wz = tr.ReadDouble();
							wsoil = tr.ReadDouble();
							kLayer = tr.ReadInt32();
							if(kLayer > 0)
							{
								for(i=1; i <= kLayer; i++)
								{
									nLayer[i] = tr.ReadInt32();
									hLayer[i] = tr.ReadDouble();
								}
							}
							bw.Write(wellName);
							bw.Write(wx);
							bw.Write(wy);
							bw.Write(wz);
							bw.Write(wsoil);
							bw.Write(kLayer);
							if(kLayer > 0)
							{
								for(i=1; i <= kLayer; i++)
								{
									bw.Write(nLayer[i]);
									bw.Write(hLayer[i]);
								}
							}
						}
					}

                    catch (System.Exception excpt)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }

                    tr.Close();
                    tf.Close();
                            bw.Close();
                    bf.Close();
				}
            }

            // The branches above always leave fArchive in place. So this block creates a
            // one-record archive only when the file did not exist on entry.
            if (!File.Exists(fArchive))
            {
                FileStream af = new FileStream(fArchive, FileMode.CreateNew);
                BinaryWriter aw = new BinaryWriter(af);

                try
                {
                    aw.Write(wellName);
                    aw.Write(xWell);
                    aw.Write(yWell);
                    aw.Write(zWell);
                    aw.Write(subSoil);
                    aw.Write(kLayer);
                    for (int i = 1; i <= kLayer; i++)
                    {
                        aw.Write(nLayer[i]);
                        aw.Write(hLayer[i]);
                    }
                }

                catch (System.Exception excpt)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }

                af.Close();
                aw.Close();
            }
		}

		/// <summary>
		/// Works like LoadWell, but on the archive and also returns the fourth value (into watHole
		/// or wWell). With datName empty, it lists every named record from index 1 with the count
		/// in kWell; otherwise it stops at the first record named datName. kLayer, nLayer and
		/// hLayer are not reset on a miss, so they then describe the last record read.
		/// </summary>
		public void ArchiveLoad(string fArchive,string datName, out int kWell, 
									string[] nameHole, double[] xHole, double[] yHole, 
									double[] zHole, double[] watHole, out string nameWell,
									out double xWell, out double yWell, out double zWell,
									out double wWell, out int kLayer, int[] nLayer, 
									double[] hLayer)
		{
            string w = "";
            // These defaults are what callers get when the file is missing or no record matches.
            kWell = 0; kLayer = 0; nameWell = "";
            xWell = 0; yWell = 0; zWell = 0; wWell = 0; 
			double xx, yy, zz, ww;
			int i;    

            if (File.Exists(fArchive))
            {
                FileStream rf = new FileStream(fArchive, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(rf);

                try
                {
                    while ((w = br.ReadString()) != null)
					{
	                    xx = br.ReadDouble();
    	                yy = br.ReadDouble();
        	            zz = br.ReadDouble();
            	        ww = br.ReadDouble();
						kLayer = br.ReadInt32();
						if(kLayer > 0)
						{
							for(i=1; i <= kLayer; i++)
							{
								nLayer[i] = br.ReadInt32();
								hLayer[i] = br.ReadDouble();
							}
						}

						if(datName == "" && w != "")
						{
							kWell = kWell + 1;
							nameHole[kWell] = w;
							xHole[kWell] = xx;
							yHole[kWell] = yy;
							zHole[kWell] = zz;
							watHole[kWell] = ww;
						}

						else
						{
							if(datName != "" && datName == w)
							{
								nameWell = datName;
								xWell = xx;
								yWell = yy;
								zWell = zz;
								wWell = ww;
								break;
							}
						}
					}
				}

                catch (System.Exception excpt)
                {
                    Console.WriteLine("The Read operation failed as expected.");
                }
                br.Close();
                rf.Close();
			}
		}

        //-----------------

        public void ArchWellDell(int iParam, string fArchive, string fileAdd, double xSel, double ySel, 
                                        int[] nDop, double[] hDop, ref int nRec, 
                                        out string nameWell, out double xWell, out double yWell, out double zWell,
                                        out double subSoil, out int kLayer, int[] nLayer, double[] hLayer)
        {
            // iParam 1 finds the archived record nearest to (xSel, ySel) and returns its values,
            // with its 1-based position in nRec (0 if the archive is missing or empty). iParam 2
            // removes record nRec by copying every other record to fileAdd and rebuilding fArchive
            // from that copy. So a call with 1 must come before the call with 2 for nRec to name
            // the intended record.
            string w = ""; kLayer = 0; 
            nameWell = "";
            xWell = 0; yWell = 0; zWell = 0; subSoil = 0;
            double xx, yy, zz, ss, ax, ay, rx, rr;  int kArch, i, k;
                //---------------------------
                // Arch: 1 - ищем запись, 2- удаляем со сдвигом выше
                if (iParam == 1 && File.Exists(fArchive))
                {
                    k = 0;
                    // rx starts at 9999999, so the first record closer than that becomes the
                    // candidate. Ties keep the earlier record because the test is strict. Example:
                    // selecting (0, 0) against records at (3, 4) and (0, 6) gives rr 5 and 6, so
                    // nRec is 1.
                    rx = 9999999;
                    nRec = 0;
                    FileStream rf1 = new FileStream(fArchive, FileMode.Open, FileAccess.Read);
                    BinaryReader br1 = new BinaryReader(rf1);

                    try
                    {
                        while ((w = br1.ReadString()) != null)
                        {
                            k = k + 1;
                            xx = br1.ReadDouble();
                            yy = br1.ReadDouble();
                            zz = br1.ReadDouble();
                            ss = br1.ReadDouble();
                            kArch = br1.ReadInt32();
                            if (kArch > 0)
                            {
                                for (int ie = 1; ie <= kArch; ie++)
                                {
                                    nDop[ie] = br1.ReadInt32();
                                    hDop[ie] = br1.ReadDouble();
                                }
                            }
                            ax = xSel - xx; ay = ySel - yy;
                            rr = Math.Sqrt(ax * ax + ay * ay);

                            if (rx > rr)
                            {
                                rx = rr; 
                                nRec = k;                                
                                nameWell = w; 
                                xWell = xx;
                                yWell = yy;
                                zWell = zz;
                                subSoil = ss;
                                kLayer = kArch;
                                if (kArch > 0)
                                {
                                    for (int ie = 1; ie <= kArch; ie++)
                                    {
                                        nLayer[ie] = nDop[ie];
                                        hLayer[ie] = hDop[ie];
                                    }
                                }                                
                            }                   
                        }                        
                    }
                    catch (System.Exception excpt)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }
                    br1.Close();
                    rf1.Close();
                }

                if (iParam == 2)
                {
                    // 2- удаляем со сдвигом выше
                    if (nRec == 0) return;

                    if (File.Exists(fArchive))
                    {
                        k = 0;
                        //-------------------------
                        // с удалением записи

                        if(File.Exists(fileAdd))
				        {
					        File.Delete(fileAdd);
				        }
				        FileStream bf2 = new FileStream(fileAdd, FileMode.CreateNew);
				        BinaryWriter bw2 = new BinaryWriter(bf2);

                        FileStream rf = new FileStream(fArchive, FileMode.Open, FileAccess.Read);
                        BinaryReader br = new BinaryReader(rf);

                        try
                        {
					        while ((w = br.ReadString()) != null)
					        {
						        k = k + 1;
		                        xx = br.ReadDouble();
                                yy = br.ReadDouble();
                                zz = br.ReadDouble();
                                ss = br.ReadDouble();
       
						        kArch = br.ReadInt32();
						        if(kArch > 0)
						        {
							        for(i=1; i <= kArch; i++)
							        {
								        nDop[i] = br.ReadInt32();
								        hDop[i] = br.ReadDouble();
							        }
						        }

						        if(k != nRec)
						        {
							        bw2.Write(w);
							        bw2.Write(xx);
							        bw2.Write(yy);
							        bw2.Write(zz);
							        bw2.Write(ss);
							        bw2.Write(kArch);
							        if(kArch > 0)
							        {
								        for(i=1; i <= kArch; i++)
								        {
									        bw2.Write(nDop[i]);
									        bw2.Write(hDop[i]);
								        }
							        }
						        }
					        }
                        }

                        catch (System.Exception excpt)
                        {
                            Console.WriteLine("The Read operation failed as expected.");
                        }

                        br.Close();
                        rf.Close();
                        bw2.Close();
				        bf2.Close();
                    }

			        // fArchive is deleted and rebuilt from fileAdd. The out parameters are the
			        // buffers for this copy, so they end holding the last record written. nRec is
			        // not cleared, so another call with 2 would remove the record that moved into
			        // that position.
			        if(File.Exists(fArchive))
			        {
				        File.Delete(fArchive);
			        }

                    FileStream bf = new FileStream(fArchive, FileMode.CreateNew);
                    BinaryWriter bw = new BinaryWriter(bf);
                    FileStream tf = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                    BinaryReader tr = new BinaryReader(tf);
                 
			        try
			        {
				        while ((nameWell = tr.ReadString()) != null)
				        {
					        xWell = tr.ReadDouble();
					        yWell = tr.ReadDouble();
					        zWell = tr.ReadDouble();
					        subSoil = tr.ReadDouble();
					        kLayer = tr.ReadInt32();
					        if(kLayer > 0)
					        {
						        for(i=1; i <= kLayer; i++)
						        {
							        nLayer[i] = tr.ReadInt32();
							        hLayer[i] = tr.ReadDouble();
						        }
					        }
					        bw.Write(nameWell);
					        bw.Write(xWell);
					        bw.Write(yWell);
					        bw.Write(zWell);
					        bw.Write(subSoil);
					        bw.Write(kLayer);
					        if(kLayer > 0)
					        {
						        for(i=1; i <= kLayer; i++)
						        {
							        bw.Write(nLayer[i]);
							        bw.Write(hLayer[i]);
						        }
					        }
				        }
			        }

                    catch (System.Exception excpt)
                    {
                        Console.WriteLine("The Read operation failed as expected.");
                    }

                    tr.Close();
                    tf.Close();
                    bw.Close();
                    bf.Close();
                }
        }
	}
 }
