/*
 * Builds point lists that outline triangles and hexagons on a pixel grid and joins in the output
 * of GridCircle and CircleRad. It also shifts rows of legend entries by one row pitch, keeps and
 * reads records in binary files, and draws bold captions. The shape methods take the box from the
 * first grid cell's centre to the last one's. They walk a closed outline in xe/ye edge by edge
 * through GridLine and append the points to xCell/yCell from index 1. UpSign, DownSign and
 * DownItem find row length and pitch in yRect the same way. LastDelete writes the record layout
 * that SelSymbPnt reads, and SelItemProf and SelItemPoly read a shorter one.
 */
using System;
using System.IO;
using System.Windows.Forms;
//########################################################
using System.Drawing;
using System.Drawing.Imaging;

namespace MyProfile
{
    internal partial class BorderPointMerger
    {
//############################################################################
        public static void GridTriangle(int iParam, int kx, int[] ixPix,
                 int ky, int[] iyPix, int kPxy, double[] x1Pix, double[] y1Pix,
                 double[] x2Pix, double[] y2Pix, out int kCell, double[] xCell,
                 double[] yCell, out int ke, double[] xe, double[] ye, 
                 double[] xr, double[] yr, out int iCond)
        {
    // Outlines one of four triangles inside the grid and collects its cell points. iParam 1–2 put
    // the apex on the xc side, 3–4 on the xa side, 5–6 at yc and 7–8 at ya, and even values also
    // add whole cells. Points land in xCell/yCell at 1..kCell. The outline stays in xe/ye as ke
    // edges, with vertex ke repeating vertex 0. Any other iParam leaves ke and kCell at zero.
    double xa,ya,xc,yc,x;
    // xt/yt hold one cell as a closed five-point rectangle: corners 0..3 plus a repeat of corner
    // 0.
    double[] xt = new double[10];
    double[] yt = new double[10];
    int j,k,it,n,n1;

    iCond = 0; ke = 0; kCell = 0;
    // dlt goes in at 999999 and comes back through ref from each of the four calls; the value left
    // after the last call, less ten, caps kCell so no point is written past that index.
    int dlt = 999999; 
    BorderPointMerger.doubleArray(xCell,ref dlt);
    BorderPointMerger.doubleArray(yCell,ref dlt);
    BorderPointMerger.doubleArray(xe,ref dlt);
    BorderPointMerger.doubleArray(ye,ref dlt);

    int kCellMax = dlt - 10;

    // xa/ya is the centre of the first grid cell and xc/yc the centre of the last; e.g. ixPix
    // 0,10,20,30,40 with kx = 5 gives xa = 5 and xc = 35.
    xa = 0.5 * (ixPix[1] + ixPix[2]);
    ya = 0.5 * (iyPix[1] + iyPix[2]);
    xc = 0.5 * (ixPix[kx-1] + ixPix[kx]);
    yc = 0.5 * (iyPix[ky-1] + iyPix[ky]);
//
    if( (iParam==1) || (iParam==2) )   { 
        ke=3; xe[0]=xa; ye[0]=ya; 
        xe[1]=xc; ye[1]=0.5*(ya+yc); xe[2]=xa; ye[2]=yc;
        xe[3]=xa; ye[3]=ya;
    }
    if( (iParam==3) || (iParam==4) ) {
        ke=3; xe[0]=xa; ye[0]=0.5*(ya+yc); 
        xe[1]=xc; ye[1]=ya; xe[2]=xc; ye[2]=yc;
        xe[3]=xa; ye[3]=0.5*(ya+yc);
    }
    if( (iParam==5) || (iParam==6) )  {
        ke=3; xe[0]=xa; ye[0]=ya; xe[1]=xc; ye[1]=ya;
        xe[2]=0.5*(xa+xc); ye[2]=yc; xe[3]=xa; ye[3]=ya;
    }
    if( (iParam==7) || (iParam==8) )   {
        ke=3; xe[0]=xa; ye[0]=yc; xe[1]=0.5*(xa+xc); ye[1]=ya;
        xe[2]=xc; ye[2]=yc; xe[3]=xa; ye[3]=yc;
    }
//
    n1 = 0;
    // Each edge runs from vertex k-1 to vertex k; the points read from xr/yr at 1..n1 are appended
    // in edge order.
    for(k=1;k<=ke;k++) {
        xa=xe[k-1]; ya=ye[k-1]; xc=xe[k]; yc=ye[k];
//
        BorderPointMerger.GridLine(kPxy,x1Pix,y1Pix,x2Pix,y2Pix,xa,ya,xc,yc,out n1,xr,yr,
                out iCond);
        // A negative iCond from GridLine ends the method at once, leaving the points gathered so
        // far in xCell with kCell counting them.
        if(iCond < 0)            return;
        if(n1 > 0) {    
            for(it=1; it<=n1; it++)  {   
                kCell++;
                // Past the cap a message box is shown and the method returns with kCell one above
                // the last index written.
                if(kCell > kCellMax) {
                    MessageBox.Show("Index array GridTriangle");
                    return;
                }
                xCell[kCell] = xr[it]; yCell[kCell] = yr[it];
            }
        } 
    } 
//  
    if(iParam == 2  ||  iParam == 4  ||  iParam == 6  ||  iParam == 8)  {
        for(j=1;j<=kPxy;j++) {
            n = 4;
            // Corners go x1/y1, x1/y2, x2/y2, x2/y1, so the ring walks the cell's edges in order.
            xt[0]=x1Pix[j]; yt[0]=y1Pix[j]; xt[1]=x1Pix[j]; yt[1]=y2Pix[j];
            xt[2]=x2Pix[j]; yt[2]=y2Pix[j]; xt[3]=x2Pix[j]; yt[3]=y1Pix[j];
            xt[4]=xt[0]; yt[4]=yt[0];
            it=0;
            for(k=0;k<n;k++)   {
                // Only corners for which in_out gives a positive value are counted; a cell with
                // any other corner is skipped.
                x = BorderPointMerger.in_out(ke,ref xe,ref ye,xt[k],yt[k]);
                if(x > 0)    it++;
            }
            // When all four corners pass, five points are appended, the fifth closing the ring, so
            // each filled cell adds a closed rectangle after the outline points.
            if(it == 4)  {
                for(k=0;k<=n;k++) {
                    kCell++;
                    if(kCell > kCellMax) {
                        MessageBox.Show("Index array GridTriangle");
                        return;
                    }
                    xCell[kCell] = xt[k];  yCell[kCell] = yt[k];
                }
            }
        }
    }
} 
//####################################################################
        public static void GridHexagon(int iParam, int kx, int[] ixPix,
            int ky, int[] iyPix, int kPxy, double[] x1Pix, double[] y1Pix,
            double[] x2Pix, double[] y2Pix, out int kCell, double[] xCell,
            double[] yCell, out int ke, double[] xe, double[] ye, 
            double[] xr, double[] yr, out int iCond)
        {   
    // Works like GridTriangle but for a hexagon. The box is first cut to a square, Hexagon builds
    // the outline and its edges go through GridLine. iParam 2 adds whole cells; any other value
    // gives the outline only.
    double xa,ya,xc,yc,dlX,dlY,shag;       
    double[] xt = new double[10];    
    double[] yt = new double[10];    
    int i,j,k,k1,kd,it;  

    iCond = 0; ke = 0; kCell = 0;
    int dlt = 999999;   
    BorderPointMerger.doubleArray(xCell,ref dlt);
    BorderPointMerger.doubleArray(yCell,ref dlt);
    BorderPointMerger.doubleArray(xe,ref dlt);
    BorderPointMerger.doubleArray(ye,ref dlt);
    int kCellMax = dlt - 10;

    xa = 0.5 * (ixPix[1] + ixPix[2]);
    ya = 0.5 * (iyPix[1] + iyPix[2]);
    xc = 0.5 * (ixPix[kx-1] + ixPix[kx]);
    yc = 0.5 * (iyPix[ky-1] + iyPix[ky]);
//
    dlX = xc - xa;   
    dlY = yc - ya;   
//
    if(dlX > dlY)   {
        xc = xa + dlY;
    }
    if(dlY > dlX)   {
        yc = ya + dlX;
    }
    // shag is the spacing of the first two grid lines, the step Hexagon uses to size the flat
    // sides.
    shag = 1.0 * (ixPix[2] - ixPix[1]);
    BorderPointMerger.Hexagon(xa,ya,xc,yc,shag,out ke,xe,ye);
//
    k1 = 0;
    for(k=1;k<=ke;k++) {
        xa = xe[k-1];  ya = ye[k-1];  xc = xe[k];  yc = ye[k];
        BorderPointMerger.GridLine(kPxy,x1Pix,y1Pix,x2Pix,y2Pix,xa,ya,xc,yc,out k1,
                xr,yr,out iCond);
        if(iCond < 0)            return;
        if(k1 > 0) {
            for(it=1; it<=k1; it++)  {   
                kCell = kCell + 1;
                if(kCell > kCellMax) {
                    MessageBox.Show("Index array GridHexagon");
                    return;
                }
                xCell[kCell] = xr[it];   yCell[kCell] = yr[it];
            }
        } 
    } 
//               
    if(iParam == 2) {   
        // Cells are added only when in_out is positive at all four corners, each as a closed
        // five-point ring, as in GridTriangle.
        for(j=1;j<=kPxy;j++) {           
            kd = 4;       
            xt[0]=x1Pix[j]; yt[0]=y1Pix[j]; xt[1]=x1Pix[j]; yt[1]=y2Pix[j];
            xt[2]=x2Pix[j]; yt[2]=y2Pix[j]; xt[3]=x2Pix[j]; yt[3]=y1Pix[j];
            xt[4]=xt[0]; yt[4]=yt[0];
            it=0;
            for(k=0;k<kd;k++)  {
                i = BorderPointMerger.in_out(ke,ref xe,ref ye,xt[k],yt[k]);
                if(i > 0)     it++; 
            }
            if(it == 4) {       
                for(k=0;k<=kd;k++) {
                    kCell = kCell + 1;
                    if(kCell > kCellMax) {
                        MessageBox.Show("Index array GridHexagon");
                        return;
                    }
                    xCell[kCell] = xt[k]; yCell[kCell] = yt[k];
                }
            }   
        }
    }  
}
//####################################################################
        public static void Hexagon(double x1, double y1, double x2, double y2,
         double shag, out int ke, double[] xe, double[] ye)
        {
    // Builds a closed hexagon in the box x1..x2, y1..y2, with flat sides on y1 and y2 and points
    // at mid-height on x1 and x2. zz1, half the width less shag, is the length of each flat side,
    // and zz2 centres it. E.g. x1 = 0, x2 = 40, shag = 10 gives zz1 = 10 and zz2 = 15. The
    // vertices are then (15,y2), (25,y2), (40,mid), (25,y1), (15,y1), (0,mid) and back to (15,y2),
    // so ke = 6.
    ke=0;              
    double xa,xb,xc;         
    double ya,yb,yc,zz1,zz2;
//   
    int dlt = 999999; 
    BorderPointMerger.doubleArray(xe,ref dlt);
    BorderPointMerger.doubleArray(ye,ref dlt);

    int kCellMax = dlt - 10;
    // The width must exceed twice shag for zz1, and so the flat sides, to have positive length.
    zz1 = 0.5 * (x2 - x1) - shag;
    zz2 = 0.5 * (x2 - x1 - zz1);
    xe[0] = x1 + zz2;    
    ye[0] = y2;  
    ke++;  
    if(ke > kCellMax) {
        MessageBox.Show("Index array Hexagon");
        return; 
    }
    xe[ke] = xe[0] + zz1 ;    
    ye[ke] = y2;               
//               
    ke++;
    xe[ke] = x2;      
    ye[ke] = 0.5 * (y1 + y2);      
//   
    xa = xe[0];    
    ya = y1;      
    xb = xa + zz1;    
    yb = y1;     
//               
    ke++;
    xe[ke] = xb;      
    ye[ke] = yb;
    ke++;
    xe[ke] = xa;      
    ye[ke] = ya;      
    ke++;
    xe[ke] = x1;      
    ye[ke] = 0.5 * (y1 + y2);     
    ke++;
    // The last vertex repeats the first, which closes the ring for callers that walk edges k-1 to
    // k.
    xe[ke] = xe[0];      
    ye[ke] = ye[0];                  
}                           
//####################################################################
        public static void ConcentricCircle(int kx, int[] ixPix, int ky, 
            int[] iyPix, int kPxy, double[] x1Pix, double[] y1Pix,double[] x2Pix,
            double[] y2Pix, out int kCell, double[] xCell, double[] yCell,
            out int ke, double[] xe, double[] ye, double[] xr, double[] yr,
            double[] xd, double[] yd, out int iCond)
        { 
    // Outlines two nested boxes with GridCircle and joins their points. The first run uses the
    // squared box and writes straight into xCell; the second uses a smaller box and writes to
    // xd/yd, which are then appended. The second run overwrites ke, xe and ye, so they hold the
    // inner outline on return. A negative status from either run sets iCond to -99 but does not
    // stop the method.
    double xa,ya,xc,yc,rad,xCent,yCent,zz;     
    double drx,dry;
    int k,it,n,n1;   

    n = 0;  n1 = 0;
    //     
    iCond = 0;  ke = 0;  kCell = 0;  
    int dlt = 999999; 
    BorderPointMerger.doubleArray(xCell,ref dlt);
    BorderPointMerger.doubleArray(yCell,ref dlt);
    BorderPointMerger.doubleArray(xe,ref dlt);
    BorderPointMerger.doubleArray(ye,ref dlt);

    int kCellMax = dlt - 10;
    xa = 0.5 * (ixPix[1] + ixPix[2]);
    ya = 0.5 * (iyPix[1] + iyPix[2]);
    xc = 0.5 * (ixPix[kx-1] + ixPix[kx]);
    yc = 0.5 * (iyPix[ky-1] + iyPix[ky]);

    // rad is the spacing of the first two grid lines and is passed unchanged to both GridCircle
    // runs.
    rad = 1.0 * (ixPix[2] - ixPix[1]);
//       
    drx = xc - xa;
    dry = yc - ya;
//       
    if(drx > dry)   {
        xc = xa + dry;
    }
    if(dry > drx)   {
        yc = ya + drx;
    }
//
    xCent = 0.5 * (xa + xc);      
    yCent = 0.5 * (ya + yc);      
//
    GridCircle(xa,ya,xc,yc,rad,kPxy,x1Pix,y1Pix,x2Pix,y2Pix,out kCell,xCell,
            yCell,out ke,xe,ye,xr,yr,out n);
    if(n < 0)    iCond = -99;
//
    xa = 0.5 * (ixPix[1] + xCent);
    ya = 0.5 * (iyPix[1] + yCent);
    xc = 0.5 * (ixPix[kx] + xCent);
    yc = 0.5 * (iyPix[ky] + yCent);
    GridCircle(xa,ya,xc,yc,rad,kPxy,x1Pix,y1Pix,x2Pix,y2Pix,out n1,xd,yd,
            out ke,xe,ye,xr,yr,out n);
    if(n < 0)    iCond = -99;
    // Inner points follow the outer ones, continuing from the kCell the first run returned.
    if(n1 > 0)   {
        for(it=1; it<=n1; it++)  {   
            kCell = kCell + 1;
            if(kCell > kCellMax) {
                MessageBox.Show("Index array ConcentricCircle");
                return;
            }
            xCell[kCell] = xd[it]; yCell[kCell] = yd[it];  
        }
    } 
//                
}         
//####################################################################
        public static void TriangleCircle(int kx, int[] ixPix, int ky, int[] iyPix,
            int kPxy, double[] x1Pix, double[] y1Pix,double[] x2Pix, double[] y2Pix,
            out int kCell, double[] xCell, double[] yCell, out int ke,
            double[] xe, double[] ye, double[] xr, double[] yr, double[] xDat,
            double[] yDat, out int iCond)
        { 
    // Outlines the triangle with its apex at ya and its base at yc, then adds what CircleRad
    // returns for a centre and distance found inside it. The centre is found by stepping up the
    // middle line from the base until the distance walked passes the distance DistPnt gives to the
    // edge xt[0]–xt[1]. Points from both go to xCell/yCell from index 1.
    double xa,ya,xc,yc,xCent,dist,drx,dry,d,xb,yb,h,rad;     
    double[] xt = new double[10];    
    double[]  yt = new double[10];    
    int n,k,n1,nd;   
//   
    iCond = 0;  ke = 0;  kCell = 0;  
    xa = 0.5 * (ixPix[1] + ixPix[2]);
    ya = 0.5 * (iyPix[1] + iyPix[2]);
    xc = 0.5 * (ixPix[kx-1] + ixPix[kx]);
    yc = 0.5 * (iyPix[ky-1] + iyPix[ky]);
//
    rad = 1.0 * (ixPix[2] - ixPix[1]); 
//                   
    xt[0] = xa;   yt[0] = yc;
    xt[1] = 0.5 * (xa + xc);  yt[1] = ya;
    xt[2] = xc;   yt[2] = yc;  
    xt[3] = xa;   yt[3] = yc;
    n = 3;
//
    xCent = 0.5 * (xa + xc);   
    h = yc;
    dist = 0.0;  
    xb = xCent;  yb = h;
    // h starts on the base line and moves by rad per step while dist grows by rad, for at most ky
    // - 1 steps. The loop stops at the first step where nd > 0 and dist exceeds d; e.g. a base at
    // 35 with rad = 10 checks h = 25 (dist 10), then h = 15 (dist 20), and so on.
    for(int i=1; i<ky; i++)   {
        h = h - rad;
        dist = dist + rad;
        BorderPointMerger.DistPnt(xb,h,xt[0],yt[0],xt[1],yt[1],out d,out nd,out drx,out dry);
        if(nd > 0 && dist > d)   break;
    }
    // dist is taken back by one step and yb is set half a step from h toward the base; a stop at h
    // = 15 with rad = 10 gives dist = 10 and yb = 20.
    dist = dist - rad;
    yb = h + 0.5*rad;
//
    n1 = 0;
    for(k=1;k<=n;k++) {
        xa = xt[k-1]; ya = yt[k-1]; xc = xt[k]; yc = yt[k];
        BorderPointMerger.GridLine(kPxy,x1Pix,y1Pix,x2Pix,y2Pix,xa,ya,xc,yc,out n1,xr,yr,
                out iCond);
        if(iCond < 0)      return;
        // Outline points are stored before the CircleRad points, each batch in the order it was
        // returned.
        if(n1 > 0) {   
            for(int it=1; it<=n1; it++)  {   
                kCell = kCell + 1;
                xCell[kCell] = xr[it];   yCell[kCell] = yr[it];
            }
        } 
    } 
//
    BorderPointMerger.CircleRad(dist,xb,yb,rad,kPxy,x1Pix,y1Pix,x2Pix,y2Pix,out n1,xr,
                yr,out ke,xe,ye,xDat,yDat,out iCond);
    if(iCond < 0)  return;
    if(n1 > 0) {   
        for(int it=1; it<=n1; it++)  {  
            kCell++;
            xCell[kCell] = xr[it];   yCell[kCell] = yr[it];
        }
    } 
}         
//####################################################################
        public static void UpSign(int kRect, double[] yRect, int pixHei, out int iCond)
        {
    // Moves every row of yRect by one row pitch when the last row's y is not under pixHei less
    // that pitch. iCond is 0 when nothing moves and stays 99 when rows move. Entries 1..kRect are
    // laid out row by row, with the same count in each full row.
    int number, k, j, m, n, l, k1;
    double dly = 0;
    number = 1;
    int adr;
    iCond = 99;
    // number counts the leading entries whose rounded y lies within 2 of the first entry's, which
    // makes it the row length; the scan stops at the first entry further away. Convert.ToInt32
    // rounds to the nearest integer, with halves going to even.
    adr = System.Convert.ToInt32(yRect[1]);
    for (j = 2; j <= kRect; j++)
    {
        k = System.Convert.ToInt32(yRect[j]);
        if (adr == k)       number++;
        else
        {
            if (adr > k)        dly = adr - k;
            if (k > adr)        dly = k - adr;
            if (dly > 2.0)      break;
            number++;
        }
    }
    // The first entry of the second row gives the signed pitch dly, its y less the first row's;
    // yRect must hold an element at number + 1 even when every entry is in one row.
    k = System.Convert.ToInt32(yRect[number + 1]);
    dly = k - adr;
    // m is the row count, rounded up for a short last row; e.g. kRect = 10 and number = 4 give m =
    // 2, plus 1, so 3.
    m = kRect / number;
    adr = kRect - m * number;
    if (adr > 0)        m++;
    // Adding number m times to 1 - number gives 1 + (m - 1)·number, the first index of the last
    // row; that is 9 in the same example.
    n = -number + 1;
    for (k1 = 1; k1 <= m; k1++) n = n + number;
    k = System.Convert.ToInt32(yRect[n]);
    // When the last row's y is still under pixHei - dly, nothing is moved.
    if (k < (pixHei - dly))
    {
        iCond = 0; return;
    }
    l = number;
    n = -number + 1;
    // Each pass shifts a row's first entry, then the entries after it up to the next multiple of
    // number or kRect; with number = 4 and kRect = 10 the passes cover 1–4, 5–8 and 9–10.
    // Subtracting dly lowers each y by one pitch.
    for (k1 = 1; k1 <= m; k1++)
    {
        n = n + number; k = n;
        yRect[n] = yRect[n] - 1.0 * dly;
        // A row start equal to kRect means a one-entry last row, and the method ends after
        // shifting it.
        if (n == kRect) return;
        for (j = 1; j < l; j++)
        {
            k++;
            yRect[k] = yRect[k] - 1.0 * dly;
            if (k == kRect)       break;
            int d1 = k / number;
            int m1 = k - d1 * number;
            if (m1 == 0) break;
        }
    }
}  //END _UpSign_
//###############################################################################
        public static void DownSign(int kRect, double[] yRect, out int iCond)
        {
    // Does what UpSign does but in the other direction. number, dly and m are found the same way,
    // but the test is on the first row and dly is added. Rows move only when the first row's
    // rounded y is under 5; iCond then stays 99, otherwise it is 0.
    int number, k, j, m, n, l, k1;
    double dly = 0;
    number = 1;
    int adr;
    iCond = 99;
    adr = System.Convert.ToInt32(yRect[1]);
    for (j = 2; j <= kRect; j++)
    {
        k = System.Convert.ToInt32(yRect[j]);
        if (adr == k)
        {
            number++; continue;
        }
        if (adr > k)        dly = adr - k;
        if (k > adr)        dly = k - adr;
        if (dly > 2.0)      break;
        number++;
    }
    k = System.Convert.ToInt32(yRect[number + 1]);
    dly = k - adr;
    m = kRect / number;
    adr = kRect - m * number;
    if (adr > 0)    m++;
    k = System.Convert.ToInt32(yRect[1]);
    if (k >= 5)
    {
        iCond = 0; return;
    }
    l = number;
    n = -number + 1;
    // Each row is walked as in UpSign, but adding dly, so every y grows by one pitch; e.g. rows at
    // 2, 27 and 52 with pitch 25 become 27, 52 and 77.
    for (k1 = 1; k1 <= m; k1++)
    {
        n = n + number; k = n;
        yRect[n] = yRect[n] + 1.0 * dly;
        if (n == kRect) return;
        for (j = 1; j < l; j++)
        {
            k++;
            yRect[k] = yRect[k] + 1.0 * dly;
            if (k == kRect)      break;
            int d1 = k / number;
            int m1 = k - d1 * number;
            if (m1 == 0)      break;
        }
    }
}  //END _DownSign_
//#####################################################################
        public static void LastDelete(string fsymbPnt, string fPointPixel,
           ref int kSymbPnt)
        {
    // Rebuilds fsymbPnt as a copy of the first kSymbPnt - 1 records of fPointPixel, dropping the
    // last one, and sets kSymbPnt to the new count. With one record or none, fsymbPnt is just
    // deleted and the count set to 0. When fPointPixel does not exist and kSymbPnt > 1, neither
    // the file nor the count changes.
    int j;   
    int iLong,iWid,iHei,kPix,ix;
    int ia,i = 0,n,n1,n2;
    string s1 = "",s2 = "",s3 = "";
    double a,b;

    j = kSymbPnt;
    if(j <= 1)    {     // Special points  
        if(File.Exists(fsymbPnt)) {
            File.Delete(fsymbPnt);
        }
        kSymbPnt = 0;          
        return;                
    }       
//
    if(File.Exists(fPointPixel)) {
        j = kSymbPnt - 1;
        // The old file goes first because FileMode.CreateNew throws IOException if the file
        // exists.
        if(File.Exists(fsymbPnt)) { 
            File.Delete(fsymbPnt);  
        }

        FileStream output = new FileStream(fsymbPnt,FileMode.CreateNew);        
        BinaryWriter writer = new BinaryWriter(output);
        FileStream inPoint = new FileStream(fPointPixel,FileMode.Open, 
                         FileAccess.Read);        
        BinaryReader readPoint = new BinaryReader(inPoint); 
        long wPos = 0;
        try {
            // Each record is copied field by field in the layout SelSymbPnt reads: a string, the
            // flag ia, then a body chosen by ia.
            for(i=1;i<=j;i++) {
                wPos = output.Position;
                s3 = readPoint.ReadString();      ia = readPoint.ReadInt32();   
                writer.Write(s3);  writer.Write(ia);
                // The ia = 0 body is an int, a string, two doubles, width, height, kPix triples of
                // (double, double, int), then a count n and n triples of ints.
                if(ia == 0)  {   
                    iLong = readPoint.ReadInt32();   s1=readPoint.ReadString();
                    a = readPoint.ReadDouble();   b= readPoint.ReadDouble();
                    iWid = readPoint.ReadInt32();   iHei = readPoint.ReadInt32();
                    kPix = readPoint.ReadInt32();
                    writer.Write(iLong); writer.Write(s1);
                    writer.Write(a); writer.Write(b); writer.Write(iWid);
                    writer.Write(iHei);  writer.Write(kPix);
                    if(kPix > 0)   {
                        for(ix=1;ix<=kPix;ix++)  {
                            double d1=readPoint.ReadDouble();
                            double d2 = readPoint.ReadDouble();  
                            int ix1 = readPoint.ReadInt32();
                            writer.Write(d1);  writer.Write(d2);  writer.Write(ix1);
                        }
                    }
                    n=readPoint.ReadInt32();
                    writer.Write(n);
                    if(n > 0)    {
                        for(ix=1;ix<=n;ix++)  {
                            n1 = readPoint.ReadInt32(); n2 = readPoint.ReadInt32();
                            iLong=readPoint.ReadInt32();
                            writer.Write(n1);writer.Write(n2);writer.Write(iLong);
                        }
                    } 
                }
                // The ia > 0 body is two ints, a string, an int, a string, two doubles, width and
                // height, with no variable-length part. A negative ia copies only the string and
                // the flag.
                if(ia > 0)    {
                    n = readPoint.ReadInt32(); ix = readPoint.ReadInt32();     
                    s2 = readPoint.ReadString();
                    iLong = readPoint.ReadInt32();  s1 = readPoint.ReadString(); 
                    a = readPoint.ReadDouble(); 
                    b = readPoint.ReadDouble();
                    iWid = readPoint.ReadInt32(); iHei = readPoint.ReadInt32(); 
                    writer.Write(n); writer.Write(ix); 
                    writer.Write(s2); writer.Write(iLong); 
                    writer.Write(s1); writer.Write(a);
                    writer.Write(b); writer.Write(iWid); writer.Write(iHei);
                }  // END IF ia>0
            }  // END for i        
        } catch (Exception e) {
              Console.WriteLine("The Read operation failed as expected.");
              writer.Flush();
              output.SetLength(wPos);
              j = i - 1;
        }
//
        readPoint.Close();    inPoint.Close();       writer.Close();      
        output.Close();      kSymbPnt = j;
    }  
}
///###################################################################
        public static void DrawText(PaintEventArgs e, string sText, int hText,
                 int ixh, int iyh, int mColor, SolidBrush[] brColor)
        {
    // An empty caption draws nothing. Colour 0 is drawn with brColor[1], sizes under 5 are raised
    // to 5 points of bold Arial, and the text's top-left corner goes at ixh, iyh.
    if(sText == "")       return;
    Graphics g = e.Graphics;
    if(mColor == 0)  mColor = 1;
    if(hText < 5)     hText = 5;
    System.Drawing.Font vv = new Font("Arial",hText,System.Drawing.FontStyle.Bold);
    SolidBrush ch = brColor[mColor];
    g.DrawString(sText,vv,ch,ixh,iyh);
    vv.Dispose();
}
///###################################################################
        public static void SelItemProf(string fitemProf,int nSelect, out int iLong,
                out int iWid,out int iHei,out int kPix,int[] ixSqu,int[] iySqu,
                int[] nColor,out string sTxt,out int mClr)
        {
    //   nColor - counter color     mClr - color text        
    //         
    iLong = 0;   iWid = 0;   iHei = 0;   kPix = 0;
    // Reads the first nSelect records of fitemProf and returns the fields of the last one, so
    // nSelect is a 1-based record position. This layout has no description string and no
    // coordinate list. Each record is a string and the flag iLong. A 0 flag is followed by two
    // doubles, width, height and kPix int triples. A positive flag is followed by an int, mClr,
    // sTxt, two doubles, width and height.
    mClr = 0; sTxt="";
//          
    if(nSelect == 0)    return;
//
    if(File.Exists(fitemProf)) {
        // A missing file or an nSelect of 0 leaves all outputs zero or empty.
        FileStream inProf = new FileStream(fitemProf,FileMode.Open,FileAccess.Read);        
        BinaryReader readProf = new BinaryReader(inProf);
//
        try {
            for(int i=1;i<=nSelect;i++) {
                readProf.ReadString();
                iLong = readProf.ReadInt32(); 
                if(iLong == 0)   { 
                    readProf.ReadDouble();  readProf.ReadDouble();
                    iWid = readProf.ReadInt32();   iHei = readProf.ReadInt32();
                    kPix = readProf.ReadInt32();
                    if(kPix > 0)   {
                        // Squares fill ixSqu, iySqu and nColor from index 1; a later record with
                        // fewer squares leaves the higher slots from an earlier one.
                        for(int ix=1;ix<=kPix;ix++) { 
                            ixSqu[ix] = readProf.ReadInt32(); 
                            iySqu[ix] = readProf.ReadInt32(); 
                            nColor[ix] = readProf.ReadInt32();
                        }
                    }
                }
//                        
                if(iLong > 0)   {              
                    readProf.ReadInt32(); 
                    mClr = readProf.ReadInt32();        
                    sTxt = readProf.ReadString();  
                    readProf.ReadDouble();  readProf.ReadDouble();
                    iWid = readProf.ReadInt32();     iHei = readProf.ReadInt32(); 
                }    
           }  //END for i    
        }catch (Exception e)  {
             // A short or unreadable file ends the loop here, with the outputs holding whatever
             // was read before the failure.
             Console.WriteLine("The Read operation failed as expected.");
        }
        readProf.Close();        inProf.Close();
    }
}    //END _SelItemProf _           
///#################################
        public static void DownItem(int kRect, double[] yRect, out int iCond)
        {
    // Uses the same row scan as UpSign and DownSign and adds dly to every row. When the first
    // row's rounded y is already 230 or more, iCond is 0 and nothing changes; otherwise iCond
    // stays 99.
    int number,k,j,m,n,l,k1;
    double dly = 0;
    number = 1;      int adr;
    iCond = 99;       
    adr = System.Convert.ToInt32(yRect[1]);   
    for(j=2;j<=kRect;j++)   {        
        k = System.Convert.ToInt32(yRect[j]);
        if(adr == k)     number++;
        else   {
            if(adr > k)   dly = adr - k;
            if(k > adr)   dly = k - adr;
            if(dly > 2.0)   break;           
            number++;
        }
    }
    k = System.Convert.ToInt32(yRect[number + 1]);
    dly = k - adr;
    m = kRect / number;
    adr = kRect - m * number;
    if(adr > 0)    m++;
// d1 holds the rounded first y as a double, so the 230 test compares that rounded value.
double d1=System.Convert.ToInt32(yRect[1]);        
if(d1 >= 230.0)    { iCond=0;  return; }
//     
    l = number;
    n = -number + 1;
    for(k1=1;k1<=m;k1++) {        
        n = n + number; k = n;   
        yRect[n] = yRect[n] + 1.0 * dly;
        if(n == kRect)     return;          
        for(j=1;j<l;j++) {
           k++;
           yRect[k] = yRect[k] + 1.0 * dly;
           if(k == kRect)     break;
           int d2 = k / number;
           int m1 = k - d2 * number;
           if(m1 == 0)     break;
        }
    }
}    //END _DownItem _
//###########################
        public static void PolyDescription(out int kPolySymb,string[] symbPoly,int[] nSign1,
           int[] nItem,int[] nSign2,int[] nBackCol,int[] npTxtCol,
           double[] hpFont,string[] sInscr,int[] kOneSymb)
        {
    // Sets up one default polygon legend entry at index 1 and reports kPolySymb = 1. stringArray
    // may lower dlt through ref; below 9, a message is shown, kPolySymb stays 0 and no array is
    // written.
    kPolySymb = 0;
    int dlt = 999999;
    BorderPointMerger.stringArray(symbPoly,ref dlt);
    if(dlt < 9)     {
        MessageBox.Show("Index array DescribePoly"); 
        return;  
    }
//    
    symbPoly[1] ="User's description";  
    nSign1[1] = 1;   
    nItem[1] = 0;
    nSign2[1] = 1;
    nBackCol[1] = 10;
    kOneSymb[1] = 0;
    kPolySymb = 1;
}   //_END PolyDescription _
///############################################
        public static void PolySymbolKeep(string fileSymbPoly, int kPolySymb,
          int hSymbPoly, string[] sPolySymb, int[] npSign1, int[] xpSign1, 
          int[] ypSign1, int[] xpSymb, int[] ypSymb, int[] npItem, int[] xpItem, 
          int[] ypItem, int[] xpDescr, int[] ypDescr, int[] npSign2, int[] xpSign2, 
          int[] ypSign2, int[] nBackCol, int[] nOneSymb)
        {
    //
    if(File.Exists(fileSymbPoly)) {
        // Any existing file is removed so the CreateNew below can build it from scratch.
        File.Delete(fileSymbPoly);
    }
//
    FileStream output = new FileStream(fileSymbPoly,FileMode.CreateNew);         
    BinaryWriter writer = new BinaryWriter(output);
//
    writer.Write(kPolySymb);
    writer.Write(hSymbPoly);
    // Entries 1..kPolySymb are written, so index 0 of each array is never stored.
    for(int i=1;i<=kPolySymb;i++)   {
        writer.Write(sPolySymb[i]);
        writer.Write(npSign1[i]);     writer.Write(xpSign1[i]);     
        writer.Write(ypSign1[i]);
        writer.Write(xpSymb[i]);      writer.Write(ypSymb[i]); 
        writer.Write(npItem[i]);
        writer.Write(xpItem[i]);      writer.Write(ypItem[i]); 
        writer.Write(xpDescr[i]);     writer.Write(ypDescr[i]);  
        writer.Write(npSign2[i]);
        writer.Write(xpSign2[i]);     writer.Write(ypSign2[i]); 
        writer.Write(nBackCol[i]);    writer.Write(nOneSymb[i]); 
    }
//
    writer.Close(); 
    output.Close();
//      
}  //END _PolySymbolKeep 
//##################################################################### 
        public static void PolySymbCoord(int yBegin,int hSymbol,int kPolySymb,
           ref int[] xSign1,ref int[] ySign1,ref int[] xSymbol,ref int[] ySymbol,
           ref int[] xItem,ref int[] yItem,ref int[] xDescr,ref int[] yDescr,
           ref int[] xSign2, ref int[] ySign2)
        {  
    // Lays out kPolySymb legend rows hSymbol apart, starting at yBegin, with fixed x columns 5,
    // 30, 80, 120 and 275 for the first sign, symbol, item, description and second sign.
    int i;
//
    int j = yBegin - hSymbol;
    // dlt is taken from intArray on xSymbol and ySymbol; a kPolySymb above it shows a message and
    // sets no coordinates.
    int dlt = 999999;
    BorderPointMerger.intArray(xSymbol, ref dlt);
    BorderPointMerger.intArray(ySymbol,ref dlt);

    if(kPolySymb > dlt)    {
        MessageBox.Show("Index array PolySymbCoord"); 
        return;  
    }
    for(i=1;i<=kPolySymb;i++) {   
        j = j + hSymbol;
        xSign1[i] = 5; ySign1[i] = j;
        xSymbol[i] = 30; ySymbol[i] = j;
        xItem[i] = 80; yItem[i] = j;
        xDescr[i] = 120; yDescr[i] = j;
        xSign2[i] = 275; ySign2[i] = j;        
    } 
}   //END _PolySymbCoord _  
    }   // end BorderPointMerger
}
