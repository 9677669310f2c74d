/*
 * A window that shows one geological section and prints or archives it. FormLoad reads the section
 * kept in fColonka into this form's fields and the shared MyClass arrays, looks up the water level
 * at both wells, builds the layer polygons and fits the section's extent to panel7; the paint
 * handlers, printing and archiving all read that state afterwards. Archiving writes the section
 * into the files of the chosen task set, runs that set's archive method and calls FormLoad again
 * to rebuild the state. Printing runs through PrintSection, one page per call, with the page
 * number kept in kPrintPage.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;


namespace MyProfile
{
    // The geological section that GeolPointDat built at a picked point (kept in fColonka by
    // KeepLoadProcess): the two well columns, the layers between them and the layer column at the point.
    public class SectionView : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;

        /// <summary>
        /// Pixel size of panel7, the area the section is fitted to.
        /// </summary>
        private int iWidth, iHeight;

        /// <summary>
        /// Extent of the side points and ground line in section coordinates, x along the section
        /// and y as height.
        /// </summary>
        private double xmin, ymin, xmax, ymax;
        private double xBegX, yBegY, xEndX, yEndY;
        /// <summary>
        /// Set by CoorWin in FormLoad and used by every draw and by the mouse read-out; iGraphic
        /// set to 1 stops panel7 from painting.
        /// </summary>
        private double scaleToWin, scaleToGeo;
        private int xBegWin, yBegWin, xEndWin, yEndWin;
        private int iCond, iGraphic;

        /// <summary>
        /// The picked point, the two well ends (coordinates, top z, water level) and their layer
        /// codes and thicknesses, filled by KeepLoadProcess; each layer array holds up to 89 layers
        /// from index 1.
        /// </summary>
        internal double xInput, yInput, z1Well, z2Well, x1Well, y1Well, x2Well, y2Well, s1Soil, s2Soil;
        internal string sName1 = "", sName2 = "";
        internal int k1Layer, k2Layer, kPntProf, kPntSide, kPntSign, kLineSide, kPoly, kLayerCol;
        internal int[] n1Layer = new int[90], n2Layer = new int[90];
        internal double[] h1Layer = new double[90], h2Layer = new double[90];
        int kProfSymb, hSymbProf;
        double xCur, yCur;
        // the water level between the two wells (KeepLoadWater -> fWaterLevel)
        internal int kWaterLine;
        int[] kWat1 = new int[10], kWat2 = new int[10], kWat = new int[10];
        double[] xWaterLine = new double[10], yWaterLine = new double[10];
        /// <summary>
        /// Index 0 is unused: entries 1 and 2 are the two wells' picket, top height and water
        /// depth, passed to KeepLoadWater and DrawWaterLevel.
        /// </summary>
        double[] xFake = new double[3], zFake = new double[3], dFake = new double[3];

        private StatusBar statusBar1 = new StatusBar();
        private StatusBarPanel panel1 = new StatusBarPanel();
        private StatusBarPanel panel2 = new StatusBarPanel();
        private StatusBarPanel panel3 = new StatusBarPanel();

        MyClass mySub;

        protected override void Dispose(bool disposing)
            {
            if (disposing)
                {
                if (components != null)
                    {
                    components.Dispose();
                    }
                }
            base.Dispose(disposing);
            }
        private void InitializeComponent()
            {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Black;
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(900, 630);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Close dialog";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.Exit_Click);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.Location = new System.Drawing.Point(703, 630);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(120, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Archive section";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.ArchiveSection_Click);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Location = new System.Drawing.Point(830, 630);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(60, 23);
            this.button3.TabIndex = 4;
            this.button3.Text = "Print";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new System.EventHandler(this.Print_Click);
            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.Location = new System.Drawing.Point(830, 600);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(157, 23);
            this.button4.TabIndex = 6;
            this.button4.Text = "Print page";
            this.button4.UseVisualStyleBackColor = false;
            this.button4.Click += new System.EventHandler(this.PrintPage_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] { "Task 700", "Task 750", "Task 800", "Task 900" });
            this.comboBox1.SelectedIndex = 0;
            this.comboBox1.Location = new System.Drawing.Point(703, 600);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(120, 21);
            this.comboBox1.TabIndex = 5;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Location = new System.Drawing.Point(12, 12);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(680, 641);
            this.panel7.TabIndex = 1;
            this.panel7.Paint += new System.Windows.Forms.PaintEventHandler(this.panel7_Paint);
            this.panel7.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseMove);
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.White;
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel8.Location = new System.Drawing.Point(703, 12);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(304, 580);
            this.panel8.TabIndex = 2;
            this.panel8.Paint += new System.Windows.Forms.PaintEventHandler(this.panel8_Paint);
            // 
            // SectionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(1019, 697);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SectionView";
            this.Text = "Geological section";
            this.ResumeLayout(false);
            }

        public SectionView(MyClass mySub, int kLayerCol)
            {
            InitializeComponent();
            // A manual start position opens the form at its Location instead of one chosen by the
            // system.
            StartPosition = FormStartPosition.Manual;
            // mySub is the caller's instance, so the work arrays and the layer column in
            // nLayerCol/hLayerCol are shared with it; kLayerCol is that column's layer count.
            this.mySub = mySub;
            this.kLayerCol = kLayerCol;

            // Taken before FormLoad, which fits the section to this size.
            iWidth = panel7.Bounds.Width;
            iHeight = panel7.Bounds.Height;

            panel1.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel2.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel3.BorderStyle = StatusBarPanelBorderStyle.Raised;
            // panel1 stretches over the free width for the section's name and messages; panel2 and
            // panel3 size to the cursor's x and y.
            panel1.AutoSize = StatusBarPanelAutoSize.Spring;
            panel2.AutoSize = StatusBarPanelAutoSize.Contents;
            panel3.AutoSize = StatusBarPanelAutoSize.Contents;
            statusBar1.Font = new Font(Font, FontStyle.Bold);
            statusBar1.ShowPanels = true;
            statusBar1.Panels.Add(panel1);
            statusBar1.Panels.Add(panel2);
            statusBar1.Panels.Add(panel3);
            Controls.Add(statusBar1);

            FormLoad();
            }

        internal void FormLoad()
            {
            // Symbols come first, since painting and printing the layers need kProfSymb.
            mySub.ProfSymbolLoad(ref kProfSymb, mySub.fsymbProf, out hSymbProf);

            // Mode 2 reads fColonka into the fields and arrays passed; with no side points the
            // form stays empty, and the paint handlers check kPntSide for that.
            mySub.KeepLoadProcess(2, mySub.fColonka, ref xInput, ref yInput, ref sName1, ref x1Well, ref y1Well, ref z1Well,
                                  ref k1Layer, n1Layer, h1Layer, ref sName2, ref x2Well, ref y2Well, ref z2Well, ref k2Layer,
                                  n2Layer, h2Layer, ref kPntProf, mySub.xPntProf, mySub.yPntProf, ref kPntSide, mySub.xPntSide,
                                  mySub.yPntSide, ref kPntSign, mySub.nPntSign, mySub.xPntSign, mySub.yPntSign, ref kLineSide,
                                  mySub.kSide1, mySub.kSide2, mySub.xSideLine, mySub.ySideLine);
            if (kPntSide == 0)
                {
                return;
                }

            panel1.Text = sName1 + " - " + sName2 + String.Format("   X = {0:F2}  Y = {1:F2}", xInput, yInput);

            // A water line needs both wells' levels above 0: the first well sits at picket 0 and
            // the second at the last ground picket, so the line spans the whole section.
            kWaterLine = 0;
            s1Soil = WaterLevel(sName1, x1Well, y1Well);
            s2Soil = WaterLevel(sName2, x2Well, y2Well);
            if (s1Soil > 0 && s2Soil > 0)
                {
                xFake[1] = 0; zFake[1] = z1Well; dFake[1] = s1Soil;
                xFake[2] = mySub.xPntProf[kPntProf]; zFake[2] = z2Well; dFake[2] = s2Soil;
                mySub.KeepLoadWater(mySub.fWaterLevel, 0, 2, xFake, zFake, dFake, ref kWaterLine, kWat1, kWat2, xWaterLine,
                                    yWaterLine, kWat);
                }

            // Builds kPoly layer polygons from the side points, side lines and sign points into
            // nWork1/xWork1/yWork1 and the arrays beside them, which drawing, printing and
            // archiving read later.
            BorderPointMerger.PolyLayerBuild(kPntSide, mySub.xPntSide, mySub.yPntSide, ref kLineSide, mySub.kSide1, mySub.kSide2,
                                             mySub.xSideLine, mySub.ySideLine, kPntSign, mySub.nPntSign, mySub.xPntSign,
                                             mySub.yPntSign, mySub.nWork, mySub.xWork, mySub.yWork, out kPoly, mySub.nWork1,
                                             mySub.xWork1, mySub.yWork1, mySub.xWork2, mySub.yWork2, mySub.zAdd, mySub.DopZ,
                                             ref mySub.nDop1, ref mySub.nDop2, mySub.nDop3, mySub.kParc,
                                             mySub.kParc1, mySub.kParc2);

            // Bounds start at ±9.9999999E6 so the first point replaces them; the ground line can
            // only raise the top.
            xmin = 9.9999999E6;
            ymin = 9.9999999E6;
            xmax = -9.9999999E6;
            ymax = -9.9999999E6;
            for (int i = 1; i <= kPntSide; i++)
                {
                if (mySub.xPntSide[i] < xmin) xmin = mySub.xPntSide[i];
                if (mySub.yPntSide[i] < ymin) ymin = mySub.yPntSide[i];
                if (mySub.xPntSide[i] > xmax) xmax = mySub.xPntSide[i];
                if (mySub.yPntSide[i] > ymax) ymax = mySub.yPntSide[i];
                }
            for (int i = 1; i <= kPntProf; i++)
                {
                if (mySub.yPntProf[i] > ymax) ymax = mySub.yPntProf[i];
                }
            // The margin is 15% of the horizontal length on all four sides: for x from 0 to 200 it
            // is 30, so the window covers -30..230 and ymin-30..ymax+30.
            dx = xmax - xmin;
            BorderPointMerger.CoorWin(xmin - 0.15 * dx, ymin - 0.15 * dx, xmax + 0.15 * dx, ymax + 0.15 * dx, iWidth, iHeight,
                                      out scaleToWin, out scaleToGeo, out xBegX, out yBegY, out xEndX, out yEndY, out xBegWin,
                                      out yBegWin, out xEndWin, out yEndWin, out iCond);
            // A negative iCond from CoorWin blocks painting of panel7 through iGraphic.
            if (iCond < 0)
                {
                iGraphic = 1;
                }
            }
        double dx;

        // water level of the well at an end of the section (its depth below the ground): the well of that name, else the well
        // GeolPointDat took the end's column from (within its distMin of 5); 0 when there is none
        double WaterLevel(string name, double x0, double y0)
            {
            string wellName = "";
            double x = 0, y = 0, z = 0, w = 0;
            int kw, kLayer = 0;
            // The call with a blank name is used for its list of kw wells, with their names and
            // positions in listWell, xHole and yHole.
            mySub.LoadWell(mySub.fileWell, "", out kw, mySub.listWell, mySub.xHole, mySub.yHole, mySub.zHole, ref wellName,
                           ref x, ref y, ref z, ref w, ref kLayer, mySub.nLayer, mySub.hLayer);
            string near = "";
            for (int i = 1; i <= kw; i++)
                {
                double d = Math.Sqrt((mySub.xHole[i] - x0) * (mySub.xHole[i] - x0) + (mySub.yHole[i] - y0) * (mySub.yHole[i] - y0));
                // An exact name match wins wherever it comes in the list; otherwise the first well
                // within 5 is kept. Example: a well at (103, 104) seen from (100, 100) is exactly
                // 5 away and counts.
                if (mySub.listWell[i] == name || (near == "" && d <= 5))
                    {
                    near = mySub.listWell[i];
                    }
                }
            if (near == "")
                {
                return 0;
                }
            // The second call loads the chosen well and hands back its water value through w.
            mySub.LoadWell(mySub.fileWell, near, out kw, mySub.listWell, mySub.xHole, mySub.yHole, mySub.zHole, ref wellName,
                           ref x, ref y, ref z, ref w, ref kLayer, mySub.nLayer, mySub.hLayer);
            return w;
            }

        private void Exit_Click(object sender, System.EventArgs e)
            {
            Close();
            }

        // the section kept in the files of the set picked (task 700, 750, 800 or 900) and archived from them
        // into brarchlay.arh by that set's method
        private void ArchiveSection_Click(object sender, System.EventArgs e)
            {
            // Nothing to archive when no polygons were built.
            if (kPoly == 0)
                {
                return;
                }
            // The text after "Task " is the set number: "Task 750".Substring(5) gives 750.
            int nSet = int.Parse(comboBox1.Text.Substring(5));
            ArchiveSection(nSet);
            panel1.Text = sName1 + " - " + sName2 + ": archived (task " + nSet + ")";
            }

        // 700: wells f700Geo, layers fProfLayer -> ForthArchive; 750: f750Geo, f750Poly -> SeventhArchive;
        // 900: f900Geo, f900Layer -> SixthArchive; 800: the two wells as a net (f800Geo) with the ground line and
        // layers (f800Full) -> FifthArchive. The set's well files hold this section only.
        internal void ArchiveSection(int nSet)
            {
            if (nSet == 800)
                {
                // Both 800 files are removed first so they hold this section only, as a net named
                // after its two wells.
                string nameNet = sName1 + "-" + sName2;
                if (File.Exists(mySub.f800Geo))
                    {
                    File.Delete(mySub.f800Geo);
                    }
                if (File.Exists(mySub.f800Full))
                    {
                    File.Delete(mySub.f800Full);
                    }
                // Both wells' layers go into one list, and kFake1/kFake2 give each well's range in
                // it. Example: k1Layer 3 and k2Layer 4 give well 1 entries 1..3 and well 2 entries
                // 4..7.
                int[] kFake1 = { 0, 1, k1Layer + 1 }, kFake2 = { 0, k1Layer, k1Layer + k2Layer }, nFake = new int[k1Layer + k2Layer + 1];
                double[] hFake = new double[k1Layer + k2Layer + 1];
                for (int i = 1; i <= k1Layer; i++)
                    {
                    nFake[i] = n1Layer[i]; hFake[i] = h1Layer[i];
                    }
                for (int i = 1; i <= k2Layer; i++)
                    {
                    nFake[k1Layer + i] = n2Layer[i]; hFake[k1Layer + i] = h2Layer[i];
                    }
                mySub.Keep800Geo(mySub.f800Geo, mySub.fileAdd, nameNet, 2, new string[] { "", sName1, sName2 },
                                 new double[] { 0, x1Well, x2Well }, new double[] { 0, y1Well, y2Well }, new double[] { 0, z1Well, z2Well },
                                 new double[] { 0, s1Soil, s2Soil }, kFake1, kFake2, nFake, hFake, mySub.nWork2, mySub.zWork);
                // Ground points are named by their number, "1", "2" and so on.
                string[] nameProf = new string[kPntProf + 1];
                for (int i = 1; i <= kPntProf; i++)
                    {
                    nameProf[i] = String.Format("{0}", i);
                    }
                mySub.Keep800Full(mySub.f800Full, mySub.fileAdd, nameNet, kPntProf, nameProf, mySub.xPntProf, mySub.yPntProf, kPoly,
                                  mySub.nWork1, mySub.xWork1, mySub.yWork1, mySub.nDop1, mySub.nDop2, mySub.xWork2,
                                  mySub.yWork2);
                mySub.FifthArchive();
                }
            else
                {
                // Any set other than 750 or 900 takes the 700 files and ForthArchive.
                string fGeo = nSet == 750 ? mySub.f750Geo : nSet == 900 ? mySub.f900Geo : mySub.f700Geo;
                string fLayer = nSet == 750 ? mySub.f750Poly : nSet == 900 ? mySub.f900Layer : mySub.fProfLayer;
                if (File.Exists(fGeo))
                    {
                    File.Delete(fGeo);
                    }
                mySub.KeepWellGeo(fGeo, sName1, x1Well, y1Well, z1Well, s1Soil, k1Layer, n1Layer, h1Layer);
                mySub.KeepWellGeo(fGeo, sName2, x2Well, y2Well, z2Well, s2Soil, k2Layer, n2Layer, h2Layer);
                mySub.KeepProfLayer(fLayer, sName1, sName2, ref kPoly, mySub.nWork1, mySub.xWork1, mySub.yWork1, mySub.zAdd,
                                    ref mySub.nDop1, ref mySub.nDop2, mySub.xWork2, mySub.yWork2, mySub.kParc1,
                                    mySub.kParc2, mySub.nWork, mySub.xWork, mySub.yWork, mySub.zWork, mySub.xAdd, mySub.yAdd);
                if (nSet == 750)
                    {
                    mySub.SeventhArchive();
                    }
                else if (nSet == 900)
                    {
                    mySub.SixthArchive();
                    }
                else
                    {
                    mySub.ForthArchive();
                    }
                }
            // FormLoad rereads fColonka and rebuilds the polygons and work arrays, since the keep
            // and archive calls are given those shared arrays and kPoly by ref; the panel is then
            // repainted.
            FormLoad();
            panel7.Invalidate();
            }

        // print preview of the section on an A4 sheet (mm; printer units of 1/100 inch)
        private void Print_Click(object sender, System.EventArgs e)
            {
            if (kPoly == 0)
                {
                return;
                }
            // The document raises PrintPage once per page; PrintSection draws one page per call
            // and sets HasMorePages.
            System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
            printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintSection);
            PrintPreviewDialog printPreview = new PrintPreviewDialog();
            printPreview.Document = printDocument;
            printPreview.Width = 900;
            printPreview.Height = 1000;
            printPreview.ShowDialog(this);
            }

        // the section printed on the default printer (the preview's own print button does not print under Mono)
        private void PrintPage_Click(object sender, System.EventArgs e)
            {
            PrintPage();
            }

        internal void PrintPage()
            {
            if (kPoly == 0)
                {
                return;
                }
            // The same PrintSection handler as the preview, sent straight to the default printer;
            // the status bar then names that printer.
            System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
            printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintSection);
            printDocument.Print();
            panel1.Text = sName1 + " - " + sName2 + ": printed on " + printDocument.PrinterSettings.PrinterName;
            }

        /// <summary>
        /// Number of the page being printed, counted across PrintPage events and reset to 0 after
        /// the last page, so the next preview or print starts again at page 1.
        /// </summary>
        internal int kPrintPage;

        internal void PrintSection(object sender, System.Drawing.Printing.PrintPageEventArgs e)
            {
            // sPixInch is 0.254 mm per printer unit of 1/100 inch; the sheet is A4, 210 by 297 mm,
            // with a 200 by 287 mm page; iScaleHor and iScaleVer are replaced by the searches
            // below.
            double sPixInch = 0.254, pikZero = 0, heiFont = 2.5, hLevel;
            int dxSheet = 210, dySheet = 297, dxPage = 200, dyPage = 287;
            int iScaleHor = 200, iScaleVer = 100, xNet = 82, yNet = 30;
            int ixBeg, iyBeg, ixPixel, iyPixel, kPage = 0, iCnd, kCurve;
            // The five rows of the table are named in sNet, with rNet, nNet and iNet given to
            // PrintProfPage beside them; index 0 is unused.
            int kNet = 5;
            int[] rNet = { 0, 3, 4, 5, 2, 6 }, nNet = new int[6], iNet = { 0, 15, 15, 15, 25, 12 };
            string[] sNet = { "", "Heights", "Distances", "Pickets", "Plan", "Curves" };
            // the section as a route of two tops: its ends in plan, their pickets and curve data
            int kTop = 2;
            string[] nameTop = { "", sName1, sName2 };
            double[] xTop = { 0, x1Well, x2Well }, yTop = { 0, y1Well, y2Well }, pikTop = { 0, 0, mySub.xPntProf[kPntProf] };
            double[] radTop = new double[3], angTop = new double[3], tanTop = new double[3], curTop = new double[3];
            double[] domTop = new double[3], bisTop = new double[3], begTop = new double[3], endTop = new double[3];
            double[] xBegTop = new double[3], yBegTop = new double[3], xEndTop = new double[3], yEndTop = new double[3];
            // CurveData fills the per-top curve arrays of the two-top route, which go on to
            // PrintProfPage.
            BorderPointMerger.CurveData(pikZero, kTop, xTop, yTop, radTop, angTop, tanTop, curTop, domTop, bisTop, pikTop, begTop,
                                        xBegTop, yBegTop, endTop, xEndTop, yEndTop, out kCurve, mySub.xWork, mySub.yWork,
                                        mySub.xOut, mySub.yOut, mySub.xParc, mySub.yParc);
            double[] pk1 = new double[50], pk2 = new double[50];
            double[] xp = new double[kPntProf + 2], yp = new double[kPntProf + 2];
            // Convert.ToInt32 rounds halves to even, so a picket of 12.5 becomes 12 and 13.5
            // becomes 14; heights stay as read.
            for (int i = 1; i <= kPntProf; i++)
                {
                // pickets in whole metres, as PrintProfPage takes them: ProfPage's page ends are whole metres, and
                // CheckPage takes the page's heights only from the ground's points between them
                xp[i] = Convert.ToInt32(mySub.xPntProf[i]);
                yp[i] = mySub.yPntProf[i];
                }

            // the two well columns: picket, bottom, top and their layers
            int kFake = 2;
            string[] nameFake = { "", sName1, sName2 };
            // yFake holds each well's bottom, its top less the sum of its layer thicknesses: top
            // 150 with layers 2 and 3.5 gives 144.5; xFake puts the wells at picket 0 and at the
            // last rounded picket.
            double[] xFake = { 0, 0, xp[kPntProf] }, zFake = { 0, z1Well, z2Well }, yFake = { 0, z1Well, z2Well };
            int[] kFake1 = { 0, 1, k1Layer + 1 }, kFake2 = { 0, k1Layer, k1Layer + k2Layer }, nFake = new int[k1Layer + k2Layer + 1];
            double[] hFake = new double[k1Layer + k2Layer + 1];
            for (int i = 1; i <= k1Layer; i++)
                {
                nFake[i] = n1Layer[i]; hFake[i] = h1Layer[i]; yFake[1] -= h1Layer[i];
                }
            for (int i = 1; i <= k2Layer; i++)
                {
                nFake[k1Layer + i] = n2Layer[i]; hFake[k1Layer + i] = h2Layer[i]; yFake[2] -= h2Layer[i];
                }

            // Origin and size of the page area in printer units for this sheet.
            BorderPointMerger.Size_ProfPage(sPixInch, dxSheet, dySheet, dxPage, dyPage, out ixBeg, out iyBeg, out ixPixel, out iyPixel);
            // the first scale of the list at which the pages (pickets in whole metres) reach the section's end: ProfPage
            // breaks them only at the ground's points, so a leg longer than a sheet gives pages [0, 0]
            int[] scales = { 200, 500, 1000, 2000, 5000, 10000, 25000, 50000 };
            // If no scale reaches the end, the last one, 50000, is kept with its pages; pk1/pk2
            // hold each page's start and end picket from index 1, with room for 49 pages.
            foreach (int s in scales)
                {
                iScaleHor = s;
                BorderPointMerger.ProfPage(pikZero, dxPage, dyPage, iScaleHor, iScaleVer, xNet, yNet, kPntProf, xp, yp, out kPage, pk1, pk2);
                if (pk2[kPage] >= xp[kPntProf])
                    {
                    break;
                    }
                }
            // the first vertical scale of the list at which CheckPage finds the deepest well column of every page above the
            // page's datum (it answers -99 when the column runs below it, down into the table)
            int[] scalesVer = { 100, 200, 500, 1000 };
            foreach (int s in scalesVer)
                {
                iScaleVer = s;
                // Each vertical scale starts with iCnd 0 and stops at the first page that fails;
                // if all fail, 1000 stays. Example: 100 failing on page 2 moves on to 200, tested
                // again from page 1.
                iCnd = 0;
                for (int p = 1; p <= kPage && iCnd == 0; p++)
                    {
                    BorderPointMerger.CheckPage(pikZero, pk1[p], pk2[p], dxPage, dyPage, iScaleHor, iScaleVer, xNet, yNet,
                                                kPntProf, xp, yp, kFake, xFake, zFake, yFake, out hLevel, out iCnd);
                    }
                if (iCnd == 0)
                    {
                    break;
                    }
                }
            // The searches above run on each call, so with the section unchanged every page gets
            // the same scale pair. kPrintPage is raised first, so the first call prints page 1,
            // and CheckPage runs again for this page's datum hLevel.
            kPrintPage++;
            BorderPointMerger.CheckPage(pikZero, pk1[kPrintPage], pk2[kPrintPage], dxPage, dyPage, iScaleHor, iScaleVer, xNet, yNet,
                                        kPntProf, xp, yp, kFake, xFake, zFake, yFake, out hLevel, out iCnd);

            // Layers, well columns, the water line when one was found, and the point's layer
            // column are drawn in that order over what PrintProfPage puts down.
            BorderPointMerger.PrintProfPage(e, pikZero, sPixInch, kPrintPage, pk1[kPrintPage], pk2[kPrintPage], dxSheet, dySheet,
                                            ixBeg, iyBeg, iScaleHor, iScaleVer, xNet, yNet, hLevel, kPntProf, xp, yp, heiFont,
                                            kNet, rNet, sNet, nNet, iNet, kTop, nameTop, xTop, yTop, pikTop,
                                            angTop, radTop, tanTop, curTop, domTop, bisTop, begTop,
                                            xBegTop, yBegTop, endTop, xEndTop, yEndTop,
                                            0, mySub.DopX, mySub.DopY, mySub.kLineInput, mySub.nLineCode, mySub.LineStartIndex, mySub.LineEndIndex,
                                            mySub.LineX, mySub.LineY, mySub.xParc, mySub.yParc, mySub.nSour1, mySub.nSour2,
                                            mySub.xWork1, mySub.yWork1, mySub.nSpot, mySub.xWork2, mySub.yWork2, 0, mySub.nWork,
                                            mySub.nameDop, mySub.brColor, mySub.pnColor);
            mySub.PrintLayers(e, mySub.fitemProf, pikZero, sPixInch, ixBeg, iyBeg, xNet, yNet, iScaleHor, iScaleVer, kPrintPage,
                              pk1[kPrintPage], pk2[kPrintPage], hLevel, heiFont, kPoly, mySub.nWork1, mySub.xWork1, mySub.yWork1,
                              mySub.nDop1, mySub.nDop2, mySub.xWork2, mySub.yWork2, kProfSymb, mySub.sProfSymb,
                              mySub.nprSign1, mySub.nprSign2, mySub.nprItem, mySub.nprBackCol, mySub.kOneProf, mySub.ixSqu,
                              mySub.iySqu, mySub.nColor, 0, mySub.nWork2, mySub.xAdd, mySub.yAdd, 0, mySub.xCent, mySub.yCent,
                              mySub.nSour1, mySub.nameAdd, mySub.xWork, mySub.yWork, mySub.xOut, mySub.yOut, mySub.nParc,
                              mySub.xParc, mySub.yParc, mySub.brColor, mySub.pnColor);
            BorderPointMerger.Print_FakeWell(e, pikZero, sPixInch, pk1[kPrintPage], pk2[kPrintPage], ixBeg, iyBeg, kPrintPage, xNet,
                                             yNet, hLevel, heiFont, iScaleHor, iScaleVer, kFake, nameFake, xFake, yFake, zFake,
                                             kFake1, kFake2, nFake, hFake, mySub.brColor, mySub.pnColor);
            if (kWaterLine > 0)
                {
                BorderPointMerger.Print_Water(e, pikZero, sPixInch, ixBeg, iyBeg, xNet, yNet, iScaleHor, iScaleVer, kPrintPage,
                                              pk1[kPrintPage], pk2[kPrintPage], hLevel, heiFont, kFake, xFake, yFake, zFake,
                                              ref kWaterLine, kWat1, kWat2, xWaterLine, yWaterLine, mySub.xWork, mySub.yWork,
                                              mySub.xOut, mySub.yOut, mySub.nParc, mySub.xParc, mySub.yParc, mySub.nWork1,
                                              mySub.nWork2, mySub.brColor, mySub.pnColor);
                }
            // the layer column at the picked point, beside the section (PrintColonka writes depths and pixel
            // positions into its two work arrays: arrays of its own, not the window's first well column)
            mySub.PrintColonka(e, ixBeg + ixPixel / 2, iyBeg + 2 * iyPixel / 3, ixPixel / 8, iyPixel / 4, sPixInch, xInput, yInput,
                               kLayerCol, mySub.nLayerCol, mySub.hLayerCol, 0, mySub.nWork2, mySub.zWork, mySub.pWork,
                               new int[kLayerCol + 2], new double[kLayerCol + 2], kProfSymb, mySub.sProfSymb, mySub.nprSign1,
                               mySub.nprSign2, mySub.nprItem, mySub.nColor, mySub.kOneProf, mySub.ixSqu, mySub.iySqu,
                               mySub.brColor, mySub.pnColor);
            // The point's layer column is placed at the same spot on every page, half the page
            // width and two thirds of its height from the page origin.
            e.HasMorePages = kPrintPage < kPage;
            if (!e.HasMorePages)
                {
                kPrintPage = 0;
                }
            }

        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            // Nothing is drawn before a section is loaded or when CoorWin could not fit it.
            if (kPntSide == 0 || iGraphic > 0)
                {
                return;
                }
            int xw, yw, xw2, yw2;
            // Layers first, then the ground line in green, the water line and the well columns,
            // each painted over the one before.
            if (kPoly > 0)
                {
                mySub.DrawProfilGeo(e, 2, kPoly, mySub.nWork1, mySub.xWork1, mySub.yWork1, mySub.nDop1, mySub.nDop2,
                                    mySub.xWork2, mySub.yWork2, kProfSymb, mySub.sProfSymb, mySub.nprSign2, mySub.nprItem,
                                    mySub.nprBackCol, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.brColor, mySub.pnColor,
                                    mySub.xAdd, mySub.yAdd);
                }
            for (int i = 2; i <= kPntProf; i++)
                {
                BorderPointMerger.XYtoWIN(mySub.xPntProf[i - 1], mySub.yPntProf[i - 1], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xw, out yw);
                BorderPointMerger.XYtoWIN(mySub.xPntProf[i], mySub.yPntProf[i], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xw2, out yw2);
                // Each ground segment is mapped from section coordinates to panel pixels by
                // XYtoWIN with the scale set in FormLoad.
                e.Graphics.DrawLine(new Pen(Color.Green, 2), xw, yw, xw2, yw2);
                }
            if (kWaterLine > 0)
                {
                // Draws the water line kept from FormLoad, using the wells' pickets, heights and
                // depths in xFake/zFake/dFake.
                mySub.DrawWaterLevel(e, 0, mySub.fWaterLevel, 2, new string[3], zFake, dFake, new int[3], new int[3], xFake,
                                     new int[3], new double[3], ref kWaterLine, kWat1, kWat2, xWaterLine, yWaterLine, kWat,
                                     scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.brColor, mySub.pnColor);
                }
            mySub.SideWellDraw(e, xmin, ymin, xmax, ymax, scaleToWin, xBegX, yBegY, xBegWin, yBegWin,
                               sName1, x1Well, y1Well, z1Well, s1Soil, k1Layer, n1Layer, h1Layer,
                               sName2, x2Well, y2Well, z2Well, s2Soil, k2Layer, n2Layer, h2Layer);
            }

        // the layer column at the picked point
        private void panel8_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            // Empty when the picked point has no layers.
            if (kLayerCol == 0)
                {
                return;
                }
            mySub.ColomnDraw(e, mySub.fitemProf, 10, 80, 40, 480, 8, xInput, yInput, kLayerCol, mySub.nLayerCol, mySub.hLayerCol,
                             mySub.brColor, kProfSymb, mySub.sProfSymb, mySub.nprSign1, mySub.nprSign2, mySub.nprItem,
                             mySub.nColor, mySub.kOneProf, mySub.ixSqu, mySub.iySqu, mySub.nWork2, mySub.pWork);
            }

        private void panel7_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            // The inverse of XYtoWIN: panel pixels back to picket and height, shown to three
            // decimals.
            BorderPointMerger.WINtoXY(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
            panel2.Text = String.Format("{0:F3}", xCur);
            panel3.Text = String.Format("{0:F3}", yCur);
            }
    }
}
