/*
 * Saves and reloads point and line sets in a binary file, decides which label points can be
 * printed without leaving the page or overlapping, and draws points, clipped lines and rotated
 * item inscriptions or symbols onto a print page. It also holds polyline helpers that flatten
 * spikes, smooth, resample, and interpolate on a plane. The drawing methods copy
 * xCorner/yCorner[1..5] into a 0-based five-vertex frame ring that in_out tests. They place map
 * coordinates relative to corner 2, using a pixel offset of 10*delta/(0.01*iScaleMap)/sPixInch
 * with y inverted. NewLine, Smooth1, SplineToSpl and Print_ItemLine compare counts with limits
 * passed through doubleArray or intArray, and show a message box and return when a count is too
 * large.
 */
using System;
using System.IO;
 
using System.Drawing;
using System.Drawing.Printing;
namespace MyMining
{
    partial class MiningGeometry
    {
 
   /// <summary>
   /// With iParam 1 writes the sets and with iParam 2 reads them back; other values do nothing. The
   /// layout is kp as Int32 followed by kp records of x, y and code, then kl followed by kl records
   /// of both endpoints, width and colour index. Arrays are 1-based, so index 0 is never written or
   /// read.
   /// </summary>
   public static void KeepLoadParts(int iParam, string fPntLine, ref int kp,
	double[] xp, double[] yp, int[] np,ref int kl, double[] xa, double[] ya,
	 double[] xb, double[] yb, int[] nw, int[] nc)
{

if (iParam == 1)
   { if (File.Exists(fPntLine))
		File.Delete(fPntLine);

	// An existing file is deleted first so that CreateNew does not fail on it; the write order
	// here must match the read order below field for field.
	FileStream fs = new FileStream(fPntLine, FileMode.CreateNew);
     BinaryWriter r = new BinaryWriter(fs);

   r.Write(kp);
   if (kp > 0)
       for (int i = 1; i <= kp; i++)
     { r.Write(xp[i]);     r.Write(yp[i]);     r.Write(np[i]);
	 }

   r.Write(kl);
   if (kl > 0)
    for (int i = 1; i <= kl; i++)
	{ r.Write(xa[i]);     r.Write(ya[i]);     r.Write(xb[i]);	r.Write(yb[i]);
	  r.Write(nw[i]);	   r.Write(nc[i]);	 }

	r.Close();
    fs.Close();}


if (iParam == 2)
{  kp = kl = 0;
   // A missing file leaves both counts at zero instead of raising an error.
   if (File.Exists(fPntLine))
   {	FileStream fs = new FileStream(fPntLine, FileMode.Open, FileAccess.Read);
        BinaryReader r = new BinaryReader(fs);
	// Any read error, such as a truncated file, resets both counts to zero; array entries already
	// read are left in place.
	try
	 {
        kp = r.ReadInt32();
		if (kp > 0)
          for (int i = 1; i <= kp; i++)
		  {	xp[i] = r.ReadDouble();
  		    yp[i] = r.ReadDouble(); 
		    np[i] = r.ReadInt32(); }
  
		kl = r.ReadInt32();
   if (kl > 0)
    for (int i = 1; i <= kl; i++)
	{	xa[i] = r.ReadDouble();
		ya[i] = r.ReadDouble(); 
		xb[i] = r.ReadDouble(); 
	    yb[i] = r.ReadDouble();
  	    nw[i] = r.ReadInt32();
		nc[i] = r.ReadInt32(); }
  
	}
    catch (System.Exception)
      {  kp = kl = 0; Console.WriteLine("The Read operation failed as expected.");   }
	finally
	{    r.Close();
        fs.Close();}}}


}

/// <summary>
/// The points kept for labelling go to pName..np at 0-based indices 0..kp. ind collects 1-based
/// indices of rejected points as scratch. The input arrays sName..nCode are reordered in place.
/// </summary>
public static void Select_PrevPrint(int ixPixel, int iyPixel,
 double[] xCorner,double[] yCorner,int hSymb,
 int kPnt,string[] sName, double[] xPnt,double[] yPnt,
 double[] zPnt,int[] nCode, out int kp,string[] pName, double[] xp,
 double[] yp, double[] zp,int[] np,int[] ind)
{

string s="";
double xx,yy,zz,dy,xCross,yCross;
double x1,y1,x2,y2,x3,y3,x4,y4;
int kkk, in_pol, nVr, nPol,nrr,nInd;
int kVr=-1;
double[] xVr = new double[10];
double[] yVr = new double[10];
double[] xPol = new double[10];
double[] yPol = new double[10];
double[] zPol = new double[10];
double[] yPolc = new double[10];
kp=-1;

if (kPnt > 0) 
{  kp = kPnt;
   for (int i = 0; i <= kPnt; i++)
   {pName[i]=sName[i]; xp[i]=xPnt[i];yp[i]=yPnt[i];
   zp[i]=zPnt[i];np[i]=nCode[i];}
}

// For kPnt 1 the copy above is the result (kp = 1, indices 0 and 1); for kPnt 0 or less nothing is
// copied and kp stays -1.
if (kPnt < 2)
	return;

// Exchange sort by ascending x, so each label box, which extends to the right of its point, is
// only tested against later points.
kp = -1;
for (int i = 0; i < kPnt; i++)
{   kkk=i + 1;
  for (int j = kkk; j <= kPnt; j++)
    { if (xPnt[i] > xPnt[j])
      {  s = sName[i];
         xx = xPnt[i];
         yy = yPnt[i];
         zz = zPnt[i];
         nrr = nCode[i];
         sName[i] = sName[j];
         xPnt[i] = xPnt[j];
         yPnt[i] = yPnt[j];
         zPnt[i] = zPnt[j];
         nCode[i] = nCode[j];
         sName[j] = s;
         xPnt[j] = xx;
         yPnt[j] = yy;
         zPnt[j] = zz;
         nCode[j] = nrr;}}}

// Corners 1..5 become the frame ring xVr/yVr[0..4], leaving kVr at 4.
for (int i = 1; i <= 5; i++)
       {kVr = kVr + 1; 
        xVr[kVr] = xCorner[i]; 
        yVr[kVr] = yCorner[i]; }

// преобразование
xx=(6 * hSymb * (xVr[2] - xVr[1])) / ixPixel;
yy=( hSymb * (yVr[1] - yVr[0])) / iyPixel;

nInd = 0;
for (int i = 0; i <= kPnt; i++)
       {//точки попадащие в область печати

         in_pol = in_out(kVr, ref xVr, ref yVr,xPnt[i], yPnt[i]);
         if (in_pol != 0)
         {
         // The box spans x to x+xx and y-yy to y+yy, with corner 0 repeated as corner 4 to close
         // it.
         xPol[0] = xPnt[i]; 
         yPol[0] = yPnt[i] - yy;
	     xPol[1] = xPnt[i];
         yPol[1] = yPnt[i] + yy;
	     xPol[2] = xPnt[i] + xx;
         yPol[2] = yPnt[i] + yy;
	     xPol[3] = xPnt[i] + xx;
         yPol[3] = yPnt[i] - yy;
         xPol[4] = xPol[0];
         yPol[4] = yPol[0];
	     // A box past the right edge xVr[2], above yVr[2] or below yVr[3] marks its point as
	     // rejected.
	     nPol = 4;

       // выход за область печати
        if (xPol[2] > xVr[2]) 
         {nInd=nInd+1; ind[nInd]=i; }
        else if (yPol[2] > yVr[2]) 
         {nInd=nInd+1; ind[nInd]=i; }
        else if (yPol[3] < yVr[3]) 
         {nInd=nInd+1; ind[nInd]=i; }
        else
        {
        // пересечения других выносок с область печати
          in_pol=0;
          // An earlier kept label may already have marked this point as overlapped; such a point
          // is still kept when its code is nonzero.
          if (nInd > 0)
            for (int nr = 1; nr <= nInd; nr++)
            {if (ind[nr] == i) 
              {in_pol = in_pol + 1; break;}}

         if (in_pol <= 0 || nCode[i] != 0)
         {
          kp = kp + 1;
          pName[kp] = sName[i];
          xp[kp] = xPnt[i];
          yp[kp] = yPnt[i];
          zp[kp] = zPnt[i];
          np[kp] = nCode[i];
          // The last point has no later points left to mark.
          if (i == kPnt)
             continue;

          // Every later unmarked point whose box edges cross this box is marked, so a kept label
          // suppresses overlapping labels to its right.
          for (int j = i + 1; j <= kPnt; j++)
          {  in_pol=0;
             if (nInd > 0)
            for (int nr = 1; nr <= nInd; nr++)
            {if (ind[nr] == j) 
              {in_pol = in_pol + 1; break;}}
     
         if (in_pol <= 0)
         {
         zPol[0] = xPnt[j]; 
         yPolc[0] = yPnt[j] - yy;
	     zPol[1] = xPnt[j];
         yPolc[1] = yPnt[j] + yy;
	     zPol[2] = xPnt[j] + xx;
         yPolc[2] = yPnt[j] + yy;
	     zPol[3] = xPnt[j] + xx;
         yPolc[3] = yPnt[j] - yy;
         zPol[4] = zPol[0];
         yPolc[4] = yPolc[0];

	     nVr = 4;

         nrr=0;
         for (int k1 = 1; k1 <= nPol; k1++)
             {x1=xPol[k1 - 1]; y1=yPol[k1 - 1];
              x2=xPol[k1]; y2=yPol[k1];
              for (int k2 = 1; k2 <= nVr; k2++)
              {x3=zPol[k2 - 1]; y3=yPolc[k2 - 1];
               x4=zPol[k2]; y4=yPolc[k2];
               in_pol = 1;
				// Any non-zero xCross or yCross counts as a crossing, and one crossing ends both
				// edge loops.
				TwoLine(x1,y1,x3,y3, x2,y2, x4,y4,out xCross, out yCross, ref in_pol);

              if (xCross!=0 || yCross!=0)
              {nrr=nrr+1; break;}
              }
              if (nrr>0) break;
             }

         if (nrr > 0)
         {nInd=nInd+1; ind[nInd]=j;}

 
         }}}}}
      } //точки попадащие в область печати



// ------ выбор выносок с пересечениями text и сохранение их в pname
        xx=0;
        // Second pass: each in-frame point with a nonzero code is appended unless a kept point
        // with code 0 or less lies within 0.003 of it.
        for (int i=0;i<=kPnt;i++)
        { in_pol = in_out(kVr, ref xVr, ref yVr,xPnt[i], yPnt[i]);
        if (in_pol != 0 && nCode[i] != 0)
        {
            in_pol = 0;
            for (int nl=0; nl<=kp; nl++)
            {  if (np[nl] <= 0)
                {xx = xPnt[i]-xp[nl]; yy = yPnt[i]-yp[nl];
                dy=Math.Sqrt(xx * xx + yy * yy); 
                if (dy < 0.003)
                {in_pol=in_pol+1; break;}}
            }

            
          if (in_pol<=0)
          {
              kp = kp + 1;
            pName[kp] = sName[i];
            xp[kp] = xPnt[i];
            yp[kp] = yPnt[i];
            zp[kp] = zPnt[i];
            np[kp]=nCode[i]; 
         }  
        }
        }  
       
}

/// <summary>
/// Draws the kp points and kl segments stored by KeepLoadParts, both 1-based, offset from page
/// pixel (ix, iy) at corner 2.
/// </summary>
public static void Print_PartLines(PrintPageEventArgs e,
    double sPixInch, int iScaleMap, 
    double[] xCorner,double[] yCorner,int kp, 
    double[] xp,double[] yp,int[] np,int kl,
    double[] xa,double[] ya,double[] xb,double[] yb, 
    int[] nw,int[] nc,double[] xc,double[] yc,
    double[] xd,double[] yd,double[] xt,double[] yt,
    int[] nDop,int[] nDop1,int[] nDop2, SolidBrush[] brColor, Pen[] pnColor, int ix,int iy, int iColorPrint)
{
 
double x1,x2,a;
int xx,xit,in_pol, nVr, kVr;
double[] xVr = new double[10];
double[] yVr = new double[10];
int i, j, k, l, m, kkk, n,p;
kVr = -1;
int iii=0;
double hh,xn,yn;
int xb1,yb1,xn1,yn1;


if (kp == 0 && kl == 0)
    return;


// Pixel offset = 10*dx/a/sPixInch; e.g. iScaleMap 1000 (a = 10), dx 5 and sPixInch 0.1 give 50
// pixels.
a = 0.01 * iScaleMap;

kVr = -1;
for (i = 1; i <= 5; i++)
{
kVr = kVr + 1;
xVr[kVr] = xCorner[i];
yVr[kVr] = yCorner[i];
}
// печать точек выносок

if (kp > 0) 
   for (int nl=1;nl<=kp;nl++)
   {   
      in_pol = in_out(kVr, ref xVr, ref yVr,xp[nl], yp[nl]);
   if (in_pol != 0)
    { hh = xp[nl] - xCorner[2]; xn = yp[nl] - yCorner[2];
      n = System.Convert.ToInt32(10 * hh / a / sPixInch);
      m = System.Convert.ToInt32(10 * xn / a / sPixInch);

		xb1 = ix + n;
        yn1 = iy - m;
       
		j=np[nl];
		// With iColorPrint 0, every item uses brush or pen index 1 instead of its own code.
		if (iColorPrint == 0) j=1;
        SolidBrush s1 = brColor[j];
        
		// Each point is a 2x2 pixel square starting one pixel up and to the left.
		e.Graphics.FillRectangle(s1, xb1-1, yn1-1, 2, 2);     
    }
   } 
// печать линий выносок
if (kl == 0)
   return;

//исключить линии выходящие за пределы чистой карты
for (int nl=1;nl<=kl;nl++)
{   in_pol = in_out(kVr, ref xVr, ref yVr,xa[nl], ya[nl]);
    nVr     = in_out(kVr, ref xVr, ref yVr,xb[nl], yb[nl]);
   // A segment is processed only when at least one endpoint is inside the frame; a segment
   // crossing the frame with both ends outside is not drawn.
   if (in_pol != 0 || nVr != 0)
    {  l = 0;
       xt[l] = xa[nl]; 
       yt[l] = ya[nl]; l = l + 1;
       xt[l] = xb[nl];
       yt[l] = yb[nl];
       x1 = 0; yn = 0; x2 = 0; k = 0;
	   // The results are read as k+1 pieces, where piece n1 covers vertices nDop1[n1]..nDop2[n1]
	   // of xc/yc; k below zero leaves nothing to draw.
	   ClipLine(kVr, xVr, yVr, l, xt, yt, x1, yn, x2, out k, nDop1, nDop2, xc, yc, nDop, xd, yd);				

    if (k >= 0)
    {
    for (int n1 = 0; n1 <= k; n1++)
    {
        iii = nDop1[n1];
        p = nDop2[n1];

       for (int k1 = iii + 1; k1 <= p; k1++)
    {  
        hh=xc[k1 - 1] - xCorner[2]; xx = System.Convert.ToInt32(10 * hh / a / sPixInch);
        xn=yc[k1 - 1] - yCorner[2]; xit = System.Convert.ToInt32(10 * xn / a / sPixInch);
        xb1 = ix + xx;
        yb1 = iy - xit;
       
        hh=xc[k1] - xCorner[2]; xx = System.Convert.ToInt32(10*hh / a / sPixInch);
        

        xn=yc[k1] - yCorner[2]; xit = System.Convert.ToInt32(10 * xn / a / sPixInch);

        xn1 = ix + xx;
        yn1 = iy - xit;
        Point p1 = new Point(xb1, yb1);
        Point p2 = new Point(xn1, yn1);
        i = nw[nl];
        j = nc[nl];
       if (iColorPrint == 0) j=1;
        Pen p3 = pnColor[j];
        // The width is set on the pen object held in pnColor, so the pen keeps it afterwards.
        p3.Width = (float)i;
        e.Graphics.DrawLine(p3, p1, p2);
  }}}
 }}}


/// <summary>
/// For each item with a nonzero numItem inside the frame, draws either a rotated inscription or a
/// rotated symbol, depending on the kp from SelItemLine.
/// </summary>
public static void Print_ItemLine(PrintPageEventArgs e, string fitemLine, 
  double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner, 
 int kItem, int[] numSign,int[] numItem, double[] xItem, double[] yItem,
 double[] azim, int[] itemLoc,int[] nBaseSymb, string[] sInscr, double[] hInscr,
	int[] iColInscr, int[] ixSqu, int[] iySqu,int[] nColorItm, int[] nDop1,int[] nDop2, SolidBrush[] brColor,
	Pen[] pnColor, int iColorPrint, int xPageBeg, int yPageBeg)
{
 
int m, n, p, Siz;
 
double z1, z2, arrowA;
double pi = 3.1415926;
string s = "";
int h1, w1, in_pol, brightRot, nVr, kVr;
double[] xVr = new double[10];
double[] yVr = new double[10];
int i, j, k, l, kp; 
kVr = -1;
double zp;
int nn;
int xx, xn,iii,ind;
double xc1,yc1;
int xb1,yb1,xn1,yn1;

j=0; w1=0; k=0; h1=0; kp=0;

int nDopLimit=999999;
// The limit is passed through doubleArray for the three per-item arrays; if kItem exceeds it, a
// message is shown and nothing is drawn.
doubleArray(xItem, ref nDopLimit); doubleArray(yItem, ref nDopLimit);
doubleArray(azim, ref nDopLimit);
if (kItem > nDopLimit)
     { System.Windows.Forms.MessageBox.Show("Index array Print_ItemLine");
      return;}

SolidBrush MyBrushs = new SolidBrush(System.Drawing.Color.Black);

// zp plays the role of a in Print_PartLines; items are placed from corner 2 at page pixel
// (xPageBeg, yPageBeg).
zp = 0.01 * iScaleMap;

kVr = -1;
for (i = 1; i <= 5; i++)
{       kVr = kVr + 1;
        xVr[kVr] = xCorner[i];
        yVr[kVr] = yCorner[i];
}

for (int ni=1;ni<=kItem;ni++)
  {if (numItem[ni] != 0)
   { 
  z1 =azim[ni];
  // z2 is the azimuth turned a quarter turn and wrapped below 2π; e.g. z1 = 5.0 gives 6.5708 -
  // 6.2832 = 0.2876.
  z2 = z1 + 0.5 * pi;
  if (z2 > 2 * pi) z2 = z2 - 2 * pi;
  m=numSign[ni]; n=numItem[ni];
  // m indexes the sign tables: itemLoc gives the text placement p, and nBaseSymb gives the size
  // class.
  p=itemLoc[m];  Siz = nBaseSymb[m];
    xc1 = xItem[ni] - xCorner[2];
    yc1 = yItem[ni] - yCorner[2];

	in_pol = in_out(kVr, ref xVr, ref yVr,xItem[ni], yItem[ni]);
     if (in_pol != 0)
     {
       n=numItem[ni];
       xx = System.Convert.ToInt32(10 * xc1 / zp / sPixInch);
       xn = System.Convert.ToInt32(10 * yc1 / zp / sPixInch);

	   xb1=xPageBeg+xx;
	   yn1=yPageBeg-xn;
       // For a negative n, SelItemLine is skipped and kp, s, h1, w1 and k keep the previous item's
       // values.
       if (n > 0)
	   SelItemLine(fitemLine, n, out kp, out h1, out w1, out k,
       ixSqu, iySqu, nColorItm, out s, out j);
     
   if (kp > 0)
   {l = s.Length;
   s=sInscr[m];
   arrowA=hInscr[m];
   j = iColInscr[m];
     SolidBrush myBrush = brColor[j];
    // i is the text height in pixels and nn is 80 percent of it; e.g. hInscr 2.5 with sPixInch
    // 0.25 gives i = 10 and nn = 8.
    i =System.Convert.ToInt32(arrowA / sPixInch);;
    nn =System.Convert.ToInt32(0.8*i);
      brightRot = RadGrad(azim[ni]);
    // Placement 2 centres the text on the point, over a white 5-pixel line reaching l*nn pixels
    // each way along the azimuth that blanks what lies beneath.
    if (p == 2)
     {xx = System.Convert.ToInt32(xb1-l*nn*Math.Cos(z1));
      xn =System.Convert.ToInt32(yn1-l*nn*Math.Sin(z1));

      xn1 = System.Convert.ToInt32(xb1+l*nn*Math.Cos(z1));
      yb1 = System.Convert.ToInt32(yn1+l*nn*Math.Sin(z1));

	  Pen p1=new Pen(System.Drawing.Color.White);
	  p1.Width=5F;
	  e.Graphics.DrawLine(p1,xx, xn, xn1,yb1);
	  p1.Dispose();
     
       if (iColorPrint == 0)
       RotTextPrevPrint(e, s,xb1, yn1, i, brightRot, MyBrushs, 1); 
       if (iColorPrint > 0)
       RotTextPrevPrint(e, s,xb1, yn1, i, brightRot, myBrush, 1); 
      }

     // Placement 1 moves the anchor back along z2 by nn pixels, or by the full height i for size
     // class 8; for classes above 8 the anchor stays at pixel (0,0).
     if (p == 1)
     {xx = 0; xn = 0;
     if (Siz < 8)
     {xx = xb1 - System.Convert.ToInt32(nn * Math.Cos(z2));
      xn = yn1 - System.Convert.ToInt32(nn * Math.Sin(z2));
     }
     if (Siz == 8)
     {xx = xb1 - System.Convert.ToInt32(i * Math.Cos(z2));
      xn = yn1 - System.Convert.ToInt32(i * Math.Sin(z2));
     }

     if (iColorPrint == 0)
     RotTextPrevPrint(e, s, xx,  xn, 
	                               i, brightRot, MyBrushs, 1);
     if (iColorPrint > 0)
     RotTextPrevPrint(e, s, xx, xn, 
	                               i, brightRot, myBrush, 1);
    }

     // Placement 3 mirrors placement 1 by moving the anchor forward along z2.
     if (p == 3)
     {xx = 0; xn = 0;
     if (Siz < 8)
    {
      xx = xb1 + System.Convert.ToInt32(nn * Math.Cos(z2));
      xn = yn1 + System.Convert.ToInt32(nn * Math.Sin(z2));
     }
     if (Siz == 8)
     {xx = xb1 + System.Convert.ToInt32(i * Math.Cos(z2));
      xn = yn1 + System.Convert.ToInt32(i * Math.Sin(z2));
     }
     if (iColorPrint == 0)
      RotTextPrevPrint(e, s, xx, xn, i, 
	                 brightRot, MyBrushs, 1);
     if (iColorPrint > 0)
	 RotTextPrevPrint(e, s, xx, xn, i, 
	                 brightRot, myBrush, 1);
    }}
   

   // kp 0 draws a symbol: the anchor moves back by half of w1 along z2 and half of h1 along z1,
   // and each of the k offsets ixSqu/iySqu is rotated by z1 into nDop1/nDop2 for Print_SignDraw.
   if (kp == 0)
    {iii = h1 / 2; ind = w1 / 2;
     xx = xb1 - System.Convert.ToInt32(ind * Math.Cos(z2));
     xn = yn1 - System.Convert.ToInt32(ind * Math.Sin(z2));
     xx = xx - System.Convert.ToInt32(iii * Math.Cos(z1));
     xn = xn - System.Convert.ToInt32(iii * Math.Sin(z1));
      for (int ni1=1;ni1<=k;ni1++)
      {nDop1[ni1] = System.Convert.ToInt32(ixSqu[ni1] * Math.Cos(z1));
      nDop1[ni1] = nDop1[ni1] - System.Convert.ToInt32(iySqu[ni1] * Math.Sin(z1));
      nDop2[ni1] = System.Convert.ToInt32(ixSqu[ni1] * Math.Sin(z1));
      nDop2[ni1] = nDop2[ni1] + System.Convert.ToInt32(iySqu[ni1] * Math.Cos(z1));
      }
    Print_SignDraw(e, xx, xn,k, nDop1, nDop2, nColorItm, brColor, iColorPrint);
   }}}
  }
MyBrushs.Dispose();


}
 
 /// <summary>
 /// Interpolates z at (xt, yt) on the plane through the first three points by Cramer's rule on edge
 /// vectors from point 0. E.g. (0,0,0), (1,0,1), (0,1,2) at (0.5,0.5): d1 = -1, d2 = 2, d3 = 1, zt
 /// = 0 + 0.5 + 1 = 1.5, matching z = x + 2y. d3 is zero for collinear points.
 /// </summary>
 public static void Treyg(double[] x, double[] y,
	 double[] z, double xt, double yt, out double zt)
	{ zt=0;
		double q1, q2, q3, q4, r, e, f, g, d1, d2, d3;

		q1 = x[1] - x[0]; q2 = x[2] - x[0];
		q3 = y[1] - y[0]; q4 = y[2] - y[0];
		e = z[1] - z[0];  f= z[2] - z[0];
		g = xt - x[0];   r = yt - y[0];
		d1 = q3 * f - q4 * e; d2 = q1 * f - q2 * e;
		d3 = q1 * q4 - q2 * q3; 
		q1 = g * d1 / d3; q2 = r * d2 / d3;
		zt = (z[0] - q1 + q2);
}

 /// <summary>
 /// Repeatedly flattens sharp spikes in x/y[0..k], rewriting x, y and k in place and leaving the
 /// last pass in xt/yt with kt; nd, xd, yd, xp and yp are 1-based scratch for the spikes of a pass.
 /// </summary>
 public static void NewLine(ref int k, double[] x, double[] y,
	 int[] nd, double[] xd, double[] yd, double[] xp, double[] yp, 
 out int kt, double[] xt, double[] yt)
{
 int n,in_pol, kk,kkk;
int n2 = 0;
double dist=0;
int iteration, exit_code,jj,lvb;
double x3, y3, x4, y4, d,dd1,dd2,dd3,b, g, kd3;
double rt1=dist;
double rt2=dist;
double rt3=dist;
kt=0;
double dd, xx5, yy6; 

int nLimit=999999;
doubleArray(x, ref nLimit); doubleArray(y, ref nLimit);
intArray(nd, ref nLimit); doubleArray(xd, ref nLimit);
doubleArray(yd, ref nLimit); doubleArray(xp, ref nLimit);
doubleArray(yp, ref nLimit); 
if (k > nLimit)
     { System.Windows.Forms.MessageBox.Show("Index array NewLine");
      return;}
nLimit=999999;
doubleArray(xt, ref nLimit); doubleArray(yt, ref nLimit);
exit_code = 0;
// Ends closer than 0.1 mark the line as closed (exit_code 1), and its last vertex then takes x[1]
// as its next neighbour.
x3 = x[k] - x[0];
y3 = y[k] - y[0];
dd = Math.Sqrt(x3 * x3 + y3 * y3);
 if (dd < 0.1)
      exit_code = 1;

 kk = -1;
 // Up to 100 passes; a pass that finds no spike copies x/y into xt/yt and returns early.
 for (iteration = 1; iteration <= 100; iteration++)
 {kk = -1;
  dist = 9.9999999e+006;
 n = 0; n2 = -1; 
  for (kkk = 1; kkk <= k; kkk++)
   {if (exit_code == 1 && kkk != k)
    {   
	x3  = x[kkk + 1] - x[kkk - 1];
    y3  = y[kkk + 1] - y[kkk - 1];
	rt1 = Math.Sqrt(x3 * x3 + y3 * y3);
      x3  = x[kkk] - x[kkk - 1];
      y3  = y[kkk] - y[kkk - 1];
	  rt2 = Math.Sqrt(x3 * x3 + y3 * y3);
      x3  = x[kkk + 1] - x[kkk];
      y3  = y[kkk + 1] - y[kkk];
	  rt3 = Math.Sqrt(x3 * x3 + y3 * y3);
      }

  if (exit_code == 1 && kkk == k)
  {    x3  = x[kkk - 1] - x[1];
      y3  = y[kkk - 1] - y[1];
	rt1 = Math.Sqrt(x3 * x3 + y3 * y3);

   x3  = x[kkk] - x[kkk - 1];
   y3  = y[kkk] - y[kkk - 1];
   rt2 = Math.Sqrt(x3 * x3 + y3 * y3);

   x3  = x[1] - x[kkk];
   y3  = y[1] - y[kkk];
   rt3 = Math.Sqrt(x3 * x3 + y3 * y3);

 }

 if (exit_code == 0 && kkk != k)
 {            x3 = x[kkk + 1] - x[kkk - 1];
              y3 = y[kkk + 1] - y[kkk - 1];
	   rt1 = Math.Sqrt(x3 * x3 + y3 * y3);
       x3 = x[kkk] - x[kkk - 1];
       y3 = y[kkk] - y[kkk - 1];
       rt2 = Math.Sqrt(x3 * x3 + y3 * y3);
       x3 = x[kkk + 1] - x[kkk];
       y3 = y[kkk + 1] - y[kkk];
       rt3 = Math.Sqrt(x3 * x3 + y3 * y3);
 }
 if (exit_code == 0 && kkk == k)
     continue;
        // rt1 is the chord between the neighbours, and rt2 and rt3 are the sides to the vertex; g
        // projects the vertex onto the chord by the law of cosines, and b is its height above the
        // chord.
        g = (rt1 * rt1 + rt2 * rt2 - rt3 * rt3) / (2 * rt1);
		b = Math.Sqrt(rt2 * rt2 - g * g); // расстояние от точки до прямой

    // A spike is a vertex whose chord is shorter than half its height. E.g. with neighbours (0,0),
    // (1,0) and vertex (0.5,3), rt1 = 1 and b = 3, so it qualifies; at height 2 rt1 would have to
    // be below 1, and it is not.
    if (rt1 < 0.5 * b) //b - расстояние до прямой rt1-расстояние до кости
      {n = n + 1; nd[n] = kkk;
       // Record the chord midpoint and the vertex; on a closed line the last vertex uses x[1] as
       // its next neighbour.
       xd[n] = 0.5 * (x[kkk - 1] + x[kkk == k ? 1 : kkk + 1]);
       yd[n] = 0.5 * (y[kkk - 1] + y[kkk == k ? 1 : kkk + 1]);
       xp[n] = x[kkk];
       yp[n] = y[kkk];
      }
    }
	if (n == 0) //n - число пересечений
   {kt = k;
    for (jj = 0; jj <= k; jj++)
     { xt[jj] = x[jj]; yt[jj] = y[jj];}
    return;
   }

   // Rebuild: each spike vertex moves halfway toward its chord midpoint, so (0.5,3) becomes
   // (0.5,1.5), while other vertices are copied. Vertex 0 is never a spike.
   for (kkk = 0; kkk <= k; kkk++)
   {n2 = 0;
    for (jj = 1; jj <= n; jj++)
     { if (nd[jj] == kkk)
      { n2 = jj; break;}
	 }
    if (n2 == 0)
      {kk = kk + 1;
// kk above the limit taken from xt/yt stops the method with kt = 0.
if (kk > nLimit)
     { System.Windows.Forms.MessageBox.Show("Index array NewLine");
      kt=0;
      return;}

       xt[kk] = x[kkk];
       yt[kk] = y[kkk];

      }
  
   if (n2 > 0)
      {kk = kk + 1;
if (kk > nLimit)
     { System.Windows.Forms.MessageBox.Show("Index array NewLine");
      kt=0;
      return;}
		xt[kk] = 0.5 * (xd[n2] + xp[n2]);
        yt[kk] = 0.5 * (yd[n2] + yp[n2]);}}
  
   // A closed line is closed again with x[0] when the rebuilt end lies 0.003 or more from the
   // start.
   if (exit_code > 0)
    {x3 = xt[kk] - xt[0];
    y3 = yt[kk] - yt[0];
	
	dd = Math.Sqrt(x3 * x3 + y3 * y3);
    if (dd >= 0.003) 
      {kk = kk + 1;
if (kk > nLimit)
     { System.Windows.Forms.MessageBox.Show("Index array NewLine");
      kt=0;
      return;}
        xt[kk] = x[0];
        yt[kk] = y[0];
      }}
  // This pass's result becomes the input of the next pass.
  k = kk;
  for (jj = 0; jj <= kk; jj++)
   {x[jj] = xt[jj]; y[jj] = yt[jj];
      }}
  kt = kk;
}

  /// <summary>
  /// Pulls the dense polyline xs/ys[0..ks] in place toward the coarse polyline x/y[0..k].
  /// </summary>
  public static void Smooth1(double hSect, int k, double[] x, double[] y, int ks, double[] xs, double[] ys)
 {int n,n2, kk2, n3, ftrain, lvb, j3, kkk2, iOnSeg;
  double x3,  y3, d, dist, z4, z5, d3, xj, yj,a, b, x4, y4;
  double pi = 3.1415926;
  n3 = 0; n2=n3; kk2=n2;
  int nLimit=999999;
doubleArray(x, ref nLimit); doubleArray(y, ref nLimit);
if (k > nLimit)
     { System.Windows.Forms.MessageBox.Show("Index array Smooth1");
      return;}
nLimit=999999;
doubleArray(xs, ref nLimit); doubleArray(ys, ref nLimit);
if (ks > nLimit)
     { System.Windows.Forms.MessageBox.Show("Index array Smooth1");
      return;}
  if (hSect > 0.5)
  return;
  // Only the exact values 0.5, 0.2 and 0.1 select a strength n2 of 2, 5 or 8; any other value,
  // such as 0.3, returns unchanged.
  if (hSect==0.5)  n2 = 2;
  if (hSect==0.2)  n2 = 5;
  if (hSect==0.1)  n2 = 8;
  if (n2 == 0)
  return;

  // For segment n, n3 and ftrain are the dense indices nearest its start and end, forced to 0 and
  // ks at the ends of the line.
  for (n = 1; n <= k; n++)
    {dist = 9.9999999e+006; n3 = 0;
     for (kk2 = 0; kk2 <= ks; kk2++)
    {  x3 = xs[kk2] - x[n - 1];   y3 = ys[kk2] - y[n - 1];
      d = Math.Sqrt(x3 * x3 + y3 * y3);
     if (d < dist) {dist = d; n3 = kk2;}
    }
    if (n == 1)  n3 = 0;
      dist = 9.9999999e+006; ftrain = 0;
    for (kk2 = 0; kk2 <= ks; kk2++)
    {    x3 = xs[kk2] - x[n];   y3 = ys[kk2] - y[n];
         d = Math.Sqrt(x3 * x3 + y3 * y3);
    if (d < dist) { dist = d; ftrain = kk2;}
    }
    if (n == k)  ftrain = ks;
    kkk2 = ftrain - n3;
    // Only spans of four or more dense steps are adjusted, and only their interior points.
    if (kkk2 >= 4)
     {lvb = n3 + 1;
    for (j3 = lvb; j3 < ftrain; j3++)
    {x4 = 0; y4 = 0;
      DistPnt(xs[j3], ys[j3], x[n - 1], y[n - 1],
       x[n], y[n], out dist, out iOnSeg, out x4, out y4);
     // Points whose foot (x4, y4) falls on the segment are moved: strength 2 halves the offset,
     // while otherwise offsets of 0.05 or more shrink to d/n2 in the same direction, e.g. 1.0 with
     // hSect 0.1 becomes 0.125.
     if (iOnSeg!=0)
     {if (n2 == 2)
      {z4 = 0.5 * (xs[j3] + x4); z5 = 0.5 * (ys[j3] + y4);
                xs[j3] = z4; ys[j3]=z5;
       }
      else
       {x3 = xs[j3] - x4; y3 = ys[j3] - y4;
        d = Math.Sqrt(x3 * x3 + y3 * y3);
        if (d >= 0.05)
       {d3 = Math.Atan2(y3, x3);
        if (d3 < 0) d3 = d3 + 2 * pi;
        z5 = d / n2;
                xs[j3] = x4 + z5 * Math.Cos(d3);
                ys[j3] = y4 + z5 * Math.Sin(d3);
       }}
   }}}}
}

 /// <summary>
 /// Maps a style code to iLine, iBlank and iDop, and any unlisted code, including 0, gets 0, 5, 0.
 /// Styles 1 and 2 give 20 with no blank, 3 gives 20 with blank 5, 4 gives 10 with blank 5, 5 adds
 /// iDop 10, and 6 and 7 add iDop 2.
 /// </summary>
 public static void StyleParameters(int iStyle, out 
 int iLine ,out int iBlank,out int iDop)
 {
 iLine = 0; iBlank = 5; iDop = 0;
 if (iStyle == 1 || iStyle == 2) { iLine = 20; iBlank = 0; }
 if (iStyle == 3) { iLine = 20; }
 if (iStyle == 4) { iLine = 10;}
 if (iStyle == 5) { iLine = 20; iDop = 10;}
 if (iStyle == 6) { iLine = 20; iDop = 2;}
 if (iStyle == 7) { iLine = 20; iDop = 2;}
}

 /// <summary>
 /// Resamples x/y[0..k] at steps of rt = 0.2 into xs/ys, keeping the original vertices and
 /// returning the last index in ks.
 /// </summary>
 public static void SplineToSpl(int k, double[] x, double[] y,
	   out int ks, double[] xs, double[] ys)
 {int n,kk; 
 double dx,dy,dist,e,a,pi,rest;
 double rt = 0.2;
 int nn=999999;
doubleArray(xs, ref nn); doubleArray(ys, ref nn);
// nn, as left by doubleArray for xs and ys, less three, caps ks; past the cap a message is shown
// and ks keeps the points already written.
nn=nn-3;
  pi = 3.1415926;
  ks = 0;
   xs[ks] = x[0];
   ys[ks] = y[0];
   for (n = 1; n <= k; n++)
    { dx = x[n] - x[n - 1];
    dy = y[n] - y[n - 1];
    dist = Math.Sqrt(dx * dx + dy * dy);
    // A segment of 0.2 or less contributes only its end vertex.
    if (dist <= rt)
      {if (ks > nn)
      { System.Windows.Forms.MessageBox.Show("Index array SplineToSpl");
      return;}
        ks = ks + 1;
        xs[ks] = x[n];
        ys[ks] = y[n];
        continue;
      }
    e = Math.Atan2(dy, dx);
	if (e < 0) e = e + 2 * pi;
    a = 0;
    // Stepping a by 0.2 adds a point at each step. A remainder under 0.04 appends the end vertex
    // instead, and an overshoot of 0.04 or more overwrites the last point with the end. E.g.
    // length 0.5 gives points at 0.2 and 0.4, and the 0.4 point is then replaced by the end;
    // length 0.41 gives 0.2 and then the end.
    do
    {a = a + rt;
    if (a >= dist)
      { rest = System.Convert.ToDouble(a - dist);
      if (rest < 0.2 * rt)
       {if (ks > nn)
        { System.Windows.Forms.MessageBox.Show("Index array SplineToSpl");
      return;}
        ks = ks + 1; xs[ks] = x[n]; ys[ks] = y[n];
        break;
       }
       xs[ks] = x[n]; ys[ks] = y[n]; break; }
     if (a < dist)
      { rest = System.Convert.ToDouble(dist - a);
   if (rest < 0.2 * rt )
  {if (ks > nn)
     { System.Windows.Forms.MessageBox.Show("Index array SplineToSpl");
      return;}
     ks = ks + 1;  xs[ks] = x[n]; ys[ks] = y[n]; break;}
   if (ks > nn)
     { System.Windows.Forms.MessageBox.Show("Index array SplineToSpl");
      return;}
       ks = ks + 1;
       xs[ks] = x[n - 1] + a * Math.Cos(e);
       ys[ks] = y[n - 1] + a * Math.Sin(e);
      continue;}}
    while (a < dist); }
 }

 }}
