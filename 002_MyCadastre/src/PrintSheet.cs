/*
 * Previews and prints one map sheet. The constructor picks a map scale at which the given extent
 * fits a 17 by 22 cm frame, then works out the frame's ground corners and its offset on a 210 by
 * 290 mm sheet, and attaches a PrintPreviewControl. One PrintPage handler serves both the preview
 * and the Print page button. It draws the frame, a caption, and the polygons, cancelled lines and
 * points held by the shared MyClass object.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace MyCadastre
{
    public class PrintSheet : System.Windows.Forms.Form
    {
        internal PrintPreviewControl PrintPreviewControl1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private PrintDocument docToPreview = new PrintDocument();

        MyClass mySub;
        /// <summary>
        /// Millimetres per hundredth of an inch, the unit of printing graphics: dividing
        /// millimetres by it gives page units.
        /// </summary>
        double sPixInch = 0.254;
        /// <summary>
        /// Frame size in cm (dxPage, dyPage) and sheet size in mm (dxSheet, dySheet).
        /// </summary>
        int dxPage = 17, dyPage = 22, dxSheet = 210, dySheet = 290;
        int xPageBeg, yPageBeg, iScaleMap;
        bool isPoint;
        double[] xCorner = new double[10];
        double[] yCorner = new double[10];
        /// <summary>
        /// Work arrays of 20000 entries handed to the CadastreFileStore drawing routines; nZero is
        /// never written here.
        /// </summary>
        int[] nZero = new int[0x4e20];
        int[] ki1 = new int[0x4e20];
        int[] ki2 = new int[0x4e20];

        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(10, 10);
            this.button1.Size = new System.Drawing.Size(130, 23);
            this.button1.Text = "Print page";
            this.button1.Click += new EventHandler(this.PrintPage_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(10, 40);
            this.button2.Size = new System.Drawing.Size(130, 23);
            this.button2.Text = "Close dialog";
            this.button2.Click += new EventHandler(this.CloseDialog_Click);
            // 
            // PrintSheet
            // 
            this.ClientSize = new System.Drawing.Size(750, 700);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Text = "Map sheet";
            this.ResumeLayout(false);
        }

        public PrintSheet(MyClass myClass, double xmin, double ymin, double xmax, double ymax, bool isPoint)
        {
            InitializeComponent();
            mySub = myClass;
            this.isPoint = isPoint;

            // The smallest scale of the list at which the data fit on the page with half a cm to spare on each side
            int[] scales = { 200, 500, 1000, 2000, 5000, 10000, 25000, 50000 };
            // At scale s one cm of paper is 0.01*s m, so the test adds one cm, half on each side,
            // to the extent. For example, a 100 by 150 m extent fails 1:200 and fails 1:500 (105 >
            // 85), then fits 1:1000 (110 <= 170 and 160 <= 220). If no scale fits, the loop ends
            // on 1:50000.
            foreach (int s in scales)
            {
                iScaleMap = s;
                if (xmax - xmin + 0.01 * s <= 0.01 * s * dxPage && ymax - ymin + 0.01 * s <= 0.01 * s * dyPage) break;
            }
            // Corners: 1 lower left, 2 upper left, 3 upper right, 4 lower right, 5 = 1; off the data by half a cm,
            // as PolyIntersect drops a parcel's side that lies on a side of the sheet
            xmin -= 0.005 * iScaleMap; ymin -= 0.005 * iScaleMap;
            // The frame spans 0.01*s*dxPage by 0.01*s*dyPage m from the shifted minimum, which is
            // 170 by 220 m at 1:1000.
            xCorner[1] = xmin; yCorner[1] = ymin;
            xCorner[2] = xmin; yCorner[2] = ymin + 0.01 * iScaleMap * dyPage;
            xCorner[3] = xmin + 0.01 * iScaleMap * dxPage; yCorner[3] = yCorner[2];
            xCorner[4] = xCorner[3]; yCorner[4] = ymin;
            xCorner[5] = xmin; yCorner[5] = ymin;

            // Centres the frame on the sheet, then raises it by a third of the top margin:
            // 20/0.254 gives 79, and 35/0.254 gives 138, which the next line reduces by 46 to 92.
            xPageBeg = Convert.ToInt32(0.5 * (dxSheet - 10 * dxPage) / sPixInch);
            yPageBeg = Convert.ToInt32(0.5 * (dySheet - 10 * dyPage) / sPixInch);
            yPageBeg = yPageBeg - yPageBeg / 3;

            // Runs before the preview control gets its document, so it precedes the first page
            // drawing.
            mySub.CancLineFinLoad();

            PrintPreviewControl1 = new PrintPreviewControl();
            PrintPreviewControl1.ClientSize = new System.Drawing.Size(580, 690);
            PrintPreviewControl1.Location = new System.Drawing.Point(160, 0);
            PrintPreviewControl1.Document = docToPreview;
            this.Controls.Add(PrintPreviewControl1);
            docToPreview.PrintPage += new PrintPageEventHandler(docToPreview_PrintPage);
        }

        void docToPreview_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Frame size in page units: 170/0.254 gives 669 and 220/0.254 gives 866.
            int px = Convert.ToInt32(10 * dxPage / sPixInch);
            int py = Convert.ToInt32(10 * dyPage / sPixInch);
            e.Graphics.DrawRectangle(Pens.Black, xPageBeg, yPageBeg, px, py);
            e.Graphics.DrawString("Project " + mySub.curProject + "   1:" + iScaleMap, new Font("Arial", 10), Brushes.Black, xPageBeg, yPageBeg - 20);

            // Each layer is drawn only when its count is positive, and points only when the
            // constructor got isPoint true.
            if (mySub.kPoly > 0)
                CadastreFileStore.Print_Polygons(e, mySub.fitemPoly, mySub.kPoly, mySub.namePoly, mySub.kPol1, mySub.kPol2,
                    mySub.LabelX, mySub.LabelY, mySub.areaPol, mySub.areaLeg, mySub.nSymbPoly, nZero, mySub.PolyPointX, mySub.PolyPointY,
                    ki1, ki2, mySub.xInter, mySub.yInter, mySub.kPolySymb, mySub.npSign1, mySub.npSign2, mySub.npItem, mySub.nBackCol,
                    mySub.npTxtCol, mySub.hpFont, mySub.spInscr, mySub.nOneSymb, mySub.SquareIndexX, mySub.SquareIndexY, mySub.nColorItm,
                    mySub.brColor, mySub.pnColor, sPixInch, iScaleMap, xCorner, yCorner, xPageBeg, yPageBeg, 1,
                    mySub.xWork1, mySub.yWork1, mySub.xWork2, mySub.yWork2, mySub.nWork, mySub.xWork, mySub.yWork);

            if (mySub.kLineCancel > 0)
                CadastreFileStore.Print_CancelLine(e, sPixInch, iScaleMap, xCorner, yCorner, mySub.kLineCancel, mySub.kLinCanc1, mySub.kLinCanc2,
                    mySub.xLinCanc, mySub.yLinCanc, mySub.RadCanc, mySub.nWork, mySub.nWork1, mySub.nWork2, mySub.xWork1, mySub.yWork1,
                    mySub.xWork2, mySub.yWork2, mySub.xAdd, mySub.yAdd, mySub.xOut, mySub.yOut, mySub.xParc, mySub.yParc, 1, xPageBeg, yPageBeg);

            if (isPoint)
                CadastreFileStore.Print_Points(e, mySub.fsymbPnt, sPixInch, iScaleMap, xCorner, yCorner, mySub.kPntPlus,
                    mySub.namePnt, mySub.PointX, mySub.PointY, mySub.PointZ, 0, mySub.PointX, mySub.PointY, nZero,
                    mySub.nCode1, mySub.nCode2, mySub.kSymbPnt, mySub.numRec, mySub.numbUser,
                    mySub.SquareIndexX, mySub.SquareIndexY, mySub.nColor, xPageBeg, yPageBeg, mySub.brColor, mySub.pnColor, 1);
        }

        private void PrintPage_Click(object sender, System.EventArgs e)
        {
            // A separate document with the same handler prints one page, since HasMorePages stays
            // false, to the default printer.
            PrintDocument docToPrint = new PrintDocument();
            docToPrint.PrintPage += new PrintPageEventHandler(docToPreview_PrintPage);
            docToPrint.Print();
        }

        private void CloseDialog_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
