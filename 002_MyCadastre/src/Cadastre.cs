/*
 * Shows a cadastral project's survey points, design points, lines, parcels, heights and triangles
 * on one panel, scaled to fit, and runs the menu jobs that change the project files. The
 * constructor builds the controls and lets mySub resolve the file paths. FormLoad then loads
 * colours and the three symbol libraries once. DataLoad reloads the project, folds every
 * coordinate into the extent, and WinScale derives the transform that painting and mouse handling
 * share. Each job rewrites files through mySub or CadastreFileStore and then calls DataLoad again.
 * The nControl field switches the panel between the map, block picking (5) and the symbol view
 * (7).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace MyCadastre
{
    public class Cadastre : System.Windows.Forms.Form
    {
        /// <summary>
        /// Owns mainMenu1, so Dispose releases the menu through it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuProject;
        private System.Windows.Forms.MenuItem menuNewProject;
        private System.Windows.Forms.MenuItem menuDeleteProject;
        private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.MenuItem menuJobs;
        private System.Windows.Forms.MenuItem menuDesign;
        private System.Windows.Forms.MenuItem menuSurvey;
        private System.Windows.Forms.MenuItem menuHeights;
        private System.Windows.Forms.MenuItem menuTin;
        private System.Windows.Forms.MenuItem menuBlock;
        private System.Windows.Forms.MenuItem menuPrint;
        private System.Windows.Forms.MenuItem menuSymbols;
        /// <summary>
        /// Drawing surface; its bounds fix iWidth and iHeight, which the geo-to-window transform is
        /// fitted to.
        /// </summary>
        private System.Windows.Forms.Panel panel7;

        /// <summary>
        /// Created here and added in the constructor rather than InitializeComponent; panel1
        /// carries messages, panel2 and panel3 the cursor coordinates.
        /// </summary>
        private StatusBar statusBar1     = new StatusBar();
        private StatusBarPanel panel1    = new StatusBarPanel();
        private StatusBarPanel panel2    = new StatusBarPanel();
        private StatusBarPanel panel3    = new StatusBarPanel();

        /// <summary>
        /// Holds the file paths and all project arrays and counts; the same instance is handed to
        /// PrintSheet.
        /// </summary>
        internal MyClass mySub = new MyClass();

        /// <summary>
        /// iCond receives status codes; a negative value from CoorWin stops painting.
        /// </summary>
        private int iWidth, iHeight, iCond;
        /// <summary>
        /// Current data extent; meaningful only while kExtent is above zero.
        /// </summary>
        private double xmin, ymin, xmax, ymax;
        /// <summary>
        /// scaleToWin turns ground units into pixels for drawing; scaleToGeo does the reverse for
        /// WindowToGeo.
        /// </summary>
        private double scaleToWin, scaleToGeo;
        private double xBegX, yBegY, xEndX, yEndY;
        private int xBegWin, yBegWin, xEndWin, yEndWin;
        private double xCur, yCur;
        /// <summary>
        /// kExtent counts the coordinates folded into the extent, and zero means there is nothing
        /// to draw or convert.
        /// </summary>
        private int kExtent, hSymbLine;
        private bool isPoint;
        /// <summary>
        /// kSel counts picked block points, kBlock the block parcels drawn with style 3, and
        /// kHeightShow switches the map from survey points to sorted heights.
        /// </summary>
        private int nControl, kSel, kBlock, kHeightShow;
        /// <summary>
        /// Picked points are stored from index 1; MouseDown stops at 199, so index 199 is the
        /// highest used.
        /// </summary>
        private double[] xSel = new double[200];
        private double[] ySel = new double[200];
        /// <summary>
        /// Scratch coordinate buffers reused by BorderBuilding and mySub.BlockSelect.
        /// </summary>
        private double[] xa = new double[0x30d40];
        private double[] ya = new double[0x30d40];
        /// <summary>
        /// Never written in this class, so they hold zeros; they serve as code arrays for heights
        /// and as the radius array for block lines.
        /// </summary>
        private int[] nZero = new int[0x1d4c0];
        private double[] rZero = new double[0x4e20];

        /// <summary>
        /// Passed unchanged to every PointDraw call.
        /// </summary>
        private int[] iHorVer = new int[0x4e20];

        protected override void Dispose(bool disposing)
            {
                if (disposing)
                    {
                        if(components != null)
                            {
                                components.Dispose();
                            }
                    }
                base.Dispose(disposing);
            }
        /// <summary>
        /// Builds the Project and Jobs menus, whose Index values set the item order, and wires
        /// panel7's Paint, MouseMove and MouseDown to this form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuProject = new System.Windows.Forms.MenuItem();
            this.menuNewProject = new System.Windows.Forms.MenuItem();
            this.menuDeleteProject = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.menuJobs = new System.Windows.Forms.MenuItem();
            this.menuDesign = new System.Windows.Forms.MenuItem();
            this.menuSurvey = new System.Windows.Forms.MenuItem();
            this.menuHeights = new System.Windows.Forms.MenuItem();
            this.menuTin = new System.Windows.Forms.MenuItem();
            this.menuBlock = new System.Windows.Forms.MenuItem();
            this.menuPrint = new System.Windows.Forms.MenuItem();
            this.menuSymbols = new System.Windows.Forms.MenuItem();
            this.panel7 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuProject,
            this.menuJobs});
            // 
            // menuProject
            // 
            this.menuProject.Index = 0;
            this.menuProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuNewProject,
            this.menuDeleteProject,
            this.menuExit});
            this.menuProject.Text = "Project";
            // 
            // menuNewProject
            // 
            this.menuNewProject.Index = 0;
            this.menuNewProject.Text = "New project";
            this.menuNewProject.Click += new System.EventHandler(this.NewProject_Click);
            // 
            // menuDeleteProject
            // 
            this.menuDeleteProject.Index = 1;
            this.menuDeleteProject.Text = "Delete project";
            this.menuDeleteProject.Click += new System.EventHandler(this.DeleteProject_Click);
            // 
            // menuExit
            // 
            this.menuExit.Index = 2;
            this.menuExit.Text = "Exit";
            this.menuExit.Click += new System.EventHandler(this.Exit_Click);
            // 
            // menuJobs
            // 
            this.menuJobs.Index = 1;
            this.menuJobs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuDesign,
            this.menuSurvey,
            this.menuHeights,
            this.menuTin,
            this.menuBlock,
            this.menuPrint,
            this.menuSymbols});
            this.menuJobs.Text = "Jobs";
            this.menuDesign.Index = 0;
            this.menuDesign.Text = "Import design points";
            this.menuDesign.Click += new System.EventHandler(this.DesignPoints_Click);
            this.menuSurvey.Index = 1;
            this.menuSurvey.Text = "Import survey points";
            this.menuSurvey.Click += new System.EventHandler(this.SurveyPoints_Click);
            this.menuHeights.Index = 2;
            this.menuHeights.Text = "Sort heights";
            this.menuHeights.Click += new System.EventHandler(this.SortHeights_Click);
            this.menuTin.Index = 3;
            this.menuTin.Text = "TIN from survey points";
            this.menuTin.Click += new System.EventHandler(this.Tin_Click);
            this.menuBlock.Index = 4;
            this.menuBlock.Text = "Block of parcels (left click: point, right click: end)";
            this.menuBlock.Click += new System.EventHandler(this.Block_Click);
            this.menuPrint.Index = 5;
            this.menuPrint.Text = "Print map sheet";
            this.menuPrint.Click += new System.EventHandler(this.PrintSheet_Click);
            this.menuSymbols.Index = 6;
            this.menuSymbols.Text = "Symbol libraries";
            this.menuSymbols.Click += new System.EventHandler(this.Symbols_Click);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Location = new System.Drawing.Point(8, 8);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(900, 620);
            this.panel7.TabIndex = 1;
            this.panel7.Paint += new System.Windows.Forms.PaintEventHandler(this.panel7_Paint);
            this.panel7.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseMove);
            this.panel7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseDown);
            // 
            // Cadastre
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(916, 660);
            this.Controls.Add(this.panel7);
            this.Menu = this.mainMenu1;
            this.Name = "Cadastre";
            this.Text = "MyCadastre";
            this.ResumeLayout(false);
        }

        public Cadastre()
            {
            // Must run before panel7's bounds are read below.
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;

            iWidth = panel7.Bounds.Width;
            iHeight = panel7.Bounds.Height;

            panel1.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel2.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel3.BorderStyle = StatusBarPanelBorderStyle.Raised;

            // panel1 takes the width left after the two fixed 120-pixel coordinate panels.
            panel1.AutoSize = StatusBarPanelAutoSize.Spring;
            panel2.Width = 120;
            panel3.Width = 120;

            statusBar1.Enabled = true;
            statusBar1.Font = new Font(Font, FontStyle.Bold);
            statusBar1.ShowPanels = true;
            statusBar1.Panels.Add(panel1);
            statusBar1.Panels.Add(panel2);
            statusBar1.Panels.Add(panel3);

            Controls.Add(statusBar1);

            // Sets cadPath, comPath and the file names; FormLoad and DataLoad depend on them, so
            // it must come first.
            mySub.FilePath();

            FormLoad();
            }

        private void FormLoad()
            {
            // Colours and symbol libraries are loaded only here, at start-up; project changes
            // reload data but not symbols.
            CadastreFileStore.SetColour(mySub.brColor, mySub.pnColor);

            CadastreFileStore.PointSymbLoad(mySub.fsymbPnt, out mySub.kSymbPnt, mySub.numRec, mySub.numbUser, mySub.heiSymb);
            CadastreFileStore.LineSymbolLoad(mySub.fsymbLine, out mySub.kSymbLine, out hSymbLine, mySub.sSymbLine,
                              mySub.x1Line, mySub.y1Line, mySub.x2Line, mySub.y2Line,
                              mySub.xDescr, mySub.yDescr, mySub.x1Dens, mySub.y1Dens,
                              mySub.x1Sign, mySub.y1Sign, mySub.x2Sign, mySub.y2Sign,
                              mySub.n1Sign, mySub.n2Sign, mySub.iStyle1, mySub.iStyle2,
                              mySub.iWidth1, mySub.iWidth2, mySub.nColLine, mySub.nItem,
                              mySub.itemLoc, mySub.nBaseSymb,
                              mySub.sInscr, mySub.hInscr, mySub.iColInscr, mySub.iDensity);
            mySub.PolySymbolLoad(mySub.fsymbPoly, out mySub.kPolySymb, out mySub.hSymbPoly);

            DataLoad();
            }

        // Loads what the current project holds and sets the window's scale
        private void DataLoad()
            {
            // Counts are reset so that missing files or no project leave nothing stale;
            // PointProjCount of -1 makes the design-point loops run zero times.
            mySub.kPoly = 0; mySub.kLineInput = 0; mySub.PointProjCount = -1; mySub.kTriang = 0;
            isPoint = false;
            // An empty cadPath means no project, so nothing loads, kExtent stays 0 and the panel
            // stays blank.
            if(mySub.cadPath != "")
                {
                mySub.PointLoad();
                // Points are drawn only if the point file exists after loading.
                isPoint = File.Exists(mySub.filePnt);
                mySub.PointProjLoad();
                mySub.LineLoad();
                mySub.PolygonLoad(ref mySub.kPolyInside);
                mySub.PointHeight();
                mySub.TriangInput(mySub.fileTrian);
                }

            // Resetting the count makes the first coordinate set all four bounds.
            kExtent = 0;
            if(isPoint)
                for(int i = 0; i <= mySub.kPntPlus; i++) Extent(mySub.PointX[i], mySub.PointY[i]);
            for(int i = 0; i <= mySub.PointProjCount; i++) Extent(mySub.xProj[i], mySub.yProj[i]);
            // Lines are numbered from 1, and line k spans Index1[k] to Index2[k] in one array, so
            // the first line's start through the last line's end covers them all.
            if(mySub.kLineInput > 0)
                for(int i = mySub.Index1[1]; i <= mySub.Index2[mySub.kLineInput]; i++) Extent(mySub.LineX[i], mySub.LineY[i]);
            // Parcel vertices follow the same layout through kPol1 and kPol2.
            if(mySub.kPoly > 0)
                for(int i = mySub.kPol1[1]; i <= mySub.kPol2[mySub.kPoly]; i++) Extent(mySub.PolyPointX[i], mySub.PolyPointY[i]);
            // Heights widen the extent only while they are shown, that is, after Sort heights.
            if(kHeightShow > 0)
                for(int i = 0; i <= mySub.kHeight; i++) Extent(mySub.xHeig[i], mySub.yHeig[i]);
            for(int i = 1; i <= mySub.kTriang; i++) Extent(mySub.xTre[i], mySub.yTre[i]);

            WinScale();
            }

        /// <summary>
        /// The first call sets both min and max from its point, and later calls only widen them;
        /// for example (10,5) then (4,8) gives x 4 to 10 and y 5 to 8.
        /// </summary>
        private void Extent(double x, double y)
            {
            if(kExtent == 0 || x < xmin) xmin = x;
            if(kExtent == 0 || y < ymin) ymin = y;
            if(kExtent == 0 || x > xmax) xmax = x;
            if(kExtent == 0 || y > ymax) ymax = y;
            kExtent++;
            }

        private void WinScale()
            {
            if(kExtent > 0)
                {
                // Pads a flat extent to one unit; a lone point at x 100 gives xmin 99.5 and xmax
                // 100.5.
                if(xmax - xmin < 1.0) { xmin -= 0.5; xmax += 0.5; }
                if(ymax - ymin < 1.0) { ymin -= 0.5; ymax += 0.5; }
                // Skipped when kExtent is 0, so the old transform remains, but Paint returns early
                // in that case.
                CadastreFileStore.CoorWin(xmin, ymin, xmax, ymax, iWidth, iHeight, out scaleToWin, out scaleToGeo,
                         out xBegX, out yBegY, out xEndX, out yEndY, out xBegWin, out yBegWin, out xEndWin, out yEndWin, out iCond);
                }
            // The project label is curDirect from its seventh character on, followed by the
            // project name.
            panel1.Text = mySub.cadPath == "" ? "No project" : "Project " + mySub.curDirect.Substring(6) + ": " + mySub.curProject;
            panel7.Invalidate();
            }

        /// <summary>
        /// Draws triangles, parcels, lines, block, heights or survey points, and design points in
        /// that order, so later layers paint over earlier ones.
        /// </summary>
        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            // The symbol view replaces the map entirely until a mode reset.
            if(nControl == 7)
                {
                SymbolsDraw(e);
                return;
                }

            if(kExtent == 0 || iCond < 0)
                return;

            if(mySub.kTriang > 0)
                CadastreFileStore.DrawTre(e, mySub.kTriang, mySub.xTre, mySub.yTre, 0, mySub.xCent, mySub.yCent,
                         scaleToWin, xBegX, yBegY, xBegWin, yBegWin);

            if(mySub.kPoly > 0)
                CadastreFileStore.DrawPoly(e, mySub.kPoly, mySub.namePoly, mySub.LabelX, mySub.LabelY, mySub.kPol1, mySub.kPol2,
                         mySub.PolyPointX, mySub.PolyPointY, scaleToWin, xBegX, yBegY, xBegWin, yBegWin);

            if(mySub.kLineInput > 0)
                CadastreFileStore.LineDraw(e, mySub.kLineInput, mySub.Index1, mySub.Index2, mySub.LineX, mySub.LineY, mySub.rRadLine,
                         scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.pnColor, 1);

            // Block parcels reuse LineDraw with the Final* arrays, the zero radii and style 3
            // instead of 1.
            if(kBlock > 0)
                CadastreFileStore.LineDraw(e, kBlock, mySub.FinalPolyKey1, mySub.FinalEndIndex, mySub.FinalPolyX, mySub.FinalPolyY, rZero,
                         scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.pnColor, 3);

            // Heights and survey points exclude each other; while kHeightShow is set, only the
            // heights are drawn.
            if(kHeightShow > 0)
                CadastreFileStore.PointDraw(e, 1, mySub.kHeight, mySub.nameHeig, mySub.xHeig, mySub.yHeig, mySub.zHeig,
                         mySub.xHeig, mySub.yHeig, iHorVer, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 0,
                         mySub.nSign1, mySub.nSign2, nZero, nZero, mySub.nColor, mySub.brColor, mySub.pnColor);

            if(isPoint && kHeightShow == 0)
                CadastreFileStore.PointDraw(e, 0, mySub.kPntPlus, mySub.namePnt, mySub.PointX, mySub.PointY, mySub.PointZ,
                         mySub.PointX, mySub.PointY, iHorVer, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 0,
                         mySub.nSign1, mySub.nSign2, mySub.nCode1, mySub.nCode2, mySub.nColor, mySub.brColor, mySub.pnColor);

            if(mySub.PointProjCount >= 0)
                CadastreFileStore.PointDraw(e, 0, mySub.PointProjCount, mySub.nameProj, mySub.xProj, mySub.yProj, mySub.zProj,
                         mySub.xProj, mySub.yProj, iHorVer, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 0,
                         mySub.nSign1, mySub.nSign2, mySub.nProj1, mySub.nProj2, mySub.nColor, mySub.brColor, mySub.pnColor);
            }

        /// <summary>
        /// With no extent, shows raw pixel coordinates; otherwise shows the ground position to two
        /// decimals.
        /// </summary>
        private void panel7_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            if(kExtent == 0)
                {
                panel2.Text = String.Format("{0}", e.X);
                panel3.Text = String.Format("{0}", e.Y);
                return;
                }
            CadastreFileStore.WindowToGeo(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
            panel2.Text = String.Format("X {0:F2}", xCur);
            panel3.Text = String.Format("Y {0:F2}", yCur);
            }

        /// <summary>
        /// Active only in block mode with data loaded. Left clicks add points at indexes 1 to kSel.
        /// A right click leaves the mode and builds the block, even when no points were picked.
        /// </summary>
        private void panel7_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            if(nControl != 5 || kExtent == 0)
                return;
            if(e.Button == MouseButtons.Left && kSel < 199)
                {
                kSel++;
                CadastreFileStore.WindowToGeo(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xSel[kSel], out ySel[kSel]);
                panel1.Text = String.Format("Block: {0} point(s) picked", kSel);
                }
            if(e.Button == MouseButtons.Right)
                {
                nControl = 0;
                BlockSelect();
                }
            }

        // design points from a text file into fproj.pnt
        private void DesignPoints_Click(object sender, System.EventArgs e)
            {
            if(mySub.cadPath == "") return;
            // DataLoad then rereads the design file and refits the window.
            mySub.PointsDesign(out iCond);
            DataLoad();
            }

        // survey points with heights into dtm.pnt and fheight.pnt
        private void SurveyPoints_Click(object sender, System.EventArgs e)
            {
            if(mySub.cadPath == "") return;
            // A negative iCond aborts here, before the old point and height files are touched.
            CadastreFileStore.PointsInput(out mySub.kPntPlus, out mySub.kPntInput, mySub.namePnt, mySub.PointX, mySub.PointY, mySub.PointZ,
                         mySub.nCode1, mySub.nCode2, out mySub.kHeight, mySub.nameHeig, mySub.xHeig, mySub.yHeig, mySub.zHeig,
                         out mySub.xmin, out mySub.ymin, out mySub.xmax, out mySub.ymax, out mySub.zmin, out mySub.zmax, out iCond);
            if(iCond < 0)
                return;
            // The old files are removed so KeepPntHeig writes fresh ones.
            if(File.Exists(mySub.filePnt)) File.Delete(mySub.filePnt);
            if(File.Exists(mySub.fileHeight)) File.Delete(mySub.fileHeight);
            CadastreFileStore.KeepPntHeig(mySub.filePnt, mySub.fileHeight, ref mySub.xmin, ref mySub.ymin, ref mySub.xmax, ref mySub.ymax,
                         ref mySub.zmin, ref mySub.zmax, mySub.kPntPlus, mySub.kPntInput, mySub.namePnt, mySub.PointX, mySub.PointY, mySub.PointZ,
                         mySub.nCode1, mySub.nCode2, ref mySub.kHeight, mySub.nameHeig, mySub.xHeig, mySub.yHeig, mySub.zHeig);
            // Switches the map back to survey points.
            kHeightShow = 0;
            DataLoad();
            }

        // sort the heights, drop repeats, show them
        private void SortHeights_Click(object sender, System.EventArgs e)
            {
            if(mySub.cadPath == "") return;
            // HeightSorting rewrites the heights and PointHeight reloads them before the extent is
            // rebuilt.
            mySub.HeightSorting();
            mySub.PointHeight();
            kHeightShow = 1;
            DataLoad();
            // kHeight is the last index, so the count is kHeight + 1.
            panel1.Text = String.Format("Heights: {0}", mySub.kHeight + 1);
            }

        // TIN over the height points inside their border
        private void Tin_Click(object sender, System.EventArgs e)
            {
            if(mySub.cadPath == "") return;
            TinBuild();
            DataLoad();
            // kTriang counts stored vertices, and the status divides it by four; for example, 40
            // reports 10 triangles.
            panel1.Text = String.Format("TIN: {0} triangles", mySub.kTriang / 4);
            }

        /// <summary>
        /// Rebuilds the border around the height points, saves it, builds the TIN into scratch
        /// arrays and writes it to fileTrian; Tin_Click's DataLoad then reads it back.
        /// </summary>
        internal void TinBuild()
            {
            mySub.PointHeight();
            // kHeight is the last index, so this returns when there are fewer than four height
            // points.
            if(mySub.kHeight < 3) return;
            int kPnt = mySub.kHeight;
            // Copies are passed by ref so BorderBuilding can change them without touching mySub's
            // heights.
            double[] xc = (double[])mySub.xHeig.Clone();
            double[] yc = (double[])mySub.yHeig.Clone();
            int n = 0x30d40;
            CadastreFileStore.BorderBuilding(ref kPnt, ref xc, ref yc, out mySub.kBorder, mySub.xBorder, mySub.yBorder,
                         new int[n], xa, ya, new double[n], new int[n], new int[n], panel1);
            // The border is saved before TinCreate, which reads mySub.xBorder and yBorder.
            mySub.KeepLoadBorder(1);

            int kSqu, kTriang;
            int[] nTre = new int[n];
            double[] xTre = new double[n], yTre = new double[n], zTre = new double[n];
            CadastreFileStore.TinCreate(mySub.ftrianTemp, mySub.kBorder, mySub.xBorder, mySub.yBorder, mySub.kHeight, mySub.nHeig,
                         mySub.xHeig, mySub.yHeig, mySub.zHeig, out kSqu, mySub.xWork1, mySub.yWork1, mySub.xWork2, mySub.yWork2,
                         new int[n], new int[n], new int[n], new int[n], new double[n], new double[n], new double[n],
                         out kTriang, nTre, xTre, yTre, zTre, mySub.nWork1, mySub.xAdd, mySub.yAdd, mySub.zAdd,
                         new int[n], new int[n], mySub.nSpot, mySub.xSpot, mySub.ySpot, mySub.zSpot, mySub.xOut, mySub.yOut,
                         mySub.nWork2, new int[n], new int[n], new double[n], new double[n], new double[n],
                         mySub.nCent, mySub.xCent, mySub.yCent, mySub.zCent, new double[n], new double[n],
                         mySub.nWork, mySub.xWork, mySub.yWork, mySub.zWork, mySub.nParc, mySub.xParc, mySub.yParc, mySub.zParc,
                         mySub.pWork, mySub.rWork, new double[n], new double[n], n - 10, panel1);
            // Writes the form's current extent, taken from the last DataLoad, together with the
            // triangles.
            CadastreFileStore.KeepTriang(mySub.fileTrian, xmin, ymin, xmax, ymax, kTriang, nTre, xTre, yTre, zTre);
            }

        // pick points on the panel, then the parcels around them make the block
        private void Block_Click(object sender, System.EventArgs e)
            {
            if(mySub.cadPath == "") return;
            if(mySub.kPoly == 0) { panel1.Text = "Block: the project has no parcels (fpoly.pol)"; return; }
            // Enters picking mode with no points and hides any earlier block.
            nControl = 5; kSel = 0; kBlock = 0;
            panel1.Text = "Block: pick points in parcels, right click to end";
            panel7.Invalidate();
            }

        private void BlockSelect()
            {
            // Saves the parcels to a temp file, builds the block file from the picks, then loads
            // the block. kBlock and kInter are read before DataLoad, because DataLoad resets kPoly
            // and reloads the project parcels.
            mySub.LoadKeepPoly(2, mySub.ftmpPoly);
            mySub.BlockSelect(kSel, xSel, ySel, mySub.ftmpPoly, mySub.fblockPoly, xa, ya);
            mySub.LoadKeepPoly(3, mySub.fblockPoly);
            kBlock = mySub.kPoly;
            int kInside = mySub.kInter;
            DataLoad();
            panel1.Text = String.Format("Block: {0} parcel(s), {1} inside", kBlock, kInside);
            }

        // print preview of the map sheet
        private void PrintSheet_Click(object sender, System.EventArgs e)
            {
            // Needs an extent; the sheet receives the current bounds and the shared mySub.
            if(kExtent == 0) return;
            PrintSheet sheet = new PrintSheet(mySub, xmin, ymin, xmax, ymax, isPoint);
            sheet.ShowDialog();
            // The modal dialog is disposed as soon as it closes.
            sheet.Dispose();
            }

        // point symbols on a pixel grid and the polygon items
        private void Symbols_Click(object sender, System.EventArgs e)
            {
            // Mode 7 lasts until Block, block end, New project or Delete project sets another
            // mode.
            nControl = 7;
            panel1.Text = String.Format("Symbols: {0} point, {1} line, {2} polygon", mySub.kSymbPnt, mySub.kSymbLine, mySub.kPolySymb);
            panel7.Invalidate();
            }

        /// <summary>
        /// Lays each point symbol out in a 150-pixel column: symbol 1 starts at x 20 and symbol 2
        /// at 170. Each of its pixels becomes an 8-pixel square, a closed five-vertex ring, so kSqu
        /// grows by 5 per pixel; a pixel at grid (2,3) starts at (36,64). GridPixel turns the
        /// squares back into a pixel list, which SignDraw draws 110 pixels to the right.
        /// </summary>
        private void SymbolsDraw(System.Windows.Forms.PaintEventArgs e)
            {
            int iLong, iWid, iHei, kPix, kPixel, mClr, kSqu;
            string sDscr, sTxt;
            int cell = 8;
            for(int i = 1; i <= mySub.kSymbPnt; i++)
                {
                CadastreFileStore.SelSymbPnt(mySub.fsymbPnt, mySub.numbUser[i], mySub.kSymbPnt, mySub.numRec, mySub.numbUser,
                         out iLong, out iWid, out iHei, out sDscr, out kPix, mySub.SquareIndexX, mySub.SquareIndexY, mySub.nColor, out sTxt, out mClr);
                int x0 = 20 + (i - 1) * 150;
                int y0 = 40;
                e.Graphics.DrawString(sDscr + " " + sTxt, Font, Brushes.Black, x0, 10);
                kSqu = 0;
                for(int j = 1; j <= kPix; j++)
                    {
                    double x = x0 + mySub.SquareIndexX[j] * cell;
                    double y = y0 + mySub.SquareIndexY[j] * cell;
                    double[] xc = { x, x, x + cell, x + cell, x };
                    double[] yc = { y, y + cell, y + cell, y, y };
                    for(int m = 0; m < 5; m++)
                        {
                        kSqu++;
                        mySub.xSqu[kSqu] = xc[m]; mySub.ySqu[kSqu] = yc[m]; mySub.numCol[kSqu] = mySub.nColor[j];
                        }
                    }
                CadastreFileStore.DrawGrid(e, kSqu, mySub.xSqu, mySub.ySqu, mySub.numCol, mySub.brColor);
                CadastreFileStore.GridPixel(kSqu, mySub.xSqu, mySub.ySqu, mySub.numCol, out kPixel,
                         mySub.SquareIndexX, mySub.SquareIndexY, mySub.nColor, x0, y0);
                CadastreFileStore.SignDraw(e, x0 + 110, y0, kPixel, mySub.SquareIndexX, mySub.SquareIndexY, mySub.nColor, mySub.brColor);
                }

            // PolyItemDraw reads the items of britem.pol up to the end of the file
            for(int i = 1; i < 200; i++)
                mySub.hItemPoly[i] = 200 + (i - 1) * 30;
            e.Graphics.DrawString("Polygon items", Font, Brushes.Black, 10, 180);
            CadastreFileStore.PolyItemDraw(e, mySub.fitemPoly, 30, 199, mySub.hItemPoly, mySub.brColor);
            }

        private void NewProject_Click(object sender, System.EventArgs e)
            {
            // An empty comPath means the shared folder was not found, so no project can be
            // created.
            if(mySub.comPath == "")
                {
                MessageBox.Show("BrCadastre\\brdrv.dat is missing");
                return;
                }

            Form mFormDialog = new Form();
            TextBox mValue = new TextBox();
            mValue.Left = 15; mValue.Top = 35; mValue.Width = 190;
            Label mLabel = new Label();
            mLabel.Left = 15; mLabel.Top = 10; mLabel.Width = 190;
            mLabel.Text = "Name of the new project";
            Button mOk = new Button();
            mOk.Text = "Confirm"; mOk.Location = new Point(15, 75);
            mOk.DialogResult = DialogResult.OK;
            Button mCancel = new Button();
            mCancel.Text = "Cancel"; mCancel.Location = new Point(125, 75);
            mCancel.DialogResult = DialogResult.Cancel;
            mFormDialog.Text = "New project";
            mFormDialog.Size = new Size(230, 150);
            mFormDialog.StartPosition = FormStartPosition.CenterScreen;
            mFormDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            mFormDialog.Controls.Add(mLabel); mFormDialog.Controls.Add(mValue);
            mFormDialog.Controls.Add(mOk); mFormDialog.Controls.Add(mCancel);
            mFormDialog.AcceptButton = mOk; mFormDialog.CancelButton = mCancel;

            // A cancelled dialog or an empty name does nothing.
            if(mFormDialog.ShowDialog() == DialogResult.OK && mValue.Text != "")
                {
                NewProject(mValue.Text);
                }
            mFormDialog.Dispose();
            }

        // Writes brproj.dat with the next free project number and the name, then opens it
        internal void NewProject(string name)
            {
            // Takes the lowest number with no BrProj folder; with BrProj1 and BrProj2 present it
            // picks 3.
            int num = 1;
            while(Directory.Exists(mySub.comPath + "BrProj" + num)) num++;

            // BinaryWriter stores each string with a length prefix; FilePath reads this file back
            // to set cadPath and the project name.
            FileStream fs = new FileStream(mySub.fileProj, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(string.Format("{0}", num));
            bw.Write(name);
            bw.Close(); fs.Close();

            mySub.FilePath();
            // Clears the modes so the new project opens on a plain map.
            nControl = 0; kBlock = 0; kHeightShow = 0;
            DataLoad();
            }

        private void DeleteProject_Click(object sender, System.EventArgs e)
            {
            if(mySub.cadPath == "")
                return;
            DeleteProject();
            }

        // Deletes the current project's folder and files; brproj.dat then names no project
        internal void DeleteProject()
            {
            // Removes the folder and files first, then writes "0" and an empty name so that the
            // next FilePath finds no project.
            mySub.DeleteProject(mySub.cadPath);
            mySub.FilesRemove();
            mySub.AllActionRemove();

            FileStream fs = new FileStream(mySub.fileProj, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write("0");
            bw.Write("");
            bw.Close(); fs.Close();

            // With cadPath cleared, DataLoad loads nothing and the status bar shows "No project".
            mySub.cadPath = "";
            mySub.curProject = "";
            nControl = 0; kBlock = 0; kHeightShow = 0;
            DataLoad();
            }

        private void Exit_Click(object sender, System.EventArgs e)
            {
            // Closing the form leads to Dispose, which releases the menu.
            Close();
            }
    }
}
