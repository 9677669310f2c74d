using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
///####################################################################
        public static void SelSymbPnt(string fsymbPnt, int nCodePnt, int kSymbPnt,
            int[] numRec,int[] numUser,out int iLong,out int iWid,out int iHei,
            out string sDscr,out int kPix,int[] ixSqu,int[] iySqu,int[] nColor,
            out string sTxt,out int mClr)
        {
    // Finds the record for user code nCodePnt and returns its fields. First it looks up nCodePnt's
    // position nr in numUser[1..kSymbPnt]. Then it reads the records of fsymbPnt in order until
    // one whose leading string, as an integer, equals nr. Outputs stay zero or empty when nCodePnt
    // is 0, when the code is not in numUser, or when the file is missing, and are cleared when a
    // read fails.
    int i,ix,kp,nr,nn;
    string s1,s3;
    sDscr = ""; s1 = "";
    int i1,a3;
    
    //   nColor - counter color     mClr - color text        
    //
    nn=0;   iLong = 0;   iWid = 0;   iHei = 0;   kPix = 0;   mClr=0;
    sTxt = "";
    ////     
    if(nCodePnt == 0)    return;            
    nr = 0;
    // If a code appears more than once in numUser, the first match is used.
    if(kSymbPnt > 0)   {    
        for(i=1;i<=kSymbPnt;i++)  {
            if(numUser[i] == nCodePnt) {
                nr = i;
                break;
            }
        }       
    }
    if(nr == 0)    return;
//          
    if(File.Exists(fsymbPnt)) {
        FileStream inSymb = new FileStream(fsymbPnt,FileMode.Open,FileAccess.Read);        
        BinaryReader readSymb = new BinaryReader(inSymb);
//
        try {
            for(i=1;i<=kSymbPnt;i++) {
                s3 = readSymb.ReadString(); 
                // The leading string must be a plain integer, or Convert.ToInt32 throws
                // FormatException. The catch below absorbs it and clears the outputs.
                nn = System.Convert.ToInt32(s3);
                iLong = readSymb.ReadInt32(); 
                if(iLong == 0)   { 
                    i1 = readSymb.ReadInt32();
                    sDscr = readSymb.ReadString();
                    double d1 = readSymb.ReadDouble(); 
                    double d2 = readSymb.ReadDouble();
                    iWid = readSymb.ReadInt32(); 
                    iHei = readSymb.ReadInt32();
                    kp = readSymb.ReadInt32();
                    // The kp triples of (double, double, int) are read only to move past them. The
                    // square list that follows fills ixSqu, iySqu and nColor from index 1, so
                    // those arrays need kPix + 1 elements.
                    if(kp > 0)  {
                        for(ix=1;ix<=kp;ix++) { 
                            double d3 = readSymb.ReadDouble(); 
                            double d4 = readSymb.ReadDouble();  
                            int i2 = readSymb.ReadInt32();
                        }
                    }
                    kPix = readSymb.ReadInt32();
                    if(kPix > 0)  {
                        for(ix=1;ix<=kPix;ix++) { 
                            ixSqu[ix] = readSymb.ReadInt32(); 
                            iySqu[ix] = readSymb.ReadInt32(); 
                            nColor[ix] = readSymb.ReadInt32();
                        }
                    }
                }
//                        
                if(iLong > 0)   { 
                    a3 = readSymb.ReadInt32();   mClr = readSymb.ReadInt32();  
                    sTxt = readSymb.ReadString();   i1 = readSymb.ReadInt32();      
                    sDscr=readSymb.ReadString();  double d5 = readSymb.ReadDouble();      
                    double d6 = readSymb.ReadDouble();
                    iWid = readSymb.ReadInt32();     iHei = readSymb.ReadInt32(); 
                }    
                // Every record read overwrites the fields, so if no record number equals nr the
                // outputs describe the last record in the loop.
                if(nr == nn)      break;
           }  //END for i    
        }catch (Exception e)  {
             Console.WriteLine("The Read operation failed as expected.");
             iLong = 0;   iWid = 0;   iHei = 0;   kPix = 0;   mClr = 0;
             sDscr = "";   sTxt = "";
        }
//                
        readSymb.Close();        inSymb.Close();
    }
}  

///#################################
        public static void SelItemPoly(string fitemPoly, int nSelect, out int iLong,
            out int iWid, out int iHei, out int kPix, int[] ixSqu, int[] iySqu,
            int[] nColor, out string sTxt, out int mClr)
        {
    // Reads fitemPoly with the same layout and selection rule as SelItemProf, returning the fields
    // of the nSelect-th record.
    int i,ix;

    //   nColor - counter color     mClr - color text        
    //         
    iLong = 0;  iWid = 0;  iHei = 0;  kPix = 0;
    mClr = 0; sTxt = "";
//          
    if(nSelect == 0)    return;
//
    if(File.Exists(fitemPoly)) {
        FileStream inPoly = new FileStream(fitemPoly,FileMode.Open,FileAccess.Read);        
        BinaryReader readPoly = new BinaryReader(inPoly);
//
        try {
            for(i=1;i<=nSelect;i++) {
                readPoly.ReadString();
                iLong = readPoly.ReadInt32(); 
                if(iLong == 0)   { 
                    readPoly.ReadDouble();  readPoly.ReadDouble();
                    iWid = readPoly.ReadInt32();   iHei = readPoly.ReadInt32();
                    kPix = readPoly.ReadInt32();
                    if(kPix > 0)  {
                        for(ix=1;ix<=kPix;ix++) { 
                            ixSqu[ix] = readPoly.ReadInt32(); 
                            iySqu[ix] = readPoly.ReadInt32(); 
                            nColor[ix] = readPoly.ReadInt32();
                        }
                    }
                }
//                        
                if(iLong > 0)   {              
                    readPoly.ReadInt32(); 
                    mClr = readPoly.ReadInt32();      
                    sTxt = readPoly.ReadString();
                    readPoly.ReadDouble();  readPoly.ReadDouble();
                    iWid = readPoly.ReadInt32();     iHei = readPoly.ReadInt32(); 
                }    
        }  //END for i    
        }catch (Exception e) {
             Console.WriteLine("The Read operation failed as expected.");
        }
        readPoly.Close();        inPoly.Close();
   }
}   //END _SelItemPoly _           

        /// <summary>
        /// Returns the fields of record number nSelect (1-based) by reading every record up to it
        /// and overwriting the outputs each time. The values left at the end are therefore those of
        /// the selected record. Pixel triples go into ixSqu, iySqu and nColor from index 1, so
        /// these arrays need at least kPix + 1 slots. If the selected record has a positive flag,
        /// kPix and the arrays keep the values from the last zero-flag record read before it. If
        /// the file is missing, every output stays zero or empty.
        /// </summary>
        public static void SelItemLine(string fitemLine, int nSelect, out int iLong, out int iWid, out int iHei,
            out int kPix, int[] ixSqu, int[] iySqu, int[] nColor, out string sTxt, out int mClr)
        {
            double xBeg1, yBeg1;
            int m;
            //
            iLong = 0;
            iWid = 0;
            iHei = 0;
            kPix = 0;
            mClr = 0;
            sTxt = "";
            // nSelect 0 means no selection; the outputs keep the zero and empty values set just
            // above.
            if (nSelect == 0) return;
            //
            if (File.Exists(fitemLine))
            {
                // Read the file
                FileStream fsRead = new FileStream(fitemLine, FileMode.Open, FileAccess.Read);
                BinaryReader bwRead = new BinaryReader(fsRead);
                try
                {
                    // There is no seek, so reaching record n means fully parsing records 1 to n-1
                    // with the same layout the writer used.
                    for (int k = 1; k <= nSelect; k++)
                    {
                        sTxt = bwRead.ReadString();
                        iLong = bwRead.ReadInt32();
                        //
                        if (iLong == 0)
                        {
                            // The start coordinates are read only to move past them; they are not
                            // returned.
                            xBeg1 = bwRead.ReadDouble();
                            yBeg1 = bwRead.ReadDouble();
                            iWid = bwRead.ReadInt32();
                            iHei = bwRead.ReadInt32();
                            kPix = bwRead.ReadInt32();
                            if (kPix > 0)
                            {
                                // Index 0 of the pixel arrays is never written.
                                for (m = 1; m <= kPix; m++)
                                {
                                    ixSqu[m] = bwRead.ReadInt32();
                                    iySqu[m] = bwRead.ReadInt32();
                                    nColor[m] = bwRead.ReadInt32();
                                }
                            }
                        }
                        if (iLong > 0)
                        {
                            // The first int of a positive-flag record is discarded into m. mClr
                            // takes the second int. sTxt is replaced by the inner string, so the
                            // caller gets that string and not the record's leading one.
                            m = bwRead.ReadInt32();
                            mClr = bwRead.ReadInt32();
                            sTxt = bwRead.ReadString();
                            xBeg1 = bwRead.ReadDouble();
                            yBeg1 = bwRead.ReadDouble();
                            iWid = bwRead.ReadInt32();
                            iHei = bwRead.ReadInt32();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // If nSelect is larger than the number of records, the read hits the end of
                    // the file. The outputs then hold the last values read, which may mix the last
                    // complete record with part of a later one.
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                bwRead.Close();
                fsRead.Close();
                //
                return;
            }
        }

        // FULL POLYGON SYMBOLING
        public static void FullPolySymb(int k, double[] x, double[] y, int nDensity,
        int iWid, int iHei, out int kCent, double[] xCent, double[] yCent)
        {
            int i, ik, ip1, k1, k2, lt, kk, kHit, maxProf;
            double widou, heiou, extFactor, minXou, minYou, maxXou, maxYou, xp, yp, yi, 
                xp1, yp1, xp2, yp2, xi, dist, xa, yLine;
            double[] dh = new double[50], yhit = new double[50];

            kCent = 0;

            maxProf = 999999;
            doubleArray(xCent, ref maxProf);
            doubleArray(yCent, ref maxProf);
            maxProf -= 2;

            if (nDensity == 0 || nDensity == 1)
                extFactor = 2.0;
            else if (nDensity == 2)
                extFactor = 1.5;
            else if (nDensity == 3)
                extFactor = 1.0;
            else if (nDensity == 4)
                extFactor = 0.5;
            else if (nDensity == 5)
                extFactor = 0.0;
            else 
                extFactor = 0.0;


            widou = iWid + extFactor * iWid;
            heiou = iHei + extFactor * iHei;

            // FIND APPROXIMATE WINDOW
            minXou = 9.9999999e6; minYou = 9.9999999e6; maxXou = -9.9999999e6;
            maxYou = -9.9999999e6;

            // scan Ou for min max
            for (ik = 0; ik <= k; ik++)
            {
                if (x[ik] < minXou) minXou = x[ik];
                if (y[ik] < minYou) minYou = y[ik];
                if (x[ik] > maxXou) maxXou = x[ik];
                if (y[ik] > maxYou) maxYou = y[ik];
            }

            //============================ CREATE SYMBOLS OVERLAY
            // from minYOu to maxYOu
            yi = 0.0;
            yp = minYou - heiou;
            do
            {
                //
                yp = yp + heiou;

                // construct hor line from minXOu to maxXou
                yp1 = yp - 0.5 * heiou;
                yp2 = yp1; xp1 = minXou - 0.1; xp2 = maxXou + 0.1;

                // fill dX with intersection XXWind and Ou
                kHit = 0;
                for (ik = 1; ik <= k; ik++)
                {
                    double xouik = x[ik - 1]; double youik = y[ik - 1];
                    double xouik1 = x[ik]; double youik1 = y[ik]; lt = 1;
                    double xnew = 0.0, ynew = 0.0;
                    TwoLine(xp1, yp1, xouik, youik, xp2, yp2, xouik1, youik1,
                            out xnew, out ynew, ref lt);
                    if (xnew != 0.0 || ynew != 0.0)
                    {
                        ++kHit;
                        dh[kHit] = xnew; yhit[kHit] = ynew;
                    }
                }
                if (kHit > 0 && yp >= maxYou)
                {
                    k1 = kHit / 2; k2 = kHit - 2 * k1;
                    if (k2 > 0)
                    {
                        yp1 = yp1 - 5.0;
                    }
                }
                if (kHit == 0 && yp >= maxYou)
                {
                    yp1 = yp1 - 5.0;
                }

                if (kHit >= 1)
                {
                    // ================== REDIREKT dx (contour hor line point)
                    if (kHit > 1)
                    {
                        for (i = 1; i < kHit; i++)
                        {
                            ip1 = i + 1;
                            for (kk = ip1; kk <= kHit; kk++)
                            {
                                if (dh[i] > dh[kk])
                                {
                                    xi = dh[i];
                                    yi = yhit[i];
                                    dh[i] = dh[kk];
                                    yhit[i] = yhit[kk];
                                    dh[kk] = xi;
                                    yhit[kk] = yi;
                                }
                            }
                        }
                    }

                    //======================== scan dX minMax test test Of window
                    for (i = 2; i <= kHit; i++)
                    {
                        yLine = yp1;
                        xp = 0.5 * (dh[i - 1] + dh[i]);
                        lt = in_out(k, ref x, ref y, xp, yLine);
                        if (lt != 0)
                        {
                            dist = (dh[i] - dh[i - 1]) / widou;
                            if (extFactor == 0.0)
                            {
                                xi = minXou - 0.5 * widou;
                                do
                                {
                                    xi = xi + widou;
                                    xp = xi - 0.5 * widou;
                                    if (kCent > maxProf) 
                                    {
                                        MessageBox.Show("Index array FullPolySymb");
                                        return;
                                    }
                                    kCent = kCent + 1;
                                    xCent[kCent] = xp; yCent[kCent] = yLine;
                                }
                                while (xi < maxXou);
                            }
                            else if (dist <= 1.0)
                            {
                                if (kCent > maxProf)
                                {
                                    MessageBox.Show("Index array FullPolySymb");
                                    return;
                                }                            
                                kCent = kCent + 1;
                                xCent[kCent] = xp; yCent[kCent] = yLine;
                            }
                            else if (dist > 1.0 && extFactor > 0.0)
                            {
                                kk = Convert.ToInt32(dist); // k
                                xa = dh[i] - dh[i - 1];
                                dist = 0.5 * (xa - kk * widou);
                                xi = dh[i - 1] + dist;
                                do
                                {
                                    lt = in_out(k, ref x, ref y, xi, yLine);
                                    xi = xi + widou;
                                    xp = xi - 0.5 * widou;
                                    ik = in_out(k, ref x, ref y, xp, yLine);
                                    if (ik != 0 || lt != 0)
                                    {
                                        if (kCent > maxProf)
                                        {
                                            MessageBox.Show("Index array FullPolySymb");
                                            return;
                                        }
                                        kCent = kCent + 1;
                                        xCent[kCent] = xp; yCent[kCent] = yLine;
                                    }
                                }
                                while (xi < dh[i]);
                            }
                        }
                    }
                }
            }
            while (yp < maxYou);
        }

    }
}
