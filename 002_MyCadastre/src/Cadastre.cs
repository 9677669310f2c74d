using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace MyCadastre
{
    public class Cadastre : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuProject;
        private System.Windows.Forms.MenuItem menuNewProject;
        private System.Windows.Forms.MenuItem menuDeleteProject;
        private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.Panel panel7;

        private StatusBar statusBar1     = new StatusBar();
        private StatusBarPanel panel1    = new StatusBarPanel();
        private StatusBarPanel panel2    = new StatusBarPanel();
        private StatusBarPanel panel3    = new StatusBarPanel();

        internal MyClass mySub = new MyClass();

        private int iWidth, iHeight, iCond;
        private double xmin, ymin, xmax, ymax;
        private double scaleToWin, scaleToGeo;
        private double xBegX, yBegY, xEndX, yEndY;
        private int xBegWin, yBegWin, xEndWin, yEndWin;
        private double xCur, yCur;
        private int kExtent, hSymbLine;
        private bool isPoint;

        private int[] kPolInside = new int[0x4e20];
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
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuProject = new System.Windows.Forms.MenuItem();
            this.menuNewProject = new System.Windows.Forms.MenuItem();
            this.menuDeleteProject = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.panel7 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuProject});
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
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;

            iWidth = panel7.Bounds.Width;
            iHeight = panel7.Bounds.Height;

            panel1.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel2.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel3.BorderStyle = StatusBarPanelBorderStyle.Raised;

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

            mySub.FilePath();

            FormLoad();
            }

        private void FormLoad()
            {
            CadastreFileStore.SetColour(mySub.brColor, mySub.pnColor);

            CadastreFileStore.PointSymbLoad(mySub.PointSymbolFile, out mySub.kSymbPnt, mySub.numRec, mySub.numbUser, mySub.heiSymb);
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
            mySub.kPoly = 0; mySub.kLineInput = 0; mySub.PointProjCount = -1;
            isPoint = false;
            if(mySub.cadPath != "")
                {
                mySub.PointLoad();
                isPoint = File.Exists(mySub.filePnt);
                mySub.PointProjLoad();
                mySub.LineLoad();
                mySub.PolygonLoad(ref kPolInside);
                }

            kExtent = 0;
            if(isPoint)
                for(int i = 0; i <= mySub.kPntPlus; i++) Extent(mySub.PointX[i], mySub.PointY[i]);
            for(int i = 0; i <= mySub.PointProjCount; i++) Extent(mySub.xProj[i], mySub.yProj[i]);
            if(mySub.kLineInput > 0)
                for(int i = mySub.Index1[1]; i <= mySub.Index2[mySub.kLineInput]; i++) Extent(mySub.LineX[i], mySub.LineY[i]);
            if(mySub.kPoly > 0)
                for(int i = mySub.KeyValues1[1]; i <= mySub.KeyValues2[mySub.kPoly]; i++) Extent(mySub.PolyPointX[i], mySub.PolyPointY[i]);

            WinScale();
            }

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
                if(xmax - xmin < 1.0) { xmin -= 0.5; xmax += 0.5; }
                if(ymax - ymin < 1.0) { ymin -= 0.5; ymax += 0.5; }
                CadastreFileStore.CoorWin(xmin, ymin, xmax, ymax, iWidth, iHeight, out scaleToWin, out scaleToGeo,
                         out xBegX, out yBegY, out xEndX, out yEndY, out xBegWin, out yBegWin, out xEndWin, out yEndWin, out iCond);
                }
            panel1.Text = mySub.cadPath == "" ? "No project" : "Project " + mySub.curDirect.Substring(6) + ": " + mySub.curProject;
            panel7.Invalidate();
            }

        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            if(kExtent == 0 || iCond < 0)
                return;

            if(mySub.kPoly > 0)
                CadastreFileStore.DrawPoly(e, mySub.kPoly, mySub.namePoly, mySub.LabelX, mySub.LabelY, mySub.KeyValues1, mySub.KeyValues2,
                         mySub.PolyPointX, mySub.PolyPointY, scaleToWin, xBegX, yBegY, xBegWin, yBegWin);

            if(mySub.kLineInput > 0)
                CadastreFileStore.LineDraw(e, mySub.kLineInput, mySub.Index1, mySub.Index2, mySub.LineX, mySub.LineY, mySub.rRadLine,
                         scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.pnColor, 1);

            if(isPoint)
                CadastreFileStore.PointDraw(e, 0, mySub.kPntPlus, mySub.namePnt, mySub.PointX, mySub.PointY, mySub.PointZ,
                         mySub.PointX, mySub.PointY, iHorVer, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 0,
                         mySub.nSign1, mySub.nSign2, mySub.nCode1, mySub.nCode2, mySub.nColor, mySub.brColor, mySub.pnColor);

            if(mySub.PointProjCount >= 0)
                CadastreFileStore.PointDraw(e, 0, mySub.PointProjCount, mySub.nameProj, mySub.xProj, mySub.yProj, mySub.zProj,
                         mySub.xProj, mySub.yProj, iHorVer, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 0,
                         mySub.nSign1, mySub.nSign2, mySub.nProj1, mySub.nProj2, mySub.nColor, mySub.brColor, mySub.pnColor);
            }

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

        private void NewProject_Click(object sender, System.EventArgs e)
            {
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

            if(mFormDialog.ShowDialog() == DialogResult.OK && mValue.Text != "")
                {
                NewProject(mValue.Text);
                }
            mFormDialog.Dispose();
            }

        // Writes brproj.dat with the next free project number and the name, then opens it
        internal void NewProject(string name)
            {
            int num = 1;
            while(Directory.Exists(mySub.comPath + "BrProj" + num)) num++;

            FileStream fs = new FileStream(mySub.fileProj, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(string.Format("{0}", num));
            bw.Write(name);
            bw.Close(); fs.Close();

            mySub.FilePath();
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
            mySub.DeleteProject(mySub.cadPath);
            mySub.FilesRemove();
            mySub.AllActionRemove();

            FileStream fs = new FileStream(mySub.fileProj, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write("0");
            bw.Write("");
            bw.Close(); fs.Close();

            mySub.cadPath = "";
            mySub.curProject = "";
            DataLoad();
            }

        private void Exit_Click(object sender, System.EventArgs e)
            {
            Close();
            }
    }
}
