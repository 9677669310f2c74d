/*
 * Static GDI+ routines that draw a geological profile or map view onto the Graphics of a paint
 * event: well markers, triangle grids, well columns, a section line, contour lines read from a
 * binary file, lithology boundaries with fills and symbols, model items, text notes and perforated
 * wells; HeightPoint alone computes a value instead of drawing. Model coordinates reach the screen
 * through XYtoWIN, which takes a scale, a model origin and a window origin, and most routines skip
 * any point for which it returns (0,0). Most input arrays are read from index 1, with entry 0
 * unused; DrawSelLine and the contour point lists in ContourDraw start at 0. Calls are independent
 * of each other, but ContourText changes the shared Graphics transform and puts it back before
 * returning.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
  internal partial class BorderPointMerger
  {

	// Получение отметки точки на поверхности
	public static void HeightPoint(int kTriang, double[] xTre, double[] yTre, double[] zTre, double xPoint, double yPoint, out double zPoint)
	{	 
	  // Finds the elevation at (xPoint, yPoint) by scanning the surface stored as consecutive
	  // four-entry blocks of xTre/yTre/zTre and handing the first block that in_out accepts to
	  // Treyg.
	  int i, q, inOut, kVert;
	  double[] x4 = new double[6];
	  double[] y4 = new double[6];
	  double[] z4 = new double[6];
	  // Stays 0 when no block contains the point or when kTriang is below 4.
	  zPoint = 0;

		// Block k covers indices 4k-3 to 4k, so the data starts at index 1. For example, kTriang =
		// 12 gives q = 3 blocks, at indices 1-4, 5-8 and 9-12; a remainder of kTriang that is not
		// a multiple of 4 is ignored.
		q =  kTriang / 4;
		i = -3;
		for(int k=1; k<=q; k++)
		{
			i= i+ 4;
			x4[0] = xTre[i]; y4[0]= yTre[i]; z4[0] = zTre[i];
		  x4[1] = xTre[i+1]; y4[1]= yTre[i+1]; z4[1] = zTre[i+1];
		  x4[2] = xTre[i+2]; y4[2]= yTre[i+2]; z4[2] = zTre[i+2];
		  x4[3] = xTre[i+3]; y4[3]= yTre[i+3]; z4[3] = zTre[i+3];
			
			kVert =  3;
			inOut = in_out(kVert, ref x4, ref y4, xPoint, yPoint);
      // The search stops at the first positive in_out result, so a point on a shared edge gets its
      // height from the earlier block.
      if(inOut> 0)
				{
				  Treyg(x4, y4, z4, xPoint, yPoint, out zPoint);
          return;
				}
		}
	}	// HeightPoint



	// Отображение расчетных профильных скважин
  public static void WellHoleDraw(PaintEventArgs e, string fitemProf, int kPnt, int nWellCode, 
  	                              string[] namePnt, double[]xPnt, double[]yPnt, 
                                  double scaleWin, double xBeg, double yBeg, int xWin, int yWin,
                                  int[] ixSqu, int[] iySqu, int[] nColor, SolidBrush[] brCol)
	{ 
		// Draws each of the points 1..kPnt with its name, either as a plain square or as the item
		// sign selected by nWellCode.
		Graphics Line = e.Graphics;
		int xs=0, ys=0, ix, iy, kItemX, kItemY, kItem, colItem;
		string itemNill=""; 
		double xp, yp;
		int h=8;
		int i=0;
		int in_dispers;
		int j;
		kItemY = kItemX = i;

    // With no points nothing is drawn and no font is created.
    if(kPnt<=0)
    	{ return;
    	}

		SolidBrush sBrush = brCol[1];
    Font QuestFont2 = new Font("Arial", h, FontStyle.Regular); //  Bold  Italic

		// Отображение точек и названий
		for( j=1; j<=kPnt; j++)
    	{
    	  xp = xPnt[j]; 
    	  yp = yPnt[j]; 
    		XYtoWIN( xp, yp, scaleWin, xBeg, yBeg, xWin, yWin, out xs, out ys);
        
    		// A screen position of (0,0) from XYtoWIN means the point is not drawn, so neither
    		// marker nor name appears.
    		if(xs==0 && ys==0)continue;
    		
    		// The 5x5 square spans xs-3 to xs+1, roughly centred on the point; brCol[1] is used
    		// for both the square and the name.
    		if(nWellCode == 0)Line.FillRectangle(sBrush, xs-3, ys-3, 5, 5);
    		// The name starts 2 px right of the point and h + h/2 = 12 px above it.
    		Line.DrawString(namePnt[j], QuestFont2, sBrush, xs+2, ys-h-h/2 );
    		
    		if( nWellCode !=0) 
    		   {		 
		    	 SelItemProf(fitemProf, nWellCode, out kItem, out kItemX, out kItemY, out colItem, ixSqu, iySqu, nColor, out itemNill, out in_dispers);
           // SelItemProf returns the sign size, and subtracting half of it centres the sign on the
           // well rather than putting its corner there.
           ix = xs-kItemX/2;
           iy = ys-kItemY/2;
		       SignDraw(e, ix, iy, colItem, ixSqu, iySqu, nColor, brCol);
		       }
		}

		QuestFont2.Dispose();
	}  //  WellHoleDraw



	// Отображение сетки профильных скважин
  public static void DrawWellTre(PaintEventArgs e, int ktin, double[] xtin, double[] ytin, int kCent, double[] xCent, double[] yCent,
                                 double scaleWin, double xBeg, double yBeg, int xWin, int yWin )
	{

	  // Draws the grid edges stored as four-entry blocks in xtin/ytin, the same layout that
	  // HeightPoint reads, and then the optional centre points as 3x3 squares.
	  Graphics g = e.Graphics;
	  int j, h, g1, xs1, ys1, xs2, ys2, ksq;
	  double[] x = new double[5];
    double[] y = new double[5];
			// Sets the wait cursor and does not restore it here.
			Cursor.Current = Cursors.WaitCursor;
    SolidBrush Brush1 = new SolidBrush(System.Drawing.Color.Black);
		Pen myPen = new Pen(Color.Black);

		// Block k copies indices 4k-3 to 4k into x[1..4]; a remainder of ktin that is not a
		// multiple of 4 is ignored.
		ksq =  ktin / 4;
    g1 = -3;
    for(int k=1;k<=ksq; k++)
    {
		  g1 =  g1 + 4;
      x[1] = xtin[g1]; y[1] = ytin[g1];
      x[2] = xtin[g1+1]; y[2] = ytin[g1+1];
      x[3] = xtin[g1+2]; y[3] = ytin[g1+2];
      x[4] = xtin[g1+3]; y[4] = ytin[g1+3];
      h = 4;
		  // Draws the segments 1-2, 2-3 and 3-4 of each block; there is no segment from vertex 4
		  // back to vertex 1, and a segment is dropped if either end maps to (0,0).
		  for(j=2; j<=h; j++)
		  {
		    XYtoWIN(x[j-1], y[j-1], scaleWin, xBeg, yBeg, xWin, yWin, out xs1, out ys1);
		    if(xs1==0 && ys1==0) continue;
		    	
		    XYtoWIN(x[j], y[j], scaleWin, xBeg, yBeg, xWin, yWin, out xs2, out ys2);
		    if(xs2==0 && ys2==0) continue;
		    
		    g.DrawLine(myPen, xs1, ys1, xs2, ys2);
		  }
    }
    // Centres are read from index 1 and are drawn independently of the edges.
    if(kCent>0)
    	{
		  for(j=1; j<=kCent; j++)
		  {
		    XYtoWIN(xCent[j], yCent[j], scaleWin, xBeg, yBeg, xWin, yWin, out xs1, out ys1);
		    if(xs1==0 && ys1==0) continue;
		    	
		    g.FillRectangle(Brush1, xs1-1, ys1-1, 3, 3);
		  }

    	}
		    
	}  //  DrawWellTre 





	// Отображение колодцев - стратиграфия
  public static void WellDraw( PaintEventArgs e, int ix, int iy, int jx, int jy, int ih, string wellName,
  								double subSoil, int kLayer, int[] nLayer, double[] hLayer, SolidBrush[] brColor )
	// ix, iy, jx, jy - клиентские координаты левого верхнего угла окна прямоугольника
	//	wellName - буквенное имя, subSoil- абсолютная отметка устья или 0	nLayer - номера пластов  hLayer- их толщины
      	{
		  // Draws a stratigraphic column as a framed rectangle at (ix, iy) with jx and jy used as
		  // its width and height, cut by one line per layer bottom, each labelled with its
		  // cumulative depth on the right and its layer number in the middle.
		  Graphics Line = e.Graphics;
		  string NumWell="";
		  double[] x = new double[50];
      int[] ix1 = new int[50];
      int xx1=0, yy1=0;
		  double sum;
		  int l, j, h;
		  int i=0;
		  l=0;
		  SolidBrush sBrush = new SolidBrush(Color.Black);
		  Pen myPen = new Pen(Color.Black);
		  myPen.Width = 2;
		  Font QuestFont3 = new Font("Arial",ih);
		  SolidBrush sBrush1 = brColor[1];

		
		//	прямоугольник - окно в клиентских координатах  с левым верхним углом (ix, iy)
  		NumWell = "Well " + wellName;

      Line.DrawString( NumWell, QuestFont3, sBrush1, ix, iy-2*ih);
		  // DrawRectangle takes width and height, so jx and jy are sizes here, not corner
		  // coordinates.
		  Line.DrawRectangle(myPen, ix, iy, jx, jy);
		
      // x[l] holds the cumulative thickness down to the bottom of layer l. The code expects kLayer
      // to be at least 1 and below 50, the size of x and ix1, and expects a positive total,
      // because sum is used as a divisor.
      sum = 0;
		  for(l=1; l<=kLayer; l++)
		    {
		    sum = sum + hLayer[l];
		    x[l]= sum;
		    }
		
	    h = Convert.ToInt32(jy / sum);

	    // определяем вспомогательные координаты
	    for(l=1; l<=kLayer; l++)
	    {
	      // Converts the cumulative depth to a pixel offset from the top. For example, hLayer 2
	      // and 3 with jy = 100 give sum = 5 and offsets 40 and 100.
	      ix1[l] = Convert.ToInt32(jy*x[l]/sum);
		  }
		
		  for( j=1; j<=kLayer; j++)
		    {
		    // на какую глубину рисуем стратиграфическую колонку
		    i = iy + ix1[j];
		    // The last bottom is pinned to the frame edge so that rounding cannot leave a gap or
		    // overshoot.
		    if(j==kLayer) i= iy + jy;
		    // рисуем горизонтальный отрезок от x до x+jx - шириа рисунка колонки
		    Line.DrawLine( myPen, ix, i, ix+jx, i);
		    NumWell = string.Format("{0:F2}", x[j]); 
		    // The depth label sits ih/2 right of the frame and ih above its line.
		    Line.DrawString( NumWell, QuestFont3, sBrush1, ix+jx+ih/2, i-ih);
		   			
		    // подсчет координат середины интервала
		    if(j==1)
		    {
		      // The first layer's number is centred between the top of the frame and the first
		      // bottom line, shifted ih up and left.
		      xx1 = ix + jx / 2 - ih;
    		  yy1 = iy + ix1[j] / 2 - ih;
    		  NumWell = string.Format("{0}", nLayer[j]); 
    		  Line.DrawString( NumWell, QuestFont3, sBrush1, xx1, yy1);
			  }

		      if(j>1)
			    {
			      xx1 = ix + jx / 2 - ih;
			      // Later layers are centred between their own bottom line and the previous one.
			      yy1 = iy + (ix1[j]+ix1[j-1]) / 2 - ih;
    		    NumWell = string.Format("{0}", nLayer[j]); 
    		    Line.DrawString( NumWell, QuestFont3, sBrush1, xx1, yy1);
			    }			    
		    }			    
      }  //  WellDraw 



    
    
    
	  // отображение выбранной (секущей) прямой
      public static void DrawSelLine( PaintEventArgs e, int kSel, ref double[] xLin, ref double[] yLin, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
     {

	  // Draws the polyline through points 0..kSel of xLin/yLin in light blue.
	  Graphics Line = e.Graphics;
	  int k;
	  int x,y;
	  const int mDim = 999999;
	  int ksel1;
    // A line needs at least indices 0 and 1.
    if(kSel<1)return;
    x = y = 0;
    
    // ksel1 starts very large and is passed through doubleArray for both arrays; if kSel is still
    // greater, a message box is shown and nothing is drawn.
    ksel1 = mDim;
    doubleArray(xLin, ref ksel1);
    doubleArray(yLin, ref ksel1);
    if(kSel > ksel1)
      {
      MessageBox.Show("Index array DrawSelLine");
      return;
      }
    
    Point[] points = new Point[kSel+1];
    int kDraw = 0;
    // определяем координаты экранных значений
     for(k=0; k<=kSel; k++)
      {
      // Runs over kSel+1 points, so index 0 is part of the line here.
      XYtoWIN(xLin[k], yLin[k], scaleWin, xBeg, yBeg, xWin, yWin, out x, out y);
      // Points mapping to (0,0) are dropped and the rest are packed to the front, so their
      // neighbours are joined directly.
      if(x==0 && y==0) continue;
      points[kDraw].X = x;
      points[kDraw].Y = y;
      kDraw++;
      }
      
      // Draw line using an array of points.
      Pen pBlue = new Pen(Color.LightBlue);
      pBlue.Width=1;  
      // Trimming to kDraw keeps unused slots, which would be (0,0), out of the line; DrawLines
      // needs at least two points.
      Array.Resize(ref points, kDraw);
      if(kDraw > 1) Line.DrawLines(pBlue, points);
      pBlue.Dispose();

     }  //  DrawSelLine





    
 // Отображения контуров мощности
  public static void ContourDraw (PaintEventArgs e, string fCurContour, 
                              double[] xDop, double[] yDop, double[] xOut, double[] yOut,
                                double scaleWin, double xBeg, double yBeg, int xWin, int yWin )
	{
	  // Reads contours from a binary file and draws each one as a sienna polyline, with its
	  // rounded value written along it when label coordinates are stored.
	  Graphics Line = e.Graphics;
	  int i, j;
    int jxContour=0, ix, i1;
    double yy1=0, xx1=0, endLine=0, halfLine=0;
    int rot, jc;
    int xs1=0, ys1=0, xs2=0, ys2=0;
    string sContour="";
    j = 0;
    jc = 0;

    // A missing file draws nothing and leaves the cursor unchanged.
    if(!File.Exists(fCurContour))return;
      Cursor.Current = Cursors.WaitCursor;
      Pen AxisPen1 = new Pen(Color.Sienna);
			using (FileStream Betaload = new FileStream(fCurContour, FileMode.Open, FileAccess.Read))
				{
				BinaryReader oBR = new BinaryReader(Betaload);	
  			try 
		    {
		  	// читаем количество контуров
				  double scaleX=oBR.ReadDouble();
				  // The file layout is a leading double that is read but not used, an Int32
				  // contour count, and then for each contour the fields read below in that order.
				  jxContour=oBR.ReadInt32();		//	количество контуров
				  for(int kCont=1; kCont<=jxContour; kCont++)
				  {
					  // The first list has j+1 points and is read into xDop/yDop only to move past
					  // it; it is overwritten by each contour and is not drawn.
					  j=oBR.ReadInt32();		
				  for(i=0; i<=j; i++)
				  {							
					  xDop[i]=oBR.ReadDouble();
					  yDop[i]=oBR.ReadDouble();
				  }
					  // значение контура, угол наклона и координаты текста,
					  // сохраненные в файле
					  endLine=oBR.ReadDouble();		// значение контура
					  halfLine=oBR.ReadDouble();		// угол наклона текста
					  xx1=oBR.ReadDouble();		// координаты текста
					  yy1=oBR.ReadDouble();		
					  // Two Int32 fields are read and discarded to keep the reader aligned with
					  // the file.
					  i1=oBR.ReadInt32();
					  i1=oBR.ReadInt32();		
					  // The drawn outline has jc+1 points at indices 0..jc, and xOut/yOut must
					  // hold that many.
					  jc=oBR.ReadInt32();		//	количество точек в контуре
					  for(i=0; i<=jc; i++)		//	координаты точек в контуре
					  {								
						  xOut[i]=oBR.ReadDouble();
						  yOut[i]=oBR.ReadDouble();
					  }
					  
					  // Each segment is dropped if either end maps to (0,0).
					  for(i=1; i<=jc; i++)
					  {
					    XYtoWIN(xOut[i-1], yOut[i-1], scaleWin, xBeg, yBeg, xWin, yWin, out xs1, out ys1);
					    if(xs1==0 && ys1==0) continue;
					    	
					    XYtoWIN(xOut[i], yOut[i], scaleWin, xBeg, yBeg, xWin, yWin, out xs2, out ys2);
					    if(xs2==0 && ys2==0) continue;

					    Line.DrawLine(AxisPen1, xs1, ys1, xs2, ys2);
					  }

					  // A label is drawn only when both of its coordinates are nonzero, so a label
					  // stored on an axis is never shown.
					  if(xx1!=0 && yy1!=0)		// проверяем существование координат текста
					  {
			        SolidBrush sBrush1 = new SolidBrush(Color.Sienna);
					    XYtoWIN(xx1, yy1, scaleWin, xBeg, yBeg, xWin, yWin, out xs1, out ys1);
					    if(xs1==0 && ys1==0) { sBrush1.Dispose(); continue; }
					    
					    rot = RadGrad(halfLine);
					    // The angle is mirrored as 360 minus the RadGrad result before it is
					    // passed to ContourText.
					    rot = 360 - rot;
							// Convert.ToInt32 rounds halves to even, so 12.5 shows as 12 and 13.5
							// as 14.
							ix =  Convert.ToInt32(endLine);
					    sContour = string.Format("{0}", ix); 
					    // Font size 7, centred alignment (1) and Arial regular (2).
					    ContourText (e, sContour, xs1, ys1, 7, rot, sBrush1, 1, 2);
					    sBrush1.Dispose();
					    }
					    
				  }			// for(kCont=1; kCont<=jxContour; kCont++)
              
  		   }
    		catch (Exception) 
    			{
       		 // Any read error, such as a truncated file, stops reading; contours already drawn
       		 // stay on screen.
       		 Console.WriteLine("The Read operation failed as expected.");
     		  }
         finally
           {
            // Runs after a normal end and after an error, closing the reader, the stream and the
            // pen.
            oBR.Close();
            Betaload.Close(); 
            AxisPen1.Dispose();
           }  
    }
    }     // ContourDraw

    
    
    
    
    
    
    
    
    
    // Отображения текста на радиальном контуре
    public static void ContourText ( PaintEventArgs e, string tText, int x, int y, int hText, int angle, 
                                     SolidBrush iColor, int iParam, int iFont )
    
    {
	  // Draws tText rotated by angle degrees about (x, y) over a white band that blanks the
	  // contour line beneath the text.
	  double radians=0.0;
	  double Pi=3.1415926;
    SolidBrush fBrush = iColor;
    Pen myPen3 = new Pen(System.Drawing.Brushes.White);
    
	  int x1, y1, x2, y2;
		Graphics Line1 = e.Graphics;
    Line1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
    Font myFont1 = new Font("Verdana",  hText, FontStyle.Bold);
    Font myFont2 = new Font("Arial",  hText, FontStyle.Regular);
    Point startPoint = new Point(x, y);

    radians = angle * Pi / 180;
    // The band is tText.Length * hText long and centred on (x, y). For "120" with hText 7 at angle
    // 0 the half length is 10.5, which Convert.ToInt32 rounds to 10, so the band runs from x-10 to
    // x+10.
    x1 = x - Convert.ToInt32( 0.5 * tText.Length * hText * Math.Cos(radians));
    y1 = y - Convert.ToInt32( 0.5 * tText.Length * hText * Math.Sin(radians));
    x2 = x + Convert.ToInt32( 0.5 * tText.Length * hText * Math.Cos(radians));
    y2 = y + Convert.ToInt32( 0.5 * tText.Length * hText * Math.Sin(radians));
	  Point endPoint1 = new Point(x1, y1);
	  Point endPoint2 = new Point(x2, y2);
	  // Integer division gives a band 3 px thick for hText 7.
	  myPen3.Width = hText/2;
      Line1.DrawLine(myPen3, endPoint1, endPoint2);
    // Moving the origin to (x, y) and then rotating makes the text at (0,0) turn about the label
    // point.
    Line1.TranslateTransform(startPoint.X, startPoint.Y);
    Line1.RotateTransform(angle);
    
    // iParam 0 aligns the text start to the point and 1 centres it; 2 or more draws only the white
    // band.
    if(iParam < 2)
    	{	
	    StringFormat sf = new StringFormat(StringFormatFlags.NoClip);

	    if(iParam ==0)sf.Alignment = StringAlignment.Near;
	    if(iParam ==1)sf.Alignment = StringAlignment.Center;
	    sf.LineAlignment = StringAlignment.Center;
	    // iFont 1 uses Verdana bold and 2 uses Arial regular; any other value draws no text.
	    if( iFont ==1)Line1.DrawString(tText, myFont1, fBrush, 0, 0, sf);
	    if( iFont ==2)Line1.DrawString(tText, myFont2, fBrush, 0, 0, sf);
	    sf.Dispose();
	      }
    // Undoing the rotation and then the translation in reverse order returns the shared Graphics
    // to its earlier transform; the TextRenderingHint set above stays in effect.
    Line1.RotateTransform(-angle);
    Line1.TranslateTransform( - startPoint.X, - startPoint.Y);
    myFont1.Dispose();
    myFont2.Dispose();
    myPen3.Dispose();
    
    }    //  ContourText




	
	
	
	// Отображение границ и названий литотипов на геолопрофиле
    public static void DrawProfilGeo ( PaintEventArgs e, int iParam, int kPolyLayer,  int[] nLab, double[] xLab, double[] yLab,
                                     int[] kPol1, int[] kPol2, double[] xPol, double[] yPol, 
                                     int kProfSymb, string[] sProfSymb, int[] nprSign1, int[] nprSign2, int[] nprItem, int[] nprBackCol,
                                     double scaleWellToWin, double xWellBegX, double yWellBegY, int xWellBegWin, int yWellBegWin,
                                     SolidBrush[] brColor, Pen[] pnColor, double[] xr, double[] yr)
    
    {
    // Draws the polygons indexed 1..kPolyLayer, each with its vertices at kPol1[j]..kPol2[j] of
    // xPol/yPol. nLab 0 marks a red profile border, a negative nLab marks a black border whose
    // width comes from xLab, and a positive nLab marks a body with a label or symbol anchored at
    // (xLab, yLab).
    Graphics Line = e.Graphics;
    string alf="";
    int c, d, xs1, ys1, xs2, ys2, mColor;
    double xp, yp;
    int sizeFont=8;
    int kishka=50;    		//	максимальное количество слов в строке
    int j, k, l, m, lab;
    char[] delimiterChars = { ' ', ',', '\t' };
    string[] words = new string[kishka];
    int size=0;

		lab = m = 0;

	// In mode 1 the borders are drawn and each body's number is written at its label point.
	if(iParam ==1)		// draw labels
	{
	for (j=1; j<=kPolyLayer; j++)
  		{
		lab = nLab[j];
		if(lab< 1)		//	рисуем линию раздела
			{
			// The vertices are copied into xr/yr from index 0, which must hold every vertex of the
			// longest polygon; m ends as the vertex count minus one.
			c = kPol1[j];
			d = kPol2[j];
			m = -1;	
			for (k=c; k<=d; k++)
			  {
			  m++;
			  xr[m] = xPol[k];
			  yr[m] = yPol[k];
  			}  // for (k=c; k<=d; k++)
  			
			Point[] points = new Point[m+1];
  			for (k=0; k<=m; k++)		//	определяем координаты для прорисовки линии границы
  			{
			    xp = xr[k]; 
			    yp = yr[k]; 
			    // Unlike the other routines, points mapping to (0,0) are kept here.
			    XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
			    points[k].X = xs1;
			    points[k].Y = ys1;
  			  }
   		    
  			if(lab==0)
  			{
		      // рисуем  линию границы рассчетного профиля красным цветом
		      Pen myPen1 = new Pen(Color.Red, 2);
		      for(k=1; k<=m; k++)
		      {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen1, xs1, ys1, xs2, ys2);
		      }  
		    }	// if(lab==0)
  			
		  if(lab<0)
  			{
  			// Border widths above 5 are reset to 1 in the caller's xLab array before rounding to a
  			// pen width.
  			if(xLab[j]>5)xLab[j]=1;
  			size = Convert.ToInt32(xLab[j]);
  			
		    // рисуем   границу геопрофиля
		    Pen myPen2 = new Pen(Color.Black, size);
		    
		    for(k=1; k<=m; k++)
		      {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen2, xs1, ys1, xs2, ys2);
		      }  
		    }		// if(lab<0)
			}     	   //  lab<1
		else
			{			//  рисуем названия геологических тел
			// определяем координаты надписи

		     xp = xLab[j]; 
		     yp = yLab[j]; 
		     XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
		     // объявляем кисть
		     SolidBrush sBrush = new SolidBrush(Color.Black);
			// The body's nLab number itself is the drawn label.
			alf = string.Format("{0}", lab);
		    Line.DrawString(alf, new Font("Bold",  sizeFont), sBrush, xs1, ys1);
		    
			}
  		}            // for (j=1; j<=kPolyLayer; j++)
	}           //   if(iParam ==1)		// draw labels

	// In mode 2 the borders are drawn and bodies are filled using the colour found for their code.
	if(iParam ==2)		// draw color  
		{
		for (j=1; j<=kPolyLayer; j++)
  			{
			c = kPol1[j];
			d = kPol2[j];
			m = -1;	
			for (k=c; k<=d; k++)
			  {
			  m++;
			  xr[m] = xPol[k];
			  yr[m] = yPol[k];
  			}
  			
			Point[] points = new Point[m+1];
  			for (k=0; k<=m; k++)
  			{
			    xp = xr[k]; 
			    yp = yr[k]; 
			    XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
			    points[k].X = xs1;
			    points[k].Y = ys1;
  			  }
  			
		    if(nLab[j] < 1)
	  		{
  			if(nLab[j] ==0)
  				{
		        // рисуем  линию границы рассчетного профиля красным цветом
		        Pen myPen = new Pen(Color.Red, 2);
		        for(k=1; k<=m; k++)
		        {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		        }  
		        }	// 	nLab[j] ==0
		      if(nLab[j] < 0)
			  	{
  				if(xLab[j]>5)xLab[j]=1;
  				size = Convert.ToInt32(xLab[j]);
  			
		        // рисуем   границу геопрофиля
		        Pen myPen = new Pen(Color.Black, size);
		        for(k=1; k<=m; k++)
		        {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		        }  
		        }		// nLab[j] < 0
		    }	// if(nLab[j] < 1)
		    else
		    {
			mColor = 0;
			// nprSign1 is searched first; nprSign2 is tried only if that search finds nothing with
			// a nonzero colour.
			for(l=1; l<=kProfSymb; l++)		// ищем условный знак в таблице символов
				{
				if(nprSign1[l]==nLab[j])
					{
					mColor = nprBackCol[l];
					break;
					}  // if(nprSign1[l]==nLab[j])
				}  // for(l=1; l<=kProfSymb; l++)
			if(mColor==0)
			for(l=1; l<=kProfSymb; l++)		// ищем условный знак в таблице символов
				{
				if(nprSign2[l]==nLab[j])
					{
					mColor = nprBackCol[l];
					break;
					}  // if(nprSign2[l]==nLab[j])
				}  // for(l=1; l<=kProfSymb; l++)
			// Colour 0 leaves the body unfilled, 10 fills it white, and other nonzero values below
			// 10 index brColor.
			if(mColor!=0)
			    {
			    if(mColor==10)
			    	{
					SolidBrush fBrush = new SolidBrush(Color.White);
					Line.FillPolygon(fBrush, points);
			    	}
			 
			  	if(mColor < 10)
			  		{
					SolidBrush fBrush = brColor[mColor];
					Line.FillPolygon(fBrush, points);

			  		}	// if(mColor < 10)
			   }  //  if(mColor!=0)
			}	// else		if(nLab[j] < 1)
		}	// for (j=1; j<=kPolyLayer; j++)
	}		// if(iParam ==2)
	
	
	// A second mode 2 pass draws the borders again and writes each body's symbol text over the
	// fills.
	if(iParam ==2)		//	draw symb
	{
	for (j=1; j<=kPolyLayer; j++)
  		{
		if(nLab[j]< 1)		//	рисуем линию раздела
			{
			c = kPol1[j];
			d = kPol2[j];
			m = -1;	
			for (k=c; k<=d; k++)
			  {
			  m++;
			  xr[m] = xPol[k];
			  yr[m] = yPol[k];
  			}  // for (k=c; k<=d; k++)
  			
			Point[] points = new Point[m+1];
  			for (k=0; k<=m; k++)
  			{
			    xp = xr[k]; 
			    yp = yr[k]; 
			    XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
			    points[k].X = xs1;
			    points[k].Y = ys1;
  			  }
   		    
  			if(nLab[j]==0)
  			{
		      // рисуем  линию границы рассчетного профиля красным цветом
		      Pen myPen = new Pen(Color.Red, 2);
		      for(k=1; k<=m; k++)
		      {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		      }  
		    }	// if(nLab[j]==0)
  			
		  if(nLab[j]<0)
  			{
  			if(xLab[j]>5)xLab[j]=1;
  			size = Convert.ToInt32(xLab[j]);
  			
		    // рисуем   границу геопрофиля
		    Pen myPen = new Pen(Color.Black, size);
		    
		    for(k=1; k<=m; k++)
		      {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		      }  
		    }
			}     	   //  if(nLab[j]< 1)
		else
			{			//  условные обозначения
				int symbAdd=0;
				alf = "";
				//	поиск условного обозначения
				for(l=1; l<=kProfSymb; l++)		// ищем условный знак в таблице символов
				{
					// Same two-table lookup as for colour, but a match in nprSign1 ends the search
					// even if its symbol text is empty; with no match the text is empty.
					if(nprSign1[l]==nLab[j])
						{
						alf = sProfSymb[l];
						symbAdd++;
						break;
						}  // if(nprSign1[l]==nLab[j])
				}  // for(l=1; l<=kProfSymb; l++)
				if(symbAdd==0)
				for(l=1; l<=kProfSymb; l++)		// ищем условный знак в таблице символов
				{
					if(nprSign2[l]==nLab[j])
						{
						alf = sProfSymb[l];
						break;
						}  // if(nprSign2[l]==nLab[j])
				}  // for(l=1; l<=kProfSymb; l++)
				
				ShareString (alf, kishka, delimiterChars, out size, out words); 

		     xp = xLab[j]; 
		     yp = yLab[j]; 
		     XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
		     // объявляем кисть
		     SolidBrush sBrush = new SolidBrush(Color.Black);
		    // The full symbol string is drawn at the label point in 8-point text.
		    Line.DrawString(alf, new Font("Bold",  sizeFont), sBrush, xs1, ys1);
		     
			}
  		}
	}		// if(iParam ==2)

// отображение границ
	for (j=1; j<=kPolyLayer; j++)
  		{
		// This pass runs in every mode: it draws the borders once more and outlines every body
		// with 1 px black segments, so outlines sit on top of any fill.
		if(nLab[j]< 1)		//	рисуем линию раздела
			{
			c = kPol1[j];
			d = kPol2[j];
			m = -1;	
			for (k=c; k<=d; k++)
			  {
			  m++;
			  xr[m] = xPol[k];
			  yr[m] = yPol[k];
  			}  // for (k=c; k<=d; k++)
  			
			Point[] points = new Point[m+1];
  			for (k=0; k<=m; k++)
  			{
			    xp = xr[k]; 
			    yp = yr[k]; 
			    XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
			    points[k].X = xs1;
			    points[k].Y = ys1;
  			  }
   		    
  			if(nLab[j]==0)
  			{
		      // рисуем  линию границы рассчетного профиля красным цветом
		      Pen myPen = new Pen(Color.Red, 2);
		      for(k=1; k<=m; k++)
		      {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		      }  
		    }	// if(nLab[j]==0)
  			
		  if(nLab[j]<0)
  			{
  			if(xLab[j]>5)xLab[j]=1;
  			size = Convert.ToInt32(xLab[j]);
  			
		    // рисуем   границу геопрофиля
		    Pen myPen = new Pen(Color.Black, size);
		    
		    for(k=1; k<=m; k++)
		      {
			    xs1 = points[k-1].X;
			    ys1 = points[k-1].Y;
			    xs2 = points[k].X;
			    ys2 = points[k].Y;
		        Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		      }  
		    }
			}     	   //  if(nLab[j]<1)
					
		else
			{			//  рисуем контуры геологических тел
			c = kPol1[j];
			d = kPol2[j];
			// Only the listed vertices are joined; no segment closes the last vertex back to the
			// first unless the data repeats it.
			for (k=c+1; k<=d; k++)
			  {
			  // вначале рассчитываем координаты начала отрезка
			  xp = xPol[k-1]; 
			  yp = yPol[k-1]; 
			  XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs1, out ys1);
			  xp = xPol[k]; 
			  yp = yPol[k]; 
			  XYtoWIN(xp, yp, scaleWellToWin, xWellBegX, yWellBegY, xWellBegWin, yWellBegWin, out xs2, out ys2);
			  Pen myPen = new Pen(Color.Black, 1);
		      Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
		      myPen.Dispose();

  			}  // for (k=c+1; k<=d; k++)
  
			}
  		}
	}		//   DrawProfilGeo




	
	



	// Отображение коллекторов и флюидоупоров геофильтрационной модели
    public static void ItemDraw ( PaintEventArgs e, string fitemProf, int kFullItem, 
                                  double[] xSel, double[] ySel, int[] ktt, int[] ixSqu, int[] iySqu, int[] nColorItm,
                                  double scaleToWin, double xBegX, double yBegY, int xBegWin, int yBegWin, SolidBrush[] brColor)
    
    {
	  // Draws each item j as a white kItemX by kItemY box whose top-left corner is at (xSel[j],
	  // ySel[j]), filled pixel by pixel with the pattern for code ktt[j].
	  Graphics Line = e.Graphics;
	  int j, kx1, ky1, ix, iy, kItem, kItemX, kItemY, kSqu, k, colItem;
	  double xg, yg;
	  string itemNill="";
    int in_dis;

    for (j=1; j<=kFullItem; j++)
      {
      xg = xSel[j];
      yg = ySel[j];
      // Unlike WellHoleDraw, the item is not centred on its point and a (0,0) result is not
      // skipped.
      XYtoWIN(xg, yg, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out kx1, out ky1);
      k = ktt[j];
      // The code then reads kSqu entries, from index 1, of the ixSqu, iySqu and nColorItm arrays
      // passed in here.
      SelItemProf(fitemProf, k, out kItem, out kItemX, out kItemY, out kSqu, ixSqu, iySqu, nColorItm, out itemNill, out in_dis);
      
      // Five points with the last equal to the first close the rectangle.
      Point[] polyTrans = new Point[5];
      polyTrans[0].X = kx1;
      polyTrans[0].Y = ky1;	
      polyTrans[1].X = kx1 + kItemX;
      polyTrans[1].Y = ky1;	
      polyTrans[2].X = kx1 + kItemX;
      polyTrans[2].Y = ky1+kItemY;	
      polyTrans[3].X = kx1;
      polyTrans[3].Y = ky1+kItemY;	
      polyTrans[4].X = kx1;
      polyTrans[4].Y = ky1;
      SolidBrush fBrush = new SolidBrush(System.Drawing.Color.White);
	  Line.FillPolygon(fBrush, polyTrans);
      
      // Each entry paints one pixel at its offset from the box corner in brColor of its colour
      // index.
      for(int jj=1; jj<=kSqu; jj++)
      	{
      	ix = kx1 + ixSqu[jj];
      	iy = ky1 + iySqu[jj];
      	colItem = nColorItm[jj];
        SolidBrush fs = brColor[colItem];
		Line.FillRectangle(fs, ix, iy, 1, 1);

    		}

		} // for (j=1; j<=kFullItem; j++)
		
    } // ItemDraw 
	
	
	
    
    
    
	// Отображение текстовых комментариев геофильтрационной модели
    public static void TextDraw ( PaintEventArgs e, int kFullText, double[] xText, double[] yText, int[]ihText, string[]sName,
                                   double scaleToWin, double xBegX, double yBegY, int xBegWin, int yBegWin)

    {
	  // Writes each note j in italic Arial of size ihText[j] on a white box at its model point.
	  Graphics Line = e.Graphics;
	  int j, len, ky1, height, kx1, wText;
	  double yg=0.0, xg=0.0;
	  string myString="";
    for (j=1; j<=kFullText; j++)
      	{
      	len = ihText[j];
      	myString = sName[j];
      	// Sizes below 2 and empty strings are skipped.
      	if(len<2 || myString=="")continue;
      	xg = xText[j];
      	yg = yText[j];
      	XYtoWIN(xg, yg, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out kx1, out ky1);
      	// The width is estimated as two thirds of the size per character. For example, size 9 and
      	// "Well" give 4 * (9 - 3) = 24 px.
      	wText = myString.Length * (len - len/3);
      	height = len;
      	
		Point[] polyTrans = new Point[5];
		// The box extends 3 px past each end and 1 px above and below a height equal to the size.
		polyTrans[0].X = kx1 - 3;
		polyTrans[0].Y = ky1 - 1;	
		polyTrans[1].X = kx1 + wText + 3;
		polyTrans[1].Y = ky1 - 1;	
		polyTrans[2].X = kx1 + wText + 3;
		polyTrans[2].Y = ky1 + height + 1;	
		polyTrans[3].X = kx1 - 3;
		polyTrans[3].Y = ky1 + height + 1;	
		polyTrans[4].X = kx1 - 3;
		polyTrans[4].Y = ky1 - 1;
		SolidBrush ps = new SolidBrush(System.Drawing.Color.White);
		Line.FillPolygon(ps, polyTrans);

		SolidBrush textBrush = new SolidBrush(Color.Black);
		Font myFont = new Font("Arial",  len, FontStyle.Italic);  //  Bold  Italic
		// The text is moved up by a third of the size so that it sits inside the box.
		Line.DrawString(myString, myFont, textBrush, kx1 - 2, ky1 - len/3);
		ps.Dispose();
		textBrush.Dispose();
		myFont.Dispose();

		} // for (j=1; j<=kFullText; j++)
		
    } // TextDraw
	
	
	
	
	
	// отображение фиктивных скважин с перфорацией
	public static void DrawFakeWell( PaintEventArgs e, int kFake, string[] nameFake, double[] zFake, double[] dFake, int[] kFake1, int[] kFake2, double[] xFake, 
	int[] nFake, double[] yFake, double scaleToWin, double xBegX, double yBegY, int xBegWin, int yBegWin, SolidBrush[] brColor, Pen[] pnColor )
	{
	// Draws each fake well j as a vertical line from the top elevation zFake[j] down through its
	// layers kFake1[j]..kFake2[j], with a tick and a boxed cumulative depth at each layer bottom
	// and the name rotated above the top.
	Graphics Line = e.Graphics;
	string s= "";
	int c, d, xs1, ys1, xs2, ys2;
	double xp, yp, kf, mf;
	int sizeFont=7;
	int sizeLine=10;
	SolidBrush sBrush = new SolidBrush(Color.Black); 
	
  	Pen myPen = new Pen(Color.Black, 1);
	Font myFont = new Font("Arial",  sizeFont, FontStyle.Regular);	// Bold  Italic
	Point[] points = new Point[5];
	SolidBrush fBrush = new SolidBrush(Color.White); 
 
 	Pen myPenFake = new Pen(Color.Blue, 2);
	SolidBrush pBrush = new SolidBrush(Color.Blue);

	
// рисуем скважины
	for (int j=1; j<=kFake; j++)
    	{
    	c = kFake1[j];					// 	первый номер пласта
    	d = kFake2[j];					// 	последний номер пласта
    	mf = 0;
    	kf = 0;
	    for (int k=c; k<=d; k++)
		    {
		    // mf accumulates layer thicknesses and kf is the elevation of the current layer
		    // bottom. For example, zFake 100 with thicknesses 2.5 and 4 gives ticks at 97.5 and
		    // 93.5, labelled 2.50 and 6.50.
		    mf = mf + yFake[k]; 
		    kf = zFake[j] - mf;
		 
		    xp = xFake[j]; 
		    yp = kf; 
		    XYtoWIN(xp, yp, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xs1, out ys1);
		    // The tick runs 7 px to the right of the well line.
		    xs2 = xs1 + sizeFont;
		    ys2 = ys1;
			Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
			// A white box 21 px wide and 10 px tall, centred on the tick, sits behind the depth
			// text.
			points[0].X = xs2;
			points[0].Y = ys2 - sizeLine/2;
			points[1].X = xs2 + sizeFont * 3;
			points[1].Y = ys2 - sizeLine/2;
			points[2].X = xs2 + sizeFont * 3;
			points[2].Y = ys2 + sizeLine/2;
			points[3].X = xs2;
			points[3].Y = ys2 + sizeLine/2;
			points[4].X = xs2;
			points[4].Y = ys2 - sizeLine/2;
			Line.FillPolygon(fBrush, points);
			s = string.Format("{0:F2}", mf); 
			Line.DrawString(s, myFont, sBrush, xs2 - 2, ys2 - sizeFont);

			} // for (k=c; k<=d; k++)

		    // The well line runs from the top to the total depth mf; if kFake1 exceeds kFake2 it
		    // has zero length and no ticks are drawn.
		    xp = xFake[j]; 
		    yp = zFake[j]; 
		    XYtoWIN(xp, yp, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xs1, out ys1);
		    xp = xFake[j]; 
		    yp = zFake[j] - mf; 
		    XYtoWIN(xp, yp, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xs2, out ys2);
			Line.DrawLine(myPen, xs1, ys1, xs2, ys2);
			
			// The name is drawn at 270 degrees starting 14 px above the top of the well.
			RotText(e, nameFake[j], xs1, ys1 - 2 * sizeFont, sizeFont, 270, sBrush, 1);
			

		} // for (j=1; j<=kFake; j++)
		
	}	// DrawFakeWell




}  //  class BorderPointMerger
}  //  namespace MyProfile
