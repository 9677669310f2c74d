/*
 * Reads well descriptions from a user-chosen text file, draws one layered column with fill
 * patterns and mixture symbols onto a print page, and saves or loads several binary files: column
 * data, line symbols, the lines in flineTopo, side polygons, item patterns and text entries. All
 * arrays are filled from index 1, and counts come back through out or ref parameters or fields.
 * Each binary reader expects fields in exactly the order its matching writer uses. PrintColonka
 * takes layer codes, thicknesses and mixture entries in the same 1-based form that KeepLoadColonka
 * saves and restores, and gets pattern geometry from BorderPointMerger.SelItemProf.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;

namespace MyProfile
{
  public partial class MyClass
	{
	  /// <summary>
	  /// Parses the chosen file as well blocks: a header line of three tokens (name, then values
	  /// for xWell and yWell), a line of two tokens (values for zWell and sWell), two-token layer
	  /// lines (layer number, thickness), and a closing one-token line. Tokens come back from
	  /// ShareString in rez from index 1. Layers of all wells go one after another into
	  /// nLayer/hLayer, and kw1/kw2 give each well's first and last layer index. iCond is 0 on
	  /// success, -1 after any bad line or a full array, and -99 when the dialog is cancelled.
	  /// </summary>
	  public void WellFileInput(out int kWell, string[] nameWell, double[] xWell, 
	          double[] yWell, double[] zWell, double[] sWell, int[] kw1, int[] kw2, 
	          int[] kw, int[] nLayer, double[] hLayer, out int iCond)
	  {
      char[] charseparators = new char[] {' ', ',', '\t'};
	    string[] rez;
	    int maxSymb = 50,n,nl,kwLay;
	    string pusStr="";
	    iCond = 0; kWell =0;
	    int i,iChk,kn1,kn2,nol;
	    string nwell, kerr;
	    double x11,y11, z11, s12,h12;
	    int nMax = 999999;
	    // nMax is passed by reference to BorderPointMerger together with the layer arrays. The
	    // result, less 10, is the limit on the layer index nol, checked before each store.
	    BorderPointMerger.intArray(nLayer,ref nMax); 
	    BorderPointMerger.doubleArray(hLayer,ref nMax); 
	    nMax = nMax-10;
	    
	    // Gathers the file line numbers of all bad lines for the warning shown after the loop.
	    string noErrorLine = "Lines Number with error: ";
	    
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Title = "Input Wells' File";
			openFileDialog1.Filter = "All files (*.*)|*.*";
			string ofile = ""; openFileDialog1.FileName = ofile;
			openFileDialog1.FilterIndex = 2;
			openFileDialog1.RestoreDirectory = true;
			// Cancelling leaves every count at zero and sets iCond to -99.
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
	    {Stream st0 = openFileDialog1.OpenFile();
	     if(st0 != null)
	    {Cursor.Current = Cursors.WaitCursor;	
	     ofile = openFileDialog1.FileName;
	     using(StreamReader srf = new StreamReader(st0)){
		   // n counts every file line for error messages, kn1 is the position inside the current
		   // well block (1 header, 2 second line, 3 and up layers), and kn2 counts bad lines.
		   n = 0; iChk = 0; nwell = " ";
		   kn2 = 0; x11 = 0; y11 = 0; z11 = 0; s12 = 0; h12 = 0;
		   nol = 0; kn1= 0; kwLay = 0; i = 0;
		   while((pusStr = srf.ReadLine()) != null)
			 {
	      n++; kn1++;
	      if(kn1 == 1)
	        {BorderPointMerger.ShareString(pusStr,maxSymb,charseparators,out i,out rez);
	         // Blank lines give no tokens and are skipped without advancing the block position, so
	         // they may appear anywhere.
	         if(i == 0 && kn1 > 0)
	           {kn1--;continue;}
	         // A header with fewer than three tokens is logged. Any count other than three skips
	         // the line, but kn1 stays at 1, so the next line is still taken as the block's second
	         // line.
	         if(i < 3)
	            {kn2++;kerr = System.Convert.ToString(n);
	             noErrorLine = noErrorLine + kerr + ",";
	             // More than ten bad lines stop reading. The same check follows every error below.
	             if(kn2 > 10){iCond = -99; break;}
	            }   
	         if(i != 3)continue;
	         nwell = rez[1];
	         // CheckText parses the token into x11 and sets iChk negative when parsing fails. A
	         // failure only logs the line; the well is still built from whatever was returned.
	         BorderPointMerger.CheckText(rez[2],out x11, out iChk);
	         if(iChk < 0)
	            {kn2++;kerr = System.Convert.ToString(n);
	             noErrorLine = noErrorLine + kerr + ",";
	             if(kn2 > 10){iCond = -99; break;}
	            }   
	         BorderPointMerger.CheckText(rez[3],out y11, out iChk);
	         if(iChk < 0)
	            {kn2++;kerr = System.Convert.ToString(n);
	             noErrorLine = noErrorLine + kerr + ",";
	             if(kn2 > 10){iCond = -99; break;}
	            }   
	        }
	       if(kn1 == 2)
	        {BorderPointMerger.ShareString(pusStr,maxSymb,charseparators,out i,out rez);
	         if(i == 0 && kn1 > 0)
	           {kn1--;continue;}
	         // Here only a single token is logged; three or more tokens skip the line without
	         // being logged.
	         if(i == 1)
	           {kn2++;kerr = System.Convert.ToString(n);
	             noErrorLine = noErrorLine + kerr + ",";
	             if(kn2 > 10){iCond = -99; break;}
	            }   
	         if(i != 2)continue;
	         BorderPointMerger.CheckText(rez[1],out z11, out iChk);
	         if(iChk < 0)
	            {kn2++;kerr = System.Convert.ToString(n);
	             noErrorLine = noErrorLine + kerr + ",";
	             if(kn2 > 10){iCond = -99; break;}
	            }   
	         BorderPointMerger.CheckText(rez[2],out s12, out iChk);
	         if(iChk < 0)
	            {kn2++;kerr = System.Convert.ToString(n);
	             noErrorLine = noErrorLine + kerr + ",";
	             if(kn2 > 10){iCond = -99; break;}
	            }   
	        }
		    
		    // From the third line of a block on, two tokens form a layer and a single token closes
		    // the well.
		    if(kn1 > 2)
		      {BorderPointMerger.ShareString(pusStr,maxSymb,charseparators,out i,out rez);
		       if(i == 2)
		         {nl = 0;
		          // This call only validates the first token, since h12 is overwritten by the
		          // thickness below. The layer number itself comes from int.TryParse, which gives
		          // 0 if the token is not an integer.
		          BorderPointMerger.CheckText(rez[1],out h12, out iChk);
		          if(iChk < 0)
		            {kn2++;kerr = System.Convert.ToString(n);
		             noErrorLine = noErrorLine + kerr + ",";
		             if(kn2 > 10){iCond = -99; break;}
		            }
		          int.TryParse(rez[1], out nl);
		          BorderPointMerger.CheckText(rez[2],out h12, out iChk);
		          if(iChk < 0)
		            {kn2++;kerr = System.Convert.ToString(n);
		             noErrorLine = noErrorLine + kerr + ",";
		             if(kn2 > 10){iCond = -99; break;}
		            }
		          // Passing the limit ends the whole read with iCond -1, and the kw1/kw2 ranges
		          // are then not built.
		          if(nol > nMax)
        	    {System.Windows.Forms.
        	    MessageBox.Show("Index array WellFileInput");iCond = -1;return;}			          
		          kwLay++;
		           nol++;
			         // nol is never reset between wells, so the layers of all wells share one
			         // running index starting at 1.
			         nLayer[nol] = nl;
			         hLayer[nol] = h12;
			        }
			       if(i == 0 && kn1 > 0)
			         {kn1--; continue;}
			        else
			       	{if(i == 1 && kwLay > 0)
				         {
				         kWell++;nameWell[kWell] = nwell;
				         xWell[kWell] = x11; yWell[kWell] = y11;zWell[kWell] = z11;sWell[kWell] = s12;
				         kw[kWell] = kwLay; 
				         kn1 = 0;
				         kwLay = 0;
				         }
			        
			         continue;}
		      }
				
			  }
			 // Turns per-well layer counts into index ranges. With kw = 3 and 2, well 1 covers
			 // layers 1..3 and well 2 covers layers 4..5.
			 kw1[1] = 1; kw2[1] = kw[1];
		   if(kWell > 1)
		       {for(int j=2;j<=kWell;j++)
		        {kw1[j] = kw2[j-1] + 1;
		         kw2[j] = kw2[j-1] + kw[j];}
		       }    
		 // Any logged line makes the result -1. This also replaces the -99 set when more than ten
		 // errors stopped the loop.
		 if(kn2 > 0)
		     {System.Windows.Forms.MessageBox.Show(noErrorLine, "WellFileInput",  
		      MessageBoxButtons.OK, MessageBoxIcon.Warning); 
		      iCond = -1;return;}
		 }
		 
		  }
		 }else{iCond = -99;}
		}
		
	  /// <summary>
	  /// Draws a header box in which each layer's width is proportional to its thickness, fills
	  /// each layer with a tiled pattern chosen from the symbol tables, places mixture symbols
	  /// inside their layers, and draws a grid of horizontal bands with depth labels below the box.
	  /// Page sizes are fixed lengths divided by sPixInch. n1Layer and h1Layer are overwritten as
	  /// working output: cumulative depths and their x positions.
	  /// </summary>
	  public void PrintColonka(PrintPageEventArgs e,
	  int ixBeg, int iyBeg,	int ixPixel, int iyPixel, 
	  double sPixInch, double xSelect, double ySelect,
	  int kLayerCol, int[] nLayerCol, double[] hLayerCol,
	  int kMixter, int[] nitMixt, double[] yhMixt, double[] ykMixt,
	  int[] n1Layer, double[] h1Layer,
	  int kProfSymb, string[] sProfSymb, int[] nprSign1,int[] nprSign2, int[] nprItem, int[] nColItem,
	  double[] kOneProf, int[] ixSqu, int[] iySqu,
	  SolidBrush[] brColor, Pen[] pnColor)
	  {Graphics g = e.Graphics;
	   string s1, s2;
	   int n1,n2,n3,n4,n5,n6,n7,n8,n9,impix,n10,n11,n12,n13,n14, n17,n18,n19,n21,n22,n23,n24,n25,n26,n27,n28,n29,n30;
	   double[] px = new double[10];
	   double[] py = new double[10];
	   double xx1,yy1,xx2,yy2,xx4, yy4;
	   int vP;
	   int[] vP0 = new int[20];
	   Pen pn0 = new Pen(Color.Black, 1);
	   SolidBrush br0 = new SolidBrush(Color.Black);
	   SolidBrush br2 = new SolidBrush(Color.Blue);
	   n8 = System.Convert.ToInt32(3/sPixInch);
	   Font dFont = new Font( "Arial", n8);

	   SolidBrush br1 = brColor[1];
	   xx2 = 20;
	   yy2 = 30;
	   // The box is ixPixel minus 20/sPixInch wide and 30/sPixInch tall. With sPixInch 0.1 that is
	   // ixPixel-200 by 300.
	   n11 = System.Convert.ToInt32(xx2/sPixInch);
	   n12 = System.Convert.ToInt32(yy2/sPixInch);
	   n1 = ixPixel- n11; n2 = n12;
	   n4 = System.Convert.ToInt32(xSelect);
	   n5 = System.Convert.ToInt32(ySelect);
	   // The two rounded coordinates are joined with no separator between them.
	   s1 = "Name: " + string.Format("{0}",n4) + string.Format("{0}",n5);
	   n13 = System.Convert.ToInt32(3 /sPixInch);
	   n14 = System.Convert.ToInt32(3.2/sPixInch);
	   g.DrawRectangle(pn0,ixBeg,iyBeg,n1,n2);
	    n3 = ixBeg + n1+2*n13; n4 = iyBeg;
	   // The header labels are turned 90 degrees and stacked to the right of the box.
	   BorderPointMerger.RotTextPrevPrint(e,s1,n3,n4,n13,90,br0,0);
	   s1 = string.Format("X = {0:F2}",xSelect);
	   n3 = ixBeg + n1 + 5*n13;
	   BorderPointMerger.RotTextPrevPrint(e,s1,n3,n4,n13,90,br0,0);
	   s1 = string.Format("Y = {0:F2}",ySelect);
	   n3 = ixBeg + n1 + 3*n13 + n13/2;
	   BorderPointMerger.RotTextPrevPrint(e,s1,n3,n4,n13,90,br0,0);
	   
	   n29 = iyBeg + n12 + 7*n14;
	   BorderPointMerger.RotTextPrevPrint(e,"Description",n3+n14,n29,n13+n13/2,90,br0,0);
	   
	   // h1Layer gets cumulative depth from index 1, so impix ends at kLayerCol+1. For example,
	   // thicknesses 2 and 3 give 0, 2, 5 with impix 3.
	   impix = 1;
	   h1Layer[impix] = 0;
	   xx1 = 0;
	   for(int j=1;j<=kLayerCol;j++)
	        {xx1 = xx1 + hLayerCol[j];
	        impix++;
	        h1Layer[impix] = xx1;}
	   n5 =  ixBeg;
	   n3 = ixBeg + ixPixel;
	   // Below the box come a top rule, a second rule 20 text heights lower, then five equal bands
	   // down to 10 units above the bottom of the area. n29 and n30 keep the grid's top and bottom
	   // for the vertical lines.
	   n6 = n7 = iyBeg + n12 + 5*n14;
	   n29 = n6;
	   n30 = iyBeg + iyPixel - 10;
	   g.DrawLine(pn0,n5,n6,n3,n7);
	   n6 = n6 + 20*n13; n7 = n6;
	   g.DrawLine(pn0,n5,n6,n3,n7);
	   n2 = (n30 - n6)/5;
	   for(int j=1;j<=5;j++)
	     {n6 = n6 + n2;n7 = n6;
	     g.DrawLine(pn0,n5,n6,n3,n7);
	     }
	   g.DrawLine(pn0,n5,n30,n3,n30);
	 	   
	   n2 = System.Convert.ToInt32(n1/h1Layer[impix]);
	 	 for(int j=1;j<=impix;j++)
	 	  {n1Layer[j] = ixBeg+n1-System.Convert.ToInt32(n1*h1Layer[j]/h1Layer[impix]);
	 	   n3 = n1Layer[j];
	 	   // The last boundary lies on the box's left side, which the rectangle already drew, so
	 	   // only the other boundaries get a line inside the box.
	 	   if(j < impix)
	 	     {g.DrawLine(pn0,n3,n4,n3,n4+n12);}
	 	   g.DrawLine(pn0,n3,n29,n3,n30);
	 	   s1 = string.Format("{0:F2}",h1Layer[j]);
	 	   
	 	   BorderPointMerger.RotTextPrevPrint(e,s1, n3+n14/3, n4+n12+n14/2,n14,90, br2,0);
	 	  }
	 	 
	    // Four corners are tested by BorderPointMerger.in_out; px/py repeat the first corner as a
	    // fifth point to close the layer rectangle.
	    n7 = 4; 
	 	 
	    for(int j=2;j<=impix;j++)
	      {px[0] = n1Layer[j-1];
		     py[0] = iyBeg;
		     px[1] = px[0]; 
		     py[1] = iyBeg+n12;
		     px[2] = n1Layer[j];
		     py[2] = py[1];
		     px[3] = px[2];
		     py[3] = py[0];
		     px[4] = px[0];
		     py[4] = py[0];
		     n5 = (n1Layer[j-1]+n1Layer[j])/2+n8/2;
		     n6 = iyBeg+ n12 + 7*n8;
	       yy2 = 0;
	       for(int n=1;n<=kProfSymb;n++)
	          {if(nprSign1[n] != nLayerCol[j-1] & nprSign2[n] != nLayerCol[j-1]){continue;}
	           n3 = nprItem[n];
	           n2 = System.Convert.ToInt32(kOneProf[n]);
	           s1 = sProfSymb[n];
	           if(n3 == 0){continue;}
	           // kOneProf picks a spacing factor from 2.0 (for 0 or 1) down to 0.0 (for 5). Other
	           // values keep the previous factor, which is 0 for a layer's first symbol.
	           if(n2 == 0 || n2 == 1) yy2 = 2.0;
					   if(n2 == 2) yy2 = 1.5;
					   if(n2 == 3) yy2 = 1.0;
					   if(n2 == 4) yy2 = 0.5;
					   if(n2 == 5) yy2 = 0.0;
	           BorderPointMerger.RotTextPrevPrint(e,s1,n5-5,n6-5, n13,90, br0,0);
	           BorderPointMerger.SelItemProf(fitemProf,n3,out n21,out n9,out n10,out n22,ixSqu, iySqu, nColItem, out s2, out n23);
	           // The tile step is the item size times 1 plus the factor, so a size of 10 with
	           // factor 1.5 gives steps of 25.
	           xx1 = n9 + yy2*n9; yy1 = n10 + yy2*n10;
	           n17 = System.Convert.ToInt32(xx1);
	           n18 = System.Convert.ToInt32(yy1);
	           n19 = n1Layer[j]-n17;
	           // These counts give enough tiles to cover the layer's width and a height of
	           // iyBeg+n12 starting at iyBeg. Pixels outside the layer rectangle are dropped by
	           // the in_out test.
	           n24 = (n1Layer[j-1] - n1Layer[j])/n17 + 1;
	           n25 = (iyBeg + n12)/n18+ 1;
	           for(int m=1;m<=n24;m++)
	           {n19 = n19+n17;n26 = iyBeg - n18;
	           for(int m1=1;m1<=n25;m1++)
	           {n26 = n26+n18;
	            for(int m2=1;m2<=n22;m2++)
	            {n27 = n19+n10 - iySqu[m2];
	             n28 = n26+ixSqu[m2];
	             xx4 = n27; yy4 = n28;
	             n29 = BorderPointMerger.in_out(n7, ref px, ref py, xx4, yy4);
	             if(n29 != 0)
	               {n30 = nColItem[m2];
	                SolidBrush br3 = brColor[n30];
	                g.FillRectangle(br3, n27,n28,1,1);}}
	              
	             }
	           }break;
	          }
	     }

	     // The brushes in brColor belong to the caller and are not disposed here.
	     pn0.Dispose(); br0.Dispose(); br2.Dispose(); dFont.Dispose();
	     // With no mixture entries, only the pattern fill is drawn.
	     if(kMixter == 0){return;}
	
	   for(int j=2;j<=impix;j++)
	     {n1 = 0;n2 = 0;n4 = 0;
	      for(int k2=1;k2<=kMixter;k2++)
	            {xx1 = 0.5*(yhMixt[k2]+ykMixt[k2]);
	             n3 = nitMixt[k2];
        	    if(xx1 > h1Layer[j-1] & xx1 < h1Layer[j])
        	       {n1++;vP0[n1] = n3;
        	        BorderPointMerger.SelItemProf(fitemProf,n3,out n21,out n9, out n10,out n22, ixSqu,iySqu, nColItem, out s2, out n23);
		                n4 = n4 + n9;
			              n2 = n2 + n10;
        	       }
        	    }
        	     
         if(n1 != 0) 
		     {if(n1 == 1)
		       {n3 = vP0[1];
		        BorderPointMerger.SelItemProf(fitemProf,n3,out n21,out n9, out n10,out n22, ixSqu,iySqu, nColItem, out s2, out n23);
		        n19 = (n1Layer[j-1]+n1Layer[j])/2;
		        n26 = iyBeg+n12/2-n9/2;
	          for(int m1=1;m1<=n22;m1++)
	             {n27 = n19+n10 - iySqu[m1];
	             n28 = n26+ixSqu[m1];
	             n30 = nColItem[m1];
	             SolidBrush br3 = brColor[n30];
	             g.FillRectangle(br3, n27,n28,1,1);
	             }
		       } 
		     else
		          {n27 = n1Layer[j-1]-n1Layer[j];
		        // Several entries are drawn only if their widths fit, with the free width split
		        // into n1+1 equal gaps. For example, a width of 100 with two items 20 wide gives
		        // gaps of 20, so the items go at 40 and 80 from n1Layer[j].
		        if(n27 > n2)
		        {vP = (n27-n2)/(n1+1);
		          n5 = n1Layer[j];
		         for(int j1=1;j1<=n1;j1++)
		         {n3 = vP0[j1];
		          BorderPointMerger.SelItemProf(fitemProf,n3,out n21,out n9, out n10,out n22, ixSqu,iySqu, nColItem, out s2, out n23);
		          n19 = n5 + j1*(vP+n10);
		          // Stops once a position passes the layer's other boundary.
		          if(n19 > n1Layer[j-1]){break;}
		          n26 = iyBeg+n12/2-n9/2;
	            for(int m1=1;m1<=n22;m1++)
	             {n27 = n19-iySqu[m1];
	             n28 = n26+ixSqu[m1];
	             n30 = nColItem[m1];
	             SolidBrush br3 = brColor[n30];
	             g.FillRectangle(br3, n27,n28,1,1);
	             }
		         }
		          }
		       } 
				   }
			}	     
	  }
	       
	  /// <summary>
	  /// iParam 1 writes the selected point, the layers and the mixture entries to ftmpPoly in a
	  /// fixed binary order, and iParam 2 reads them back in the same order. A change on one side
	  /// must be made on the other.
	  /// </summary>
	  public void KeepLoadColonka(string ftmpPoly,
	   int iParam,
       ref double xSelect, ref double ySelect, 
	   ref int kLayerCol, int[] nLayerCol, double[] hLayerCol,
 	   ref int kMixter, int[] nitMixt, int[] ixMixt, int[] iyMixt,	double[] yhMixt, double[] ykMixt)
     {if(iParam == 1)
	     {if(File.Exists(ftmpPoly)) File.Delete(ftmpPoly);
	          FileStream fs = new FileStream(ftmpPoly, FileMode.CreateNew);
		      BinaryWriter w = new BinaryWriter(fs);
		      w.Write(xSelect);
		      w.Write(ySelect);
	          w.Write(kLayerCol);
	          for(int j=1;j<=kLayerCol;j++)
	          {w.Write(nLayerCol[j]);w.Write(hLayerCol[j]);}
	          w.Write(kMixter); 
	         if(kMixter > 0)
	          {for(int k = 1;k<=kMixter;k++)
	               {w.Write(nitMixt[k]);w.Write(ixMixt[k]);w.Write(iyMixt[k]);
	                w.Write(yhMixt[k]);w.Write(ykMixt[k]);
	               }
	          }     
		      w.Close();
		      fs.Close();
	     }      
	     
	   if(iParam == 2 && File.Exists(ftmpPoly))
	     {kLayerCol = 0;kMixter = 0; xSelect = ySelect = 0.0;
	     FileStream fs = new FileStream(ftmpPoly, FileMode.Open, FileAccess.Read);
		   BinaryReader r = new BinaryReader(fs);
		   try
		   {xSelect = r.ReadDouble();
		    ySelect = r.ReadDouble(); 
	      kLayerCol = r.ReadInt32();
	        if(kLayerCol > 0)
	          {for(int j=1;j<=kLayerCol;j++)
	               {nLayerCol[j] = r.ReadInt32(); hLayerCol[j] = r.ReadDouble();}}
	       kMixter = r.ReadInt32();
	       if(kMixter > 0)
	         {for(int k1=1;k1<=kMixter;k1++)
	          {nitMixt[k1] = r.ReadInt32(); ixMixt[k1] = r.ReadInt32(); iyMixt[k1] = r.ReadInt32(); 
		       yhMixt[k1] = r.ReadDouble(); ykMixt[k1] = r.ReadDouble();
		      }
		    }   
		   }
		  catch (Exception) {
     	  Console.WriteLine("The Read operation failed as expected.");}

        finally {fs.Close();r.Close();}       
	      
	     }
	 }

	   
	 /// <summary>
	 /// Reads a header of a count and hSymbLine, then for each record a string, 22 ints, a string,
	 /// a double and two ints, in the order below.
	 /// </summary>
	 public void LineSymbolLoad(string fSymbLine, out int kSymbLine, out int hSymbLine,
	   string[] sSymbLine, int[] x1Line, int[] y1Line,	int[] x2Line, int[] y2Line,
	   int[] xDescr, int[] yDescr, int[] x1Dens, int[] y1Dens,
	   int[] x1Sign, int[] y1Sign, int[] x2Sign, int[] y2Sign,
	   int[] n1Sign, int[] n2Sign,
	   int[] iStyle1, int[] iStyle2, int[] iWidth1, int[] iWidth2,
	   int[] nColLine, int[] nItem, int[] itemLoc, int[] nBaseSymb,
	   string[] sInscr, double[] hInscr, int[] iColInscr, int[] iDensity)
	   {
	    kSymbLine = 0;hSymbLine = 0;
	    int n = 1;
	    if(!File.Exists(fSymbLine)){return;}
	    
		FileStream fs = new FileStream(fSymbLine, FileMode.Open, FileAccess.Read);
		BinaryReader r = new BinaryReader(fs);
		try
		{kSymbLine = r.ReadInt32();hSymbLine = r.ReadInt32();
	     for(n=1;n<=kSymbLine;n++)
		    {
		     sSymbLine[n] = r.ReadString();
		     x1Line[n] = r.ReadInt32();
		     y1Line[n] = r.ReadInt32();
		     x2Line[n] = r.ReadInt32();
		     y2Line[n] = r.ReadInt32();
		     xDescr[n] = r.ReadInt32();
		     yDescr[n] = r.ReadInt32();
		     x1Dens[n] = r.ReadInt32();
		     y1Dens[n] = r.ReadInt32();
		     x1Sign[n] = r.ReadInt32();
		     y1Sign[n] = r.ReadInt32();
		     x2Sign[n] = r.ReadInt32();
		     y2Sign[n] = r.ReadInt32();
		     n1Sign[n] = r.ReadInt32();
		     n2Sign[n] = r.ReadInt32();
		     iStyle1[n] = r.ReadInt32();
		     iStyle2[n] = r.ReadInt32();
		     iWidth1[n] = r.ReadInt32();
		     iWidth2[n] = r.ReadInt32();
		     nColLine[n] = r.ReadInt32();
		     nItem[n] = r.ReadInt32();
		     itemLoc[n] = r.ReadInt32();
		     nBaseSymb[n] = r.ReadInt32();
		     sInscr[n] = r.ReadString();
		     hInscr[n] = r.ReadDouble();
		     iColInscr[n] = r.ReadInt32();
		     iDensity[n] = r.ReadInt32();
	       }
		  }
		catch (Exception) {
     	  // On a failed read, the count becomes the number of whole records: a failure inside
     	  // record 4 gives 3, though the first fields of record 4 may already be set.
     	  kSymbLine = n - 1;
     	  Console.WriteLine("The Read operation failed as expected.");}

        finally {r.Close();fs.Close();}
        
	   }
	 
	 /// <summary>
	 /// Fills fields from flineTopo, giving each line a double, two keys and a point list. The
	 /// points of each line go to DopX/DopY from index 1, replacing the previous line's points, and
	 /// are also appended to xLine/zPik under one running index k across all lines; the per-line
	 /// point counts are not kept.
	 /// </summary>
	 public void LineTopoLoad()
	 {int k1,k;
	 k=k1 = 0;
	   kLineTopo = 0;
	   if(!File.Exists(flineTopo)){return;}
	    
		FileStream fs = new FileStream(flineTopo, FileMode.Open, FileAccess.Read);
		BinaryReader r = new BinaryReader(fs);
		try
		{kLineTopo = r.ReadInt32();
	     for(int j=1;j<=kLineTopo;j++)
		    {
		     radLine[j] = r.ReadDouble();
	         LineFirstKey[j] = r.ReadInt32();
	         LineSecondKey[j] = r.ReadInt32();
	         k1 = r.ReadInt32();
 	         for(int m=1;m<=k1;m++)
 	          {DopX[m] = r.ReadDouble();
 	           DopY[m] = r.ReadDouble();
 	           k++;
 	           xLine[k] = DopX[m]; 
 	           zPik[k] = DopY[m];      
 	          }
	       }
	      }
		catch (Exception) {
     	  // The count goes back to 0, but points already copied into xLine/zPik stay.
     	  kLineTopo = 0; Console.WriteLine("The Read operation failed as expected.");}
        finally {r.Close();fs.Close();}	
	 }

	 /// <summary>
	 /// Reads marked points first, then polygons. Each polygon carries its own first and last index
	 /// into xPol/yPol and its points are stored at exactly those positions, so the file decides
	 /// the layout of the shared arrays. A last index below the first reads no points.
	 /// </summary>
	 public void LoadSidePoly(string fSidePoly,
	   out int kPoly, int[] kPol1, int[] kPol2,	double[] xPol, double[] yPol,
	   out int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign)
     {kPoly = 0; kPntSign = 0;
      int n1,n2;
      if(!File.Exists(fSidePoly)){return;}
	    
		FileStream fs = new FileStream(fSidePoly, FileMode.Open, FileAccess.Read);
		BinaryReader r = new BinaryReader(fs);
		try
		{kPntSign = r.ReadInt32();
		if(kPntSign > 0)
		  {for(int j=1; j <= kPntSign; j++)
		     {nPntSign[j] = r.ReadInt32();
		      xPntSign[j] = r.ReadDouble();
		      yPntSign[j] = r.ReadDouble();
		     }
		  } 
		  kPoly = r.ReadInt32();
	      if(kPoly > 0)
	      {
	      for(int j=1;j<=kPoly;j++)
	        {kPol1[j] = r.ReadInt32();kPol2[j] = r.ReadInt32();
	         n1 = kPol1[j];	n2 = kPol2[j];
	         for(int j1=n1;j1<=n2;j1++)
	            {xPol[j1] = r.ReadDouble(); yPol[j1] = r.ReadDouble();}
	        }
	      }
	      
	    }
		catch (Exception) {
     	  Console.WriteLine("The Read operation failed as expected.");}
        finally {fs.Close();r.Close();}
	 }	 
	 
	  public void LoadFullItem(string fProfItem,
	   int[] ixSqu, int[] iySqu, int[] nColorItm,  
 	   out int kFullItem, int[] nItem, double[] xSel, double[] ySel)
     {kFullItem = 0;
      if(!File.Exists(fProfItem)){return;}
	
      int n1,n2;
      double xx1,yy1;
		FileStream fs = new FileStream(fProfItem, FileMode.Open, FileAccess.Read);
		BinaryReader r = new BinaryReader(fs);
		try
		{kFullItem = r.ReadInt32();
		if(kFullItem > 0)
		  {for(int j=1; j <= kFullItem; j++)
		     {n1 = r.ReadInt32();xx1 = r.ReadDouble();yy1 = r.ReadDouble();n2 = r.ReadInt32();n2 = r.ReadInt32();
		      n2 = r.ReadInt32();
		      nItem[j] = n1;xSel[j] = xx1;ySel[j] = yy1;
		      if(n2 > 0)
		         {for(int j1 = 1;j1<=n2;j1++)
		         {ixSqu[j1] = r.ReadInt32(); iySqu[j1] = r.ReadInt32(); nColorItm[j1]=r.ReadInt32();}
		         }   
		     }
		  } 
		}
		catch (Exception) {
     	  Console.WriteLine("The Read operation failed as expected.");}
        finally {r.Close();fs.Close();}
	 }	 

  /// <summary>
  /// iParam 1 appends one entry to fFullText, creating the file if needed, and iParam 2 reads all
  /// entries into the arrays from index 1. The file is a count followed by x, y, an int and a
  /// string per entry. kFullText is zeroed first, so any other iParam, or a missing file for iParam
  /// 2, returns 0.
  /// </summary>
  public void KeepLoadText(string fFullText, int iParam,
  double xCur, double yCur, int iText, string sText, ref int kFullText,
  double[] xTxt, double[] yTxt, int[] iTxt, string[] sTxt)
	{double xx1, yy1;
	 string sInt="";
     int itx=0;
     kFullText = 0;
     if(iParam == 1) // Добавление
	    {
	     // The count sits at the front of the file, so an append copies all entries plus the new
	     // one into fileAdd without a count, then rebuilds fFullText with the new count from that
	     // copy.
	     if(File.Exists(fFullText))
	       {FileStream fs = new FileStream(fFullText, FileMode.Open, FileAccess.Read);
	        BinaryReader r = new BinaryReader(fs);
	        if(File.Exists(fileAdd)) File.Delete(fileAdd);
	        FileStream fa = new FileStream(fileAdd, FileMode.CreateNew);
		      BinaryWriter a = new BinaryWriter(fa);  
	        kFullText = r.ReadInt32();
          if(kFullText > 0)
          {
		      for(int k=1;k<=kFullText;k++)
		         {xx1 = r.ReadDouble(); yy1 = r.ReadDouble(); itx = r.ReadInt32(); sInt = r.ReadString();
		          a.Write(xx1);a.Write(yy1);
		          a.Write(itx);a.Write(sInt);
		         }
	      	}
		      a.Write(xCur); a.Write(yCur); a.Write(iText); a.Write(sText);
		        kFullText = kFullText + 1;
		      r.Close(); fs.Close();a.Close();fa.Close(); 
		      
		      if(kFullText > 0)
		      {
		      FileStream fa1 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
		      BinaryReader a1 = new BinaryReader(fa1);
		      if(File.Exists(fFullText)) File.Delete(fFullText);
		      FileStream fs1 = new FileStream(fFullText, FileMode.CreateNew);
		      BinaryWriter w1 = new BinaryWriter(fs1);
		      try
		        {w1.Write(kFullText);
		         if(kFullText > 0)
		         {for(int k1=1; k1<=kFullText;k1++)
		            {xCur = a1.ReadDouble();yCur = a1.ReadDouble();
		             iText = a1.ReadInt32();sText = a1.ReadString();
		             w1.Write(xCur);w1.Write(yCur); w1.Write(iText);w1.Write(sText);}
		        }
		        }
		       catch (Exception) {
     	       Console.WriteLine("The Read operation failed as expected.");
      	}
        finally {a1.Close();fa1.Close();w1.Close();fs1.Close();}     
		      }
	       }
	     // With no existing file, a new one holds a count of 1 and the single entry.
	     if(!File.Exists(fFullText))
	        {FileStream fs = new FileStream(fFullText, FileMode.CreateNew);
		          BinaryWriter w = new BinaryWriter(fs);
		       try
		       {kFullText = 1;
	            w.Write(kFullText);
		        w.Write(xCur); w.Write(yCur); w.Write(iText); w.Write(sText);}
		       catch (Exception) {
     	       Console.WriteLine("The Read operation failed as expected.");
      	}
        finally {w.Close();fs.Close();}
	      }
	   }

	  if(iParam == 2 && File.Exists(fFullText))
	    {FileStream fs = new FileStream(fFullText, FileMode.Open, FileAccess.Read);
	     BinaryReader r = new BinaryReader(fs);
	     kFullText = r.ReadInt32();
	     if(kFullText > 0)
	      {for(int j=1;j<=kFullText;j++)
	        {xCur = r.ReadDouble(); yCur = r.ReadDouble();
	         iText = r.ReadInt32(); sText = r.ReadString();
	         xTxt[j] = xCur; yTxt[j] = yCur; iTxt[j] = iText; sTxt[j] = sText;
	        }
	      }
	   r.Close();fs.Close();   
	    }
	}    
}
}
