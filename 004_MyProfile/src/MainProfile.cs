/*
 * Runs the main window of a well and section program: it loads a project's wells, height points,
 * point TIN and well network into the shared MyClass instance mySub, fits their extent to the 800
 * by 600 drawing panel and draws them. Menu handlers call internal workers (NewProject,
 * ImportWells, TinBuild, WellNetwork, Section and others) that read or write project files through
 * mySub. Several of them then call FormLoad and invalidate the panel, so the arrays, counts and
 * scale are rebuilt from those files before the repaint. Paint, MouseMove and MouseUp convert
 * between geographic and window coordinates with the scale and origin FormLoad gets from
 * BorderPointMerger.CoorWin. A section takes two steps: the menu arms nControl, and the next
 * mouse-up on the panel picks the point.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SuiteTests")]

namespace MyProfile
{
    // Main window of MyProfile: the project, the wells and the archive of sections.
    public class MainProfile : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuProject;
        private System.Windows.Forms.MenuItem menuNewProject;
        private System.Windows.Forms.MenuItem menuDeleteProject;
        private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.MenuItem menuWells;
        private System.Windows.Forms.MenuItem menuImportWells;
        private System.Windows.Forms.MenuItem menuArchive;
        private System.Windows.Forms.MenuItem menuArchWells;
        private System.Windows.Forms.MenuItem menuArchLayers;
        private System.Windows.Forms.MenuItem menuArch750;
        private System.Windows.Forms.MenuItem menuArch800;
        private System.Windows.Forms.MenuItem menuArch900;
        private System.Windows.Forms.MenuItem menuArchNumbered;
        private System.Windows.Forms.MenuItem menuArchNodes;
        private System.Windows.Forms.MenuItem menuPoints;
        private System.Windows.Forms.MenuItem menuImportPoints;
        private System.Windows.Forms.MenuItem menuTin;
        private System.Windows.Forms.MenuItem menuTinCorrect;
        private System.Windows.Forms.MenuItem menuSymbols;
        private System.Windows.Forms.MenuItem menuProfSymbols;
        private System.Windows.Forms.MenuItem menuSection;
        private System.Windows.Forms.MenuItem menuWellNet;
        private System.Windows.Forms.MenuItem menuSectionPoint;
        private System.Windows.Forms.Panel panel7;

        /// <summary>
        /// Size in pixels of the drawing area handed to CoorWin. Both pairs are taken from panel7's
        /// bounds once, in the constructor, so they are 800 by 600 as the designer sets them.
        /// </summary>
        private int iWidth, iHeight;
        private int pixWid, pixHei;

        /// <summary>
        /// Extent of the loaded wells and points in geographic units. FormLoad widens it by 10 on
        /// every side before fitting it to the window.
        /// </summary>
        private double xmin, ymin, xmax, ymax;
        /// <summary>
        /// Outputs of CoorWin: the geographic and window corners of the mapped area and the two
        /// scale factors. XYtoWIN uses scaleToWin with the begin corners, and WINtoXY uses
        /// scaleToGeo with the same corners.
        /// </summary>
        private double xBegX, yBegY, xEndX, yEndY;
        private double scaleToWin, scaleToGeo;
        private int xBegWin, yBegWin, xEndWin, yEndWin;
        /// <summary>
        /// iCond is CoorWin's status. A negative value sets iGraphic to 1, and any iGraphic above 0
        /// makes panel7_Paint draw nothing.
        /// </summary>
        private int iCond, iGraphic;

        /// <summary>
        /// kWell counts wells stored from index 1, and kPnt counts points stored from index 0.
        /// nControl is 1 only between the Section at point menu and the next mouse-up on the panel.
        /// </summary>
        int kWell, kPnt, kProfSymb, hSymbProf, nControl;
        /// <summary>
        /// kWellTre counts well-network records, four to a triangle, as the loop in Section and the
        /// /4 in the status texts assume. These two are internal, so the SuiteTests assembly can
        /// read them.
        /// </summary>
        internal int kWellTre, kCent;
        /// <summary>
        /// Last cursor position in geographic units, written by MouseMove and MouseUp.
        /// </summary>
        double xCur, yCur;

        /// <summary>
        /// panel1 takes the spare width for messages; panel2 and panel3 show the cursor's x and y.
        /// </summary>
        private StatusBar statusBar1 = new StatusBar();
        private StatusBarPanel panel1 = new StatusBarPanel();
        private StatusBarPanel panel2 = new StatusBarPanel();
        private StatusBarPanel panel3 = new StatusBarPanel();

        /// <summary>
        /// Holds the paths, arrays and counts every handler here shares. The workers read and write
        /// its fields directly.
        /// </summary>
        internal MyClass mySub = new MyClass();

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
            {
            Application.Run(new MainProfile());
            }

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
        /// <summary>
        /// Builds the six top menus and wires each item to its handler. panel7, at (12, 12) and 800
        /// by 600, is the drawing surface; its Paint, MouseMove and MouseUp events carry the
        /// drawing, the coordinate display and the section pick.
        /// </summary>
        private void InitializeComponent()
            {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuProject = new System.Windows.Forms.MenuItem();
            this.menuNewProject = new System.Windows.Forms.MenuItem();
            this.menuDeleteProject = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.menuWells = new System.Windows.Forms.MenuItem();
            this.menuImportWells = new System.Windows.Forms.MenuItem();
            this.menuArchive = new System.Windows.Forms.MenuItem();
            this.menuArchWells = new System.Windows.Forms.MenuItem();
            this.menuArchLayers = new System.Windows.Forms.MenuItem();
            this.menuArch750 = new System.Windows.Forms.MenuItem();
            this.menuArch800 = new System.Windows.Forms.MenuItem();
            this.menuArch900 = new System.Windows.Forms.MenuItem();
            this.menuArchNumbered = new System.Windows.Forms.MenuItem();
            this.menuArchNodes = new System.Windows.Forms.MenuItem();
            this.menuPoints = new System.Windows.Forms.MenuItem();
            this.menuImportPoints = new System.Windows.Forms.MenuItem();
            this.menuTin = new System.Windows.Forms.MenuItem();
            this.menuTinCorrect = new System.Windows.Forms.MenuItem();
            this.menuSymbols = new System.Windows.Forms.MenuItem();
            this.menuProfSymbols = new System.Windows.Forms.MenuItem();
            this.menuSection = new System.Windows.Forms.MenuItem();
            this.menuWellNet = new System.Windows.Forms.MenuItem();
            this.menuSectionPoint = new System.Windows.Forms.MenuItem();
            this.panel7 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuProject, this.menuWells, this.menuArchive, this.menuPoints, this.menuSection, this.menuSymbols});
            // 
            // menuProject
            // 
            this.menuProject.Index = 0;
            this.menuProject.Text = "Project";
            this.menuProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuNewProject, this.menuDeleteProject, this.menuExit});
            this.menuNewProject.Index = 0;
            this.menuNewProject.Text = "New project";
            this.menuNewProject.Click += new System.EventHandler(this.NewProject_Click);
            this.menuDeleteProject.Index = 1;
            this.menuDeleteProject.Text = "Delete project";
            this.menuDeleteProject.Click += new System.EventHandler(this.DeleteProject_Click);
            this.menuExit.Index = 2;
            this.menuExit.Text = "Exit";
            this.menuExit.Click += new System.EventHandler(this.Exit_Click);
            // 
            // menuWells
            // 
            this.menuWells.Index = 1;
            this.menuWells.Text = "Wells";
            this.menuWells.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuImportWells});
            this.menuImportWells.Index = 0;
            this.menuImportWells.Text = "Import wells";
            this.menuImportWells.Click += new System.EventHandler(this.ImportWells_Click);
            // 
            // menuArchive
            // 
            this.menuArchive.Index = 2;
            this.menuArchive.Text = "Archive";
            this.menuArchive.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuArchWells, this.menuArchLayers, this.menuArch750, this.menuArch800, this.menuArch900,
                this.menuArchNumbered, this.menuArchNodes});
            this.menuArchWells.Index = 0;
            this.menuArchWells.Text = "Wells";
            this.menuArchWells.Click += new System.EventHandler(this.ArchWells_Click);
            this.menuArchLayers.Index = 1;
            this.menuArchLayers.Text = "Layer lines (700)";
            this.menuArchLayers.Click += new System.EventHandler(this.ArchLayers_Click);
            this.menuArch750.Index = 2;
            this.menuArch750.Text = "Layer lines (750)";
            this.menuArch750.Click += new System.EventHandler(this.Arch750_Click);
            this.menuArch800.Index = 3;
            this.menuArch800.Text = "Layer lines of nets (800)";
            this.menuArch800.Click += new System.EventHandler(this.Arch800_Click);
            this.menuArch900.Index = 4;
            this.menuArch900.Text = "Layer lines (900)";
            this.menuArch900.Click += new System.EventHandler(this.Arch900_Click);
            this.menuArchNumbered.Index = 5;
            this.menuArchNumbered.Text = "Numbered layer lines (160)";
            this.menuArchNumbered.Click += new System.EventHandler(this.ArchNumbered_Click);
            this.menuArchNodes.Index = 6;
            this.menuArchNodes.Text = "Numbered layer lines (180)";
            this.menuArchNodes.Click += new System.EventHandler(this.ArchNodes_Click);
            // 
            // menuPoints
            // 
            this.menuPoints.Index = 3;
            this.menuPoints.Text = "Points";
            this.menuPoints.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuImportPoints, this.menuTin, this.menuTinCorrect});
            this.menuImportPoints.Index = 0;
            this.menuImportPoints.Text = "Import points";
            this.menuImportPoints.Click += new System.EventHandler(this.ImportPoints_Click);
            this.menuTin.Index = 1;
            this.menuTin.Text = "Create TIN";
            this.menuTin.Click += new System.EventHandler(this.Tin_Click);
            this.menuTinCorrect.Index = 2;
            this.menuTinCorrect.Text = "Correct TIN";
            this.menuTinCorrect.Click += new System.EventHandler(this.TinCorrect_Click);
            // 
            // menuSection
            // 
            this.menuSection.Index = 4;
            this.menuSection.Text = "Section";
            this.menuSection.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuWellNet, this.menuSectionPoint});
            this.menuWellNet.Index = 0;
            this.menuWellNet.Text = "Well network";
            this.menuWellNet.Click += new System.EventHandler(this.WellNet_Click);
            this.menuSectionPoint.Index = 1;
            this.menuSectionPoint.Text = "Section at point";
            this.menuSectionPoint.Click += new System.EventHandler(this.SectionPoint_Click);
            // 
            // menuSymbols
            // 
            this.menuSymbols.Index = 5;
            this.menuSymbols.Text = "Symbols";
            this.menuSymbols.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                this.menuProfSymbols});
            this.menuProfSymbols.Index = 0;
            this.menuProfSymbols.Text = "Section symbols";
            this.menuProfSymbols.Click += new System.EventHandler(this.ProfSymbols_Click);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Location = new System.Drawing.Point(12, 12);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(800, 600);
            this.panel7.TabIndex = 1;
            this.panel7.Paint += new System.Windows.Forms.PaintEventHandler(this.panel7_Paint);
            this.panel7.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseMove);
            this.panel7.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseUp);
            // 
            // MainProfile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(824, 650);
            this.Controls.Add(this.panel7);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Menu = this.mainMenu1;
            this.Name = "MainProfile";
            this.Text = "MyProfile";
            this.ResumeLayout(false);
            }

        public MainProfile()
            {
            // panel7 must exist before its size is read below.
            InitializeComponent();

            // Read once here. FormLoad fits the data to this fixed size, so resizing the panel
            // later would not change the mapping.
            pixWid = panel7.Bounds.Width;
            pixHei = panel7.Bounds.Height;
            iWidth = pixWid;
            iHeight = pixHei;

            panel1.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel2.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel3.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel1.AutoSize = StatusBarPanelAutoSize.Spring;
            panel2.AutoSize = StatusBarPanelAutoSize.Contents;
            panel3.AutoSize = StatusBarPanelAutoSize.Contents;
            // Placeholders until the first mouse move over panel7.
            panel2.Text = "**";
            panel3.Text = "**";
            statusBar1.Font = new Font(Font, FontStyle.Bold);
            statusBar1.ShowPanels = true;
            statusBar1.Panels.Add(panel1);
            statusBar1.Panels.Add(panel2);
            statusBar1.Panels.Add(panel3);
            Controls.Add(statusBar1);

            // FilePath runs before anything else reads mySub's file fields. NewProject and
            // DeleteProject also call it after changing the project.
            mySub.FilePath();
            BorderPointMerger.SetColour(mySub.brColor, mySub.pnColor);
            // kProfSymb and hSymbProf are set only by this call and by the reload after the
            // symbols dialog.
            mySub.ProfSymbolLoad(ref kProfSymb, mySub.fsymbProf, out hSymbProf);

            // FormLoad comes last because it uses mySub's paths and writes to panel1, which are
            // both set up above.
            FormLoad();
            }

        // the project's wells (fileWell, else the archive) and the window's scale
        internal void FormLoad()
            {
            // Each source is loaded only when a project is open (cadPath not empty) and, for
            // files, when the file exists. Every count starts at zero, so a missing source leaves
            // nothing to draw.
            string wellName = "";
            double xWell = 0, yWell = 0, zWell = 0, subSoil = 0;
            int kLayer = 0;

            // Handlers that show their own status text write it after calling FormLoad, because
            // this line replaces panel1's text.
            panel1.Text = "Project " + mySub.curDirect + "  " + mySub.curProject;

            kWell = 0;
            if (mySub.cadPath != "" && File.Exists(mySub.fileWell))
                {
                mySub.LoadWell(mySub.fileWell, "", out kWell, mySub.listWell, mySub.xHole, mySub.yHole, mySub.zHole,
                               ref wellName, ref xWell, ref yWell, ref zWell, ref subSoil, ref kLayer, mySub.nLayer, mySub.hLayer);
                }
            // Wells fall back to the archive only when fileWell gave none and comPath is set. This
            // also runs when no project is open, so archive wells can be shown without a project.
            if (kWell == 0 && mySub.comPath != "")
                {
                mySub.ArchiveLoad(mySub.fArchive, "", out kWell, mySub.listWell, mySub.xHole, mySub.yHole, mySub.zHole, mySub.pWork,
                                  out wellName, out xWell, out yWell, out zWell, out subSoil, out kLayer, mySub.nLayer, mySub.hLayer);
                }
            kWellTre = 0;
            if (mySub.cadPath != "")
                {
                // kWellTre goes in by ref starting from 0, and Paint and Section later test it.
                // WellNetwork calls the same routine with 1 instead of 2, after building the
                // network.
                mySub.KeepLoadWellTre(2, mySub.fWellTre, ref kWellTre, mySub.sWellTre, mySub.xWellTre, mySub.yWellTre,
                                      mySub.zWellTre, ref kCent, mySub.xCent, mySub.yCent);
                }
            kPnt = 0;
            if (mySub.cadPath != "" && File.Exists(mySub.filePnt))
                {
                mySub.PointLoad();
                // kPntPlus is the last point index, so kPnt is the count: kPntPlus = 9 gives 10
                // points at indices 0 to 9.
                kPnt = mySub.kPntPlus + 1;
                }
            // the points TIN as KeepTriang wrote it (the section's ground heights and Correct TIN work on it)
            mySub.kTriang = 0;
            if (mySub.cadPath != "" && File.Exists(mySub.fileTrian))
                {
                BinaryReader reader = new BinaryReader(File.OpenRead(mySub.fileTrian));
                // Skips 4 × 8 = 32 bytes ahead of the count. This layout has to stay in step with
                // what KeepTriang writes to fileTrian.
                reader.ReadBytes(4 * 8);
                mySub.kTriang = reader.ReadInt32();
                // Records are stored from index 1, each as a number followed by x, y and z.
                // mySub's TIN arrays need room for indices 1 to kTriang.
                for (int i = 1; i <= mySub.kTriang; i++)
                    {
                    mySub.nTre[i] = reader.ReadInt32();
                    mySub.xTre[i] = reader.ReadDouble();
                    mySub.yTre[i] = reader.ReadDouble();
                    mySub.zTre[i] = reader.ReadDouble();
                    }
                reader.Close();
                }
            // With no wells and no points the scale is not recomputed. Paint and MouseMove check
            // the same two counts before using it.
            if (kWell == 0 && kPnt == 0)
                {
                return;
                }

            // Start values beyond the expected coordinates, so the first well or point sets each
            // bound.
            xmin = 9.9999999E6;
            ymin = 9.9999999E6;
            xmax = -9.9999999E6;
            ymax = -9.9999999E6;
            for (int i = 1; i <= kWell; i++)
                {
                if (mySub.xHole[i] < xmin) xmin = mySub.xHole[i];
                if (mySub.yHole[i] < ymin) ymin = mySub.yHole[i];
                if (mySub.xHole[i] > xmax) xmax = mySub.xHole[i];
                if (mySub.yHole[i] > ymax) ymax = mySub.yHole[i];
                }
            for (int i = 0; i < kPnt; i++)
                {
                if (mySub.PointX[i] < xmin) xmin = mySub.PointX[i];
                if (mySub.PointY[i] < ymin) ymin = mySub.PointY[i];
                if (mySub.PointX[i] > xmax) xmax = mySub.PointX[i];
                if (mySub.PointY[i] > ymax) ymax = mySub.PointY[i];
                }
            // A 10-unit margin: wells from x = 100 to 200 give xmin 90 and xmax 210, so wells at
            // the edge are drawn inside the panel.
            xmin -= 10; ymin -= 10; xmax += 10; ymax += 10;

            // Cleared before every fit, so a later successful CoorWin turns drawing back on after
            // a failed one.
            iGraphic = 0;
            BorderPointMerger.CoorWin(xmin, ymin, xmax, ymax, iWidth, iHeight, out scaleToWin, out scaleToGeo,
                                      out xBegX, out yBegY, out xEndX, out yEndY, out xBegWin,
                                      out yBegWin, out xEndWin, out yEndWin, out iCond);
            if (iCond < 0)
                {
                iGraphic = 1;
                }
            }

        private void Exit_Click(object sender, System.EventArgs e)
            {
            Close();
            }

        // brproj.dat: the number and the name of the current project; the next free number
        private void NewProject_Click(object sender, System.EventArgs e)
            {
            // comPath is the prefix under which the BrProjN folder names are tested.
            if (mySub.comPath == "")
                {
                MessageBox.Show("No BrProfile\\brdrv.dat", "New project");
                return;
                }
            int number = 1;
            // Takes the first unused folder number: with BrProj1 and BrProj2 present, number is 3.
            // No folder is created here; the number only goes into fileProj.
            while (Directory.Exists(mySub.comPath + "BrProj" + String.Format("{0}", number)))
                {
                number++;
                }
            string name = AskText("New project", String.Format("Project {0}", number));
            // An empty answer means the dialog was cancelled or left blank, and in either case
            // nothing is written.
            if (name == "")
                {
                return;
                }
            NewProject(number, name);
            FormLoad();
            panel7.Invalidate();
            }

        internal void NewProject(int number, string name)
            {
            // FileMode.CreateNew throws when the file exists, so any old fileProj is removed
            // first.
            if (File.Exists(mySub.fileProj))
                {
                File.Delete(mySub.fileProj);
                }
            FileStream dFile = new FileStream(mySub.fileProj, FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter(dFile);
            // The number is written as a string before the name, each in BinaryWriter's
            // length-prefixed string format. Whatever reads fileProj must expect two strings in
            // this order.
            writer.Write(String.Format("{0}", number));
            writer.Write(name);
            writer.Close(); dFile.Close();

            // Recomputes mySub's paths from the new fileProj before FormLoad uses them.
            mySub.FilePath();
            }

        /// <summary>
        /// Shows a one-line modal prompt filled with sName and returns the trimmed text. Closing
        /// the box returns "" just like a blank entry, so callers cannot tell the two apart.
        /// </summary>
        private string AskText(string title, string sName)
            {
            Form form1 = new Form();
            TextBox txtBox1 = new TextBox();
            Button okBtn = new Button();
            form1.Text = title;
            form1.Size = new Size(300, 120);
            form1.StartPosition = FormStartPosition.CenterParent;
            form1.FormBorderStyle = FormBorderStyle.FixedDialog;
            form1.MaximizeBox = false;
            form1.MinimizeBox = false;
            txtBox1.Location = new Point(10, 10);
            txtBox1.Width = 270;
            txtBox1.Text = sName;
            okBtn.Text = "OK";
            okBtn.Location = new Point(10, 40);
            // Only the OK button gives a result of OK; the window's close box gives Cancel.
            okBtn.DialogResult = DialogResult.OK;
            form1.Controls.Add(txtBox1);
            form1.Controls.Add(okBtn);
            form1.AcceptButton = okBtn;
            if (form1.ShowDialog(this) != DialogResult.OK)
                {
                return "";
                }
            return txtBox1.Text.Trim();
            }

        private void DeleteProject_Click(object sender, System.EventArgs e)
            {
            // Needs an open project, because the confirmation names curProject.
            if (mySub.cadPath == "")
                {
                return;
                }
            DialogResult a = MessageBox.Show("Delete project " + mySub.curProject + "?", "Delete project",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (a == DialogResult.No)
                {
                return;
                }
            DeleteProject();
            FormLoad();
            panel7.Invalidate();
            }

        internal void DeleteProject()
            {
            // The project files are removed while cadPath still names the project, and cadPath is
            // passed to DeleteProject before it is cleared. After that, FilePath is rerun with
            // empty names, so the following FormLoad skips every project file and may fall back to
            // the archive wells.
            mySub.FilesRemove();
            mySub.DeleteProject(mySub.cadPath);
            if (File.Exists(mySub.fileProj))
                {
                File.Delete(mySub.fileProj);
                }
            mySub.cadPath = "";
            mySub.curDirect = "";
            mySub.curProject = "";
            mySub.FilePath();
            }

        // the ASCII well file (name x y / z water / code height ... / 0) into brarchive.arh
        private void ImportWells_Click(object sender, System.EventArgs e)
            {
            // WellFileInput returns the well count in kw and, for each well i, the range nDop1[i]
            // to nDop2[i] of its layer entries in nWork and rWork. A negative iCnd or zero wells
            // stops before anything is archived.
            int kw, iCnd;
            if (mySub.comPath == "")
                {
                return;
                }
            mySub.WellFileInput(out kw, mySub.nameDop, mySub.DopX, mySub.DopY, mySub.DopZ, mySub.zAdd,
                                mySub.nDop1, mySub.nDop2, mySub.nDop3, mySub.nWork, mySub.rWork, out iCnd);
            if (iCnd < 0 || kw == 0)
                {
                return;
                }
            ImportWells(kw);
            FormLoad();
            panel7.Invalidate();
            }

        internal void ImportWells(int kw)
            {
            // Each well's layers are copied into nLayer and hLayer from index 1: nDop1 = 5 and
            // nDop2 = 7 give k = 3, with nLayer[1..3] = nWork[5..7]. When nDop2 is below nDop1,
            // the well is archived with k = 0. Both arrays are reused for every well, so entries
            // past k keep the previous well's values and only k is passed on.
            for (int i = 1; i <= kw; i++)
                {
                int k = 0;
                for (int j = mySub.nDop1[i]; j <= mySub.nDop2[i]; j++)
                    {
                    k++;
                    mySub.nLayer[k] = mySub.nWork[j];
                    mySub.hLayer[k] = mySub.rWork[j];
                    }
                // Wells are added to the archive one call at a time, in input order.
                mySub.ArchiveFill(mySub.fArchive, mySub.fileAdd, mySub.nameDop[i], mySub.DopX[i], mySub.DopY[i], mySub.DopZ[i],
                                  mySub.zAdd[i], k, mySub.nLayer, mySub.hLayer, mySub.nWork1, mySub.xWork1, 0);
                }
            }

        // Archives reads its task from fileExter
        internal void ArchiveTask(int nTask)
            {
            // A single int is the whole file. The old file is deleted first because CreateNew
            // fails on an existing one.
            if (File.Exists(mySub.fileExter) == true)
                {
                File.Delete(mySub.fileExter);
                }
            FileStream eFile = new FileStream(mySub.fileExter, FileMode.CreateNew);
            BinaryWriter write = new BinaryWriter(eFile);
            write.Write(nTask);
            eFile.Close(); write.Close();
            }

        private void ArchWells_Click(object sender, System.EventArgs e)
            {
            // The seven Archive items differ only in the task number they pass to OpenArchives.
            OpenArchives(60);
            }

        private void ArchLayers_Click(object sender, System.EventArgs e)
            {
            OpenArchives(700);
            }

        private void Arch750_Click(object sender, System.EventArgs e)
            {
            OpenArchives(750);
            }

        private void Arch800_Click(object sender, System.EventArgs e)
            {
            OpenArchives(800);
            }

        private void Arch900_Click(object sender, System.EventArgs e)
            {
            OpenArchives(900);
            }

        private void ArchNumbered_Click(object sender, System.EventArgs e)
            {
            OpenArchives(160);
            }

        private void ArchNodes_Click(object sender, System.EventArgs e)
            {
            OpenArchives(180);
            }

        private void OpenArchives(int nTask)
            {
            if (mySub.cadPath == "")
                {
                return;
                }
            // The task is written before the dialog opens, because Archives reads it from
            // fileExter. After the modal dialog closes, FormLoad reloads everything, since the
            // archive or project files may have changed.
            ArchiveTask(nTask);
            Archives archives = new Archives();
            archives.ShowDialog(this);
            FormLoad();
            panel7.Invalidate();
            }

        // points of the project (name x y z) -> filePnt, fileHeight
        private void ImportPoints_Click(object sender, System.EventArgs e)
            {
            int kPntPlus, kPntInput, kHeight, iCnd;
            double zmax;
            if (mySub.cadPath == "")
                {
                return;
                }
            // PointsInput fills mySub's point and height arrays and extent fields. kPntPlus is the
            // last point index, not the count, so a negative value means no points were read.
            BorderPointMerger.PointsInput(out kPntPlus, out kPntInput, mySub.namePnt, mySub.PointX, mySub.PointY, mySub.PointZ,
                                          mySub.nCode1, mySub.nCode2, out kHeight, mySub.nameHeig, mySub.xHeig, mySub.yHeig,
                                          mySub.zHeig, out mySub.xmin, out mySub.ymin, out mySub.xmax, out mySub.ymax,
                                          out mySub.zmin, out zmax, out iCnd);
            if (iCnd < 0 || kPntPlus < 0)
                {
                return;
                }
            // zmax comes back through a local and is copied to mySub only after the input checks
            // pass.
            mySub.zmax = zmax;
            // KeepPntHeig is handed filePnt and fileHeight, and FormLoad then reads filePnt back
            // through PointLoad, so kPnt and the window scale follow the imported points.
            BorderPointMerger.KeepPntHeig(mySub.filePnt, mySub.fileHeight, ref mySub.xmin, ref mySub.ymin, ref mySub.xmax,
                                          ref mySub.ymax, ref mySub.zmin, ref mySub.zmax, kPntPlus, kPntInput, mySub.namePnt,
                                          mySub.PointX, mySub.PointY, mySub.PointZ, mySub.nCode1, mySub.nCode2, ref kHeight,
                                          mySub.nameHeig, mySub.xHeig, mySub.yHeig, mySub.zHeig);
            FormLoad();
            // Set after FormLoad, which would otherwise overwrite panel1.
            panel1.Text = String.Format("Points: {0}", kPntPlus + 1);
            panel7.Invalidate();
            }

        // TIN over the height points inside their border -> fileTrian
        private void Tin_Click(object sender, System.EventArgs e)
            {
            if (mySub.cadPath == "")
                {
                return;
                }
            TinBuild();
            FormLoad();
            // kTriang counts records, four per triangle, so 40 records show as 10 triangles.
            panel1.Text = String.Format("TIN: {0} triangles", mySub.kTriang / 4);
            panel7.Invalidate();
            }

        internal void TinBuild()
            {
            // kTriang is zeroed first, so with fewer than two height points no triangles are left
            // in memory. In that case fileTrian is not rewritten, and the FormLoad in Tin_Click
            // reads back whatever the file already holds.
            mySub.kTriang = 0;
            mySub.PointHeight();
            if (mySub.kHeight < 2)
                {
                return;
                }
            int kp = mySub.kHeight;
            int n = mySub.kMaxTre;
            // BorderBuilding takes the coordinate arrays by ref and may change or replace them.
            // The clones keep mySub.xHeig and yHeig unchanged for TinCreate.
            double[] xc = (double[])mySub.xHeig.Clone();
            double[] yc = (double[])mySub.yHeig.Clone();
            // The border of the height points comes back in kBorder, xBorder and yBorder. The new
            // arrays of size kMaxTre are fresh on each call, and nothing here keeps them
            // afterwards.
            BorderPointMerger.BorderBuilding(ref kp, ref xc, ref yc, out mySub.kBorder, mySub.xBorder, mySub.yBorder,
                                             new int[n], new double[n], new double[n], new double[n], new int[n], new int[n], panel1);

            int kSqu;
            BorderPointMerger.TinCreate(mySub.fileAdd, mySub.kBorder, mySub.xBorder, mySub.yBorder, mySub.kHeight, mySub.nHeig,
                         mySub.xHeig, mySub.yHeig, mySub.zHeig, out kSqu, mySub.xWork1, mySub.yWork1, mySub.xWork2, mySub.yWork2,
                         new int[n], new int[n], new int[n], new int[n], new double[n], new double[n], new double[n],
                         out mySub.kTriang, mySub.nTre, mySub.xTre, mySub.yTre, mySub.zTre, mySub.nWork1, mySub.xAdd, mySub.yAdd, mySub.zAdd,
                         new int[n], new int[n], mySub.nSpot, mySub.xSpot, mySub.ySpot, mySub.zSpot, mySub.xOut, mySub.yOut,
                         mySub.nWork2, new int[n], new int[n], new double[n], new double[n], new double[n],
                         mySub.nCent, mySub.xCent, mySub.yCent, mySub.zCent, new double[n], new double[n],
                         mySub.nWork, mySub.xWork, mySub.yWork, mySub.zWork, mySub.nParc, mySub.xParc, mySub.yParc, mySub.zParc,
                         mySub.pWork, mySub.rWork, new double[n], new double[n], n - 10, panel1);
            // Saving here lets FormLoad restore the TIN from fileTrian on the next start.
            mySub.KeepTriang(mySub.fileTrian, mySub.xmin, mySub.ymin, mySub.xmax, mySub.ymax, mySub.kTriang, mySub.nTre,
                             mySub.xTre, mySub.yTre, mySub.zTre);
            }

        // diagonals of the TIN turned where the surface of the neighbours fits better
        private void TinCorrect_Click(object sender, System.EventArgs e)
            {
            double sRel;
            // There is nothing to correct until a TIN is in memory.
            if (mySub.kTriang == 0)
                {
                return;
                }
            string s = AskText("Height tolerance of the correction", "1.0");
            // Parsed with the invariant culture, so the decimal separator is always a point: "1.0"
            // is accepted, while "1,0" fails and nothing is corrected.
            if (s == "" || !Double.TryParse(s, System.Globalization.NumberStyles.Float,
                                             System.Globalization.CultureInfo.InvariantCulture, out sRel))
                {
                return;
                }
            int kChange = TinCorrect(sRel);
            panel1.Text = String.Format("TIN: {0} triangles, {1} diagonals changed", mySub.kTriang / 4, kChange);
            panel7.Invalidate();
            }

        internal int TinCorrect(double sRel)
            {
            int kChange;
            int n = mySub.kMaxTre;
            // kTriang goes in by ref, so the record count may change. The corrected TIN is saved
            // right away, so fileTrian matches what is in memory.
            BorderPointMerger.TinCorrect(1, sRel, ref mySub.kTriang, mySub.nTre, mySub.xTre, mySub.yTre, mySub.zTre,
                                         new double[n], new double[n], new double[n], new double[n], out kChange);
            mySub.KeepTriang(mySub.fileTrian, mySub.xmin, mySub.ymin, mySub.xmax, mySub.ymax, mySub.kTriang, mySub.nTre,
                             mySub.xTre, mySub.yTre, mySub.zTre);
            return kChange;
            }

        // the section symbol library
        private void ProfSymbols_Click(object sender, System.EventArgs e)
            {
            ProfSymbols profSymbols = new ProfSymbols();
            profSymbols.ShowDialog(this);
            // Reloaded after the modal dialog, so kProfSymb and hSymbProf match the library as the
            // dialog left it.
            mySub.ProfSymbolLoad(ref kProfSymb, mySub.fsymbProf, out hSymbProf);
            }

        // the network of the project's wells (a TIN of the wells) -> fWellTre
        private void WellNet_Click(object sender, System.EventArgs e)
            {
            if (mySub.cadPath == "")
                {
                return;
                }
            // No FormLoad here: WellNetwork fills the network arrays and kWellTre itself, so the
            // repaint uses them directly.
            WellNetwork();
            panel1.Text = String.Format("Well network: {0} triangles", kWellTre / 4);
            panel7.Invalidate();
            }

        internal void WellNetwork()
            {
            string wellName = "";
            double xWell = 0, yWell = 0, zWell = 0, subSoil = 0;
            int kLayer = 0, kw, kSqu, kTri, kp;
            // Fixed capacity for the local buffers below; the copy loop assumes kw stays under it.
            int n = 20000;

            // Wells come only from fileWell, with no archive fallback as in FormLoad. Fewer than
            // three wells leave kWellTre at 0, and nothing is saved.
            mySub.LoadWell(mySub.fileWell, "", out kw, mySub.listWell, mySub.xHole, mySub.yHole, mySub.zHole,
                           ref wellName, ref xWell, ref yWell, ref zWell, ref subSoil, ref kLayer, mySub.nLayer, mySub.hLayer);
            kWellTre = 0;
            if (kw < 3)
                {
                return;
                }
            int[] nw = new int[n];
            double[] xw = new double[n], yw = new double[n], zw = new double[n];
            // Wells move from the 1-based hole arrays into 0-based buffers, each tagged with its
            // well number: well 1 goes to index 0 with nw[0] = 1.
            for (int i = 1; i <= kw; i++)
                {
                nw[i - 1] = i; xw[i - 1] = mySub.xHole[i]; yw[i - 1] = mySub.yHole[i]; zw[i - 1] = mySub.zHole[i];
                }
            // kp and the count passed to TinCreate are the last index, kw - 1, the same convention
            // as kPntPlus: 5 wells give 4.
            kp = kw - 1;
            double[] xc = (double[])xw.Clone();
            double[] yc = (double[])yw.Clone();
            int kBorder;
            double[] xBorder = new double[n], yBorder = new double[n];
            BorderPointMerger.BorderBuilding(ref kp, ref xc, ref yc, out kBorder, xBorder, yBorder,
                                             new int[n], new double[n], new double[n], new double[n], new int[n], new int[n], panel1);
            int[] nTre = new int[n];
            double[] xTre = new double[n], yTre = new double[n], zTre = new double[n];
            BorderPointMerger.TinCreate(mySub.fileAdd, kBorder, xBorder, yBorder, kw - 1, nw, xw, yw, zw,
                         out kSqu, mySub.xWork1, mySub.yWork1, mySub.xWork2, mySub.yWork2,
                         new int[n], new int[n], new int[n], new int[n], new double[n], new double[n], new double[n],
                         out kTri, nTre, xTre, yTre, zTre, mySub.nWork1, mySub.xAdd, mySub.yAdd, mySub.zAdd,
                         new int[n], new int[n], mySub.nSpot, mySub.xSpot, mySub.ySpot, mySub.zSpot, mySub.xOut, mySub.yOut,
                         mySub.nWork2, new int[n], new int[n], new double[n], new double[n], new double[n],
                         new int[n], new double[n], new double[n], new double[n], new double[n], new double[n],
                         mySub.nWork, mySub.xWork, mySub.yWork, mySub.zWork, mySub.nParc, mySub.xParc, mySub.yParc, mySub.zParc,
                         mySub.pWork, mySub.rWork, new double[n], new double[n], n - 10, panel1);
            // the vertices of the network carry the names of their wells
            for (int i = 1; i <= kTri; i++)
                {
                // The first well within 0.01 in both x and y gives the vertex its name. With no
                // match, sWellTre[i] is not assigned in this pass.
                for (int j = 1; j <= kw; j++)
                    {
                    if (Math.Abs(mySub.xHole[j] - xTre[i]) < 0.01 && Math.Abs(mySub.yHole[j] - yTre[i]) < 0.01)
                        {
                        mySub.sWellTre[i] = mySub.listWell[j];
                        break;
                        }
                    }
                mySub.xWellTre[i] = xTre[i];
                mySub.yWellTre[i] = yTre[i];
                mySub.zWellTre[i] = zTre[i];
                }
            kWellTre = kTri;
            // kCent is reset before the save, which uses mode 1; FormLoad passes 2.
            kCent = 0;
            mySub.KeepLoadWellTre(1, mySub.fWellTre, ref kWellTre, mySub.sWellTre, mySub.xWellTre, mySub.yWellTre,
                                  mySub.zWellTre, ref kCent, mySub.xCent, mySub.yCent);
            }

        private void SectionPoint_Click(object sender, System.EventArgs e)
            {
            // Sections are built on the well network, so the pick is refused until the network
            // exists.
            if (kWellTre == 0)
                {
                panel1.Text = "Section: make the well network first";
                return;
                }
            // Arms a single pick, which panel7_MouseUp handles at the next button release on the
            // panel.
            nControl = 1;
            panel1.Text = "Section: pick a point between the wells";
            }

        private void panel7_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            if (nControl != 1)
                {
                return;
                }
            // Disarmed before the work starts, so one click gives one section.
            nControl = 0;
            // Converts the pixel position to geographic units with the scale and origin from the
            // last FormLoad.
            BorderPointMerger.WINtoXY(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
            string selName;
            int kLayerCol = Section(xCur, yCur, out selName);
            if (kLayerCol < 0)
                {
                panel1.Text = "Section: the point is outside the well network";
                return;
                }
            // A named well means the point lies within distMin of it. GeolPointDat then hands back
            // that well's column and writes no section, so no view opens.
            if (selName != "")
                {
                panel1.Text = "Section: the point is at well " + selName + ", its column is the well's (" + kLayerCol + " layers)";
                return;
                }
            // SectionView gets the shared mySub and the layer count of the column.
            SectionView sectionView = new SectionView(mySub, kLayerCol);
            sectionView.ShowDialog(this);
            }

        // GeolPointDat at (x, y): the section from the nearest well of the network through the point,
        // kept in fColonka, and the layer column at the point; distMin as in Archives.
        // -1 when the point lies in no triangle of the well network (GeolPointDat needs one); within distMin of a well
        // GeolPointDat names it in selName, hands back its column and writes no section
        internal int Section(double x, double y, out string selName)
            {
            int kLayerCol, inside = 0;
            double distMin = 5;
            selName = "";
            // Only indices 0 to 3 are filled, although the arrays have five slots.
            double[] xt = new double[5], yt = new double[5];
            // The network is scanned four records at a time, one triangle each: with kWellTre = 8
            // the loop tests records 1–4 and 5–8, then stops at i = 9. It also stops at the first
            // triangle for which InOut returns a nonzero value.
            for (int i = 1; i + 3 <= kWellTre && inside == 0; i += 4)
                {
                for (int j = 0; j < 4; j++)
                    {
                    xt[j] = mySub.xWellTre[i + j];
                    yt[j] = mySub.yWellTre[i + j];
                    }
                inside = BorderPointMerger.InOut(3, ref xt, ref yt, x, y);
                }
            if (inside == 0)
                {
                return -1;
                }
            // The layer lines are loaded before GeolPointDat runs.
            mySub.LineLoad();
            // The network is passed to GeolPointDat as a triangle count, kWellTre / 4.
            mySub.GeolPointDat(x, y, kWellTre / 4, 0, 0, out kLayerCol, mySub.nLayerCol, mySub.hLayerCol,
                               0.01, 0, distMin, out selName);
            return kLayerCol;
            }

        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            // Nothing is drawn before data is loaded, or after CoorWin failed, because the scale
            // fields would not fit the panel.
            if ((kWell == 0 && kPnt == 0) || iGraphic > 0)
                {
                return;
                }
            // Drawing order sets the layering: the TIN, then the well network, then the points,
            // with the wells last and on top.
            if (mySub.kTriang > 0)
                {
                BorderPointMerger.DrawTre(e, mySub.kTriang, mySub.xTre, mySub.yTre, 0, mySub.xCent, mySub.yCent,
                                          scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
                }
            if (kWellTre > 0)
                {
                BorderPointMerger.DrawWellTre(e, kWellTre, mySub.xWellTre, mySub.yWellTre, 0, mySub.xCent, mySub.yCent,
                                              scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
                }
            for (int i = 0; i < kPnt; i++)
                {
                int xw, yw;
                BorderPointMerger.XYtoWIN(mySub.PointX[i], mySub.PointY[i], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out xw, out yw);
                // Each point is drawn as a small square around its pixel with pen 1 of pnColor.
                e.Graphics.DrawRectangle(mySub.pnColor[1], xw - 1, yw - 1, 2, 2);
                }
            BorderPointMerger.WellHoleDraw(e, mySub.fitemProf, kWell, 0, mySub.listWell, mySub.xHole, mySub.yHole,
                                           scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.ixSqu, mySub.iySqu,
                                           mySub.nColor, mySub.brColor);
            }

        private void panel7_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            // Without data there is no valid scale, so the raw pixel position is shown instead.
            if (kWell == 0 && kPnt == 0)
                {
                panel2.Text = String.Format("{0}", e.X);
                panel3.Text = String.Format("{0}", e.Y);
                return;
                }
            BorderPointMerger.WINtoXY(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
            // Geographic coordinates are shown to three decimals.
            panel2.Text = String.Format("{0:F3}", xCur);
            panel3.Text = String.Format("{0:F3}", yCur);
            }
    }
}
