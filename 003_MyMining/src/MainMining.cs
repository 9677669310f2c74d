/*
 * The main window of a mining survey program. It builds the menu tree, a white drawing panel and a
 * status bar, loads the symbol tables and the current project at startup, and draws that project's
 * points and lines. Points and polylines are copied from myMin into the form's own arrays, and
 * WindowCompute fits their extent to the panel. The paint and mouse handlers then use the scale
 * and origin this produces. iGraphic gates all drawing: loading sets it to 1, and only a
 * successful window fit clears it to 0.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SuiteTests")]

namespace MyMining
{
	public partial class MainMining : Form
	{
		private System.ComponentModel.IContainer components;

		MainMenu mainMenu1;
		MenuItem menuProject, menuNewProject, menuDeleteProject, menuExit;
		MenuItem menuSurvey, menuTraverse;
		MenuItem menuInitial, menuOperate, menuSep1, menuAllPoints, menuPointsInput, menuHeights;
		MenuItem menuMining, menuLinesMining, menuArchiveKeep, menuArchiveRemove;
		MenuItem menuPhoto, menuCamera, menuStereo, menuInterior, menuRelative, menuModels, menuBlock, menuControl, menuBack, menuOneModel;
		MenuItem menuDtm, menuTin, menuTreDelete, menuTreAdd, menuContours, menuSplit, menuGrid, menuMerge, menuCross;
		MenuItem menuPrint, menuPrint10, menuPrint20, menuPrint30, menuPrint40, menuPrint50, menuPrint60;
		Panel panel1;
		StatusBar statusBar1;
		StatusBarPanel panelProject, panelJob, panelX, panelY;

		internal MyClass myMin = new MyClass();

		/// <summary>
		/// kPnt is the index of the last point, so -1 means no points; kLine counts lines numbered
		/// from 1.
		/// </summary>
		int kSymbPnt, kSymbLine, hSymbLine, kPolySymb, hSymbPoly;
		int kPnt, kLine, iCond, iGraphic;
		// what the panel shows: points 0..kPnt, lines 1..kLine over xLin/yLin[k1Lin..k2Lin]
		double[] xPnt = new double[200000], yPnt = new double[200000];
		/// <summary>
		/// All lines share xLin/yLin, and line k occupies indices k1Lin[k]..k2Lin[k].
		/// </summary>
		double[] xLin = new double[200000], yLin = new double[200000];
		int[] k1Lin = new int[20000], k2Lin = new int[20000];
		/// <summary>
		/// Filled by CoorWin in WindowCompute and used to convert between ground coordinates and
		/// panel pixels.
		/// </summary>
		double xmin, ymin, xmax, ymax, scaleToWin, scaleToGeo;
		double xBegX, yBegY, xEndX, yEndY;
		int xBegWin, yBegWin, xEndWin, yEndWin;
		//----------------------------------------------------------
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainMining());
		}
		//----------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		//----------------------------------------------------------
		private void InitializeComponent()
		{
			this.mainMenu1 = new MainMenu();
			this.menuProject = new MenuItem();
			this.menuNewProject = new MenuItem();
			this.menuDeleteProject = new MenuItem();
			this.menuExit = new MenuItem();
			this.menuSurvey = new MenuItem();
			this.menuTraverse = new MenuItem();
			this.menuInitial = new MenuItem();
			this.menuOperate = new MenuItem();
			this.menuSep1 = new MenuItem();
			this.menuAllPoints = new MenuItem();
			this.menuPointsInput = new MenuItem();
			this.menuHeights = new MenuItem();
			this.menuDtm = new MenuItem();
			this.menuPhoto = new MenuItem();
			this.menuCamera = new MenuItem();
			this.menuStereo = new MenuItem();
			this.menuInterior = new MenuItem();
			this.menuRelative = new MenuItem();
			this.menuModels = new MenuItem();
			this.menuBlock = new MenuItem();
			this.menuControl = new MenuItem();
			this.menuBack = new MenuItem();
			this.menuOneModel = new MenuItem();
			this.menuMining = new MenuItem();
			this.menuLinesMining = new MenuItem();
			this.menuArchiveKeep = new MenuItem();
			this.menuArchiveRemove = new MenuItem();
			this.menuTin = new MenuItem();
			this.menuTreDelete = new MenuItem();
			this.menuTreAdd = new MenuItem();
			this.menuContours = new MenuItem();
			this.menuSplit = new MenuItem();
			this.menuGrid = new MenuItem();
			this.menuMerge = new MenuItem();
			this.menuCross = new MenuItem();
			this.menuPrint = new MenuItem();
			this.menuPrint10 = new MenuItem();
			this.menuPrint20 = new MenuItem();
			this.menuPrint30 = new MenuItem();
			this.menuPrint40 = new MenuItem();
			this.menuPrint50 = new MenuItem();
			this.menuPrint60 = new MenuItem();
			this.panel1 = new Panel();
			this.statusBar1 = new StatusBar();
			this.panelProject = new StatusBarPanel();
			this.panelJob = new StatusBarPanel();
			this.panelX = new StatusBarPanel();
			this.panelY = new StatusBarPanel();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.AddRange(new MenuItem[] { this.menuProject, this.menuSurvey, this.menuDtm, this.menuMining, this.menuPhoto, this.menuPrint });
			this.menuProject.Text = "Project";
			this.menuProject.MenuItems.AddRange(new MenuItem[] { this.menuNewProject, this.menuDeleteProject, this.menuExit });
			this.menuNewProject.Text = "New project";
			this.menuNewProject.Click += new EventHandler(this.NewProject_Click);
			this.menuDeleteProject.Text = "Delete project";
			this.menuDeleteProject.Click += new EventHandler(this.DeleteProject_Click);
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new EventHandler(this.Exit_Click);
			this.menuSurvey.Text = "Survey";
			this.menuSurvey.MenuItems.AddRange(new MenuItem[] { this.menuInitial, this.menuOperate, this.menuSep1,
				this.menuTraverse, this.menuAllPoints, this.menuPointsInput, this.menuHeights });
			this.menuInitial.Text = "Initial survey";
			this.menuInitial.RadioCheck = true;
			this.menuInitial.Checked = true;
			this.menuInitial.Click += new EventHandler(this.Initial_Click);
			this.menuOperate.Text = "Operational survey";
			this.menuOperate.RadioCheck = true;
			this.menuOperate.Click += new EventHandler(this.Operate_Click);
			this.menuSep1.Text = "-";
			this.menuTraverse.Text = "Traverse from field measurements";
			this.menuTraverse.Click += new EventHandler(this.Traverse_Click);
			this.menuAllPoints.Text = "All points from stations";
			this.menuAllPoints.Click += new EventHandler(this.AllPoints_Click);
			this.menuPointsInput.Text = "Points input";
			this.menuPointsInput.Click += new EventHandler(this.PointsInput_Click);
			this.menuHeights.Text = "Heights";
			this.menuHeights.Click += new EventHandler(this.Heights_Click);
			this.menuMining.Text = "Mining";
			this.menuMining.MenuItems.AddRange(new MenuItem[] { this.menuLinesMining, this.menuArchiveKeep, this.menuArchiveRemove });
			this.menuLinesMining.Text = "Mining lines";
			this.menuLinesMining.Click += new EventHandler(this.LinesMining_Click);
			this.menuArchiveKeep.Text = "Keep object in archive";
			this.menuArchiveKeep.Click += new EventHandler(this.ArchiveKeep_Click);
			this.menuArchiveRemove.Text = "Remove object from archive";
			this.menuArchiveRemove.Click += new EventHandler(this.ArchiveRemove_Click);
			this.menuPhoto.Text = "Photogrammetry";
			this.menuPhoto.MenuItems.AddRange(new MenuItem[] { this.menuCamera, this.menuStereo, this.menuControl,
				this.menuInterior, this.menuRelative, this.menuModels, this.menuBlock, this.menuBack, this.menuOneModel });
			this.menuCamera.Text = "Camera";
			this.menuCamera.Click += new EventHandler(this.Camera_Click);
			this.menuStereo.Text = "Stereo measurements";
			this.menuStereo.Click += new EventHandler(this.StereoInput_Click);
			this.menuInterior.Text = "Interior orientation";
			this.menuInterior.Click += new EventHandler(this.Interior_Click);
			this.menuRelative.Text = "Relative orientation";
			this.menuRelative.Click += new EventHandler(this.Relative_Click);
			this.menuModels.Text = "Models and strips";
			this.menuModels.Click += new EventHandler(this.Models_Click);
			this.menuControl.Text = "Control points";
			this.menuControl.Click += new EventHandler(this.Control_Click);
			this.menuBlock.Text = "Block to control";
			this.menuBlock.Click += new EventHandler(this.Block_Click);
			this.menuBack.Text = "Back computation";
			this.menuBack.Click += new EventHandler(this.Back_Click);
			this.menuOneModel.Text = "One stereo model into the DTM";
			this.menuOneModel.Click += new EventHandler(this.OneModel_Click);
			this.menuDtm.Text = "DTM";
			this.menuDtm.MenuItems.AddRange(new MenuItem[] { this.menuTin, this.menuTreDelete, this.menuTreAdd,
				this.menuContours, this.menuSplit, this.menuGrid, this.menuMerge, this.menuCross });
			this.menuTin.Text = "TIN create";
			this.menuTin.Click += new EventHandler(this.Tin_Click);
			this.menuTreDelete.Text = "Delete triangle (click in it)";
			this.menuTreDelete.Click += new EventHandler(this.TreDelete_Click);
			this.menuTreAdd.Text = "Add triangle (click three points)";
			this.menuTreAdd.Click += new EventHandler(this.TreAdd_Click);
			this.menuContours.Text = "Contours";
			this.menuContours.Click += new EventHandler(this.Contours_Click);
			this.menuSplit.Text = "Split contour (click on it)";
			this.menuSplit.Click += new EventHandler(this.SplitContour_Click);
			this.menuGrid.Text = "Grid of differences (operational - initial)";
			this.menuGrid.Click += new EventHandler(this.Grid_Click);
			this.menuMerge.Text = "Merged DTM";
			this.menuMerge.Click += new EventHandler(this.Merge_Click);
			this.menuCross.Text = "Cross-sections and volume";
			this.menuCross.Click += new EventHandler(this.Cross_Click);
			this.menuPrint.Text = "Print";
			this.menuPrint.MenuItems.AddRange(new MenuItem[] { this.menuPrint10, this.menuPrint20, this.menuPrint30,
				this.menuPrint40, this.menuPrint50, this.menuPrint60 });
			this.menuPrint10.Text = "Initial survey";
			this.menuPrint10.Click += new EventHandler(this.Print10_Click);
			this.menuPrint20.Text = "Operational survey";
			this.menuPrint20.Click += new EventHandler(this.Print20_Click);
			this.menuPrint30.Text = "Grid differences";
			this.menuPrint30.Click += new EventHandler(this.Print30_Click);
			this.menuPrint40.Text = "Merged DTM";
			this.menuPrint40.Click += new EventHandler(this.Print40_Click);
			this.menuPrint50.Text = "Archive: grid differences";
			this.menuPrint50.Click += new EventHandler(this.Print50_Click);
			this.menuPrint60.Text = "Archive: merged DTM";
			this.menuPrint60.Click += new EventHandler(this.Print60_Click);
			//
			// panel1
			//
			this.panel1.BackColor = Color.White;
			this.panel1.BorderStyle = BorderStyle.Fixed3D;
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
			this.panel1.MouseMove += new MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
			this.panel1.Resize += new EventHandler(this.panel1_Resize);
			//
			// statusBar1
			//
			this.panelProject.AutoSize = StatusBarPanelAutoSize.Contents;
			this.panelJob.AutoSize = StatusBarPanelAutoSize.Spring;
			this.panelX.Width = 150;
			this.panelY.Width = 150;
			this.statusBar1.Panels.AddRange(new StatusBarPanel[] { this.panelProject, this.panelJob, this.panelX, this.panelY });
			this.statusBar1.ShowPanels = true;
			//
			// MainMining
			//
			this.ClientSize = new Size(900, 650);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusBar1);
			this.Menu = this.mainMenu1;
			this.Name = "MainMining";
			this.Text = "Mining survey";
		}
		//----------------------------------------------------------
		public MainMining()
		{
			// Must run first, because LoadProject writes to panelProject and WindowCompute reads
			// panel1's size.
			InitializeComponent();
			// FilePath sets the file names that the symbol loads and LoadProject use, so it must
			// precede them.
			myMin.FilePath();
			MiningGeometry.SetColour(myMin.brColor, myMin.pnColor);
			myMin.PointSymbLoad(myMin.fsymbPnt, out kSymbPnt, myMin.numRec,
				myMin.numbUser, myMin.heiSymb);
			myMin.kSymbPnt = kSymbPnt;
			myMin.LineSymbolLoad(myMin.fsymbLine, out kSymbLine, out hSymbLine,
				myMin.sSymbLine, myMin.x1Line, myMin.y1Line, myMin.x2Line, myMin.y2Line,
				myMin.xDescr, myMin.yDescr, myMin.x1Dens, myMin.y1Dens, myMin.x1Sign, myMin.y1Sign,
				myMin.x2Sign, myMin.y2Sign, myMin.n1Sign, myMin.n2Sign,
				myMin.iStyle1, myMin.iStyle2, myMin.iWidth1, myMin.iWidth2,
				myMin.nColLine, myMin.nItem, myMin.itemLoc, myMin.nBaseSymb,
				myMin.sInscr, myMin.hInscr, myMin.iColInscr, myMin.iDensity);
			myMin.PolySymbolLoad(myMin.fsymbPoly, out kPolySymb, out hSymbPoly);
			LoadProject();
		}
		//----------------------------------------------------------
		// Points and lines of the current project (initial survey, else operational) and the window
		internal void LoadProject()
		{
			ShowClear();
			iGraphic = 1;
			// An empty minPath means no current project; the panel is then repainted blank.
			panelProject.Text = "Project: " + (myMin.minPath == "" ? "none" : myMin.curProject + " (" + myMin.curDirect + ")");
			if (myMin.minPath == "") { panel1.Invalidate(); return; }
			string fPnt = myMin.finitPnt, fHeig = myMin.finitHeight, fLine = myMin.finitLine;
			// Falls back to the operational survey files when the initial point file is absent.
			if (!File.Exists(fPnt))
			{
				fPnt = myMin.foperPnt; fHeig = myMin.foperHeig; fLine = myMin.foperLine;
			}
			LoadProject(fPnt, fHeig, fLine);
		}
		internal void LoadProject(string fPnt, string fHeig, string fLine)
		{
			// Resetting the counters makes a load replace the shown data rather than append to it.
			ShowClear();
			if (File.Exists(fPnt))
			{
				myMin.PointLoad(fPnt, fHeig);
				// The loop is inclusive, so kPntPlus is the last point index, not a count.
				for (int i = 0; i <= myMin.kPntPlus; i++) AddPoint(myMin.PointX[i], myMin.PointY[i]);
			}
			// Lines are loaded even when the point file is missing.
			myMin.LineLoad(fLine);
			kLine = myMin.kLine;
			for (int k = 1; k <= kLine; k++)
			{
				k1Lin[k] = myMin.LineStart[k];
				k2Lin[k] = myMin.LineEnd[k];
				// Vertices keep their indices from myMin, so the copied k1Lin/k2Lin ranges stay
				// valid.
				for (int i = k1Lin[k]; i <= k2Lin[k]; i++) { xLin[i] = myMin.LineX[i]; yLin[i] = myMin.LineY[i]; }
			}
			WindowCompute();
		}
		//----------------------------------------------------------
		internal void WindowCompute()
		{
			// The extremes start at opposite sentinels so the first coordinate replaces them; with
			// no points or lines, min stays above max and the fit below is skipped.
			xmin = 9.9999999e+6; ymin = 9.9999999e+6;
			xmax = -9.9999999e+6; ymax = -9.9999999e+6;
			for (int k = 0; k <= kPnt; k++)
			{
				if (xPnt[k] < xmin) xmin = xPnt[k];
				if (yPnt[k] < ymin) ymin = yPnt[k];
				if (xPnt[k] > xmax) xmax = xPnt[k];
				if (yPnt[k] > ymax) ymax = yPnt[k];
			}
			for (int k = 1; k <= kLine; k++)
				for (int i = k1Lin[k]; i <= k2Lin[k]; i++)
				{
					if (xLin[i] < xmin) xmin = xLin[i];
					if (yLin[i] < ymin) ymin = yLin[i];
					if (xLin[i] > xmax) xmax = xLin[i];
					if (yLin[i] > ymax) ymax = yLin[i];
				}
			iGraphic = 1;
			// A flat extent also skips the fit. For example, points (0,0) and (10,0) give ymax ==
			// ymin, so iGraphic stays 1 and nothing is drawn.
			if (xmax > xmin && ymax > ymin)
			{
				MiningGeometry.CoorWin(xmin, ymin, xmax, ymax, panel1.Width, panel1.Height, out scaleToWin, out scaleToGeo,
					out xBegX, out yBegY, out xEndX, out yEndY,
					out xBegWin, out yBegWin, out xEndWin, out yEndWin, out iCond);
				// Drawing is enabled only when CoorWin returns iCond 0.
				if (iCond == 0) iGraphic = 0;
			}
			panel1.Invalidate();
		}
		//----------------------------------------------------------
		internal void ShowClear()
		{
			kPnt = -1;
			kLine = 0;
			kTin = 0;
			iContour = 0;
			kGridShow = 0;
			iCross = 0;
		}
		internal void AddPoint(double x, double y)
		{
			kPnt++;
			xPnt[kPnt] = x;
			yPnt[kPnt] = y;
		}
		internal void AddLine(int n, double[] x, double[] y)
		{
			// The new line starts just after the previous line's last vertex, or at 1 for the
			// first line. If the previous k2Lin is 7 and n is 4, the line spans 8..11.
			int k0 = kLine > 0 ? k2Lin[kLine] + 1 : 1;
			kLine++;
			k1Lin[kLine] = k0;
			k2Lin[kLine] = k0 + n - 1;
			// The input arrays are read from index 1, so x[1..n] is copied.
			for (int i = 0; i < n; i++) { xLin[k0 + i] = x[i + 1]; yLin[k0 + i] = y[i + 1]; }
		}
		internal void ShowStatus(string sText)
		{
			panelJob.Text = sText;
		}
		//----------------------------------------------------------
		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			// Painting waits for a valid window fit, since the scale values are meaningless before
			// one.
			if (iGraphic > 0) return;
			myMin.DrawPoint(e, kPnt, xPnt, yPnt,
				scaleToWin, xBegX, yBegY, xBegWin, yBegWin);
			if (kLine > 0)
				myMin.LineDraw(e, kLine, k1Lin, k2Lin, xLin, yLin,
					scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 0);
			// Job-specific drawing goes over the base points and lines.
			JobPaint(e);
		}
		//----------------------------------------------------------
		private void panel1_Resize(object sender, EventArgs e)
		{
			WindowCompute();
		}
		//----------------------------------------------------------
		private void panel1_MouseMove(object sender, MouseEventArgs e)
		{
			double xCur, yCur;
			// Without a valid fit there is no scale for converting the cursor position.
			if (iGraphic > 0) return;
			MiningGeometry.WINtoXY(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
			panelX.Text = "X: " + xCur.ToString("F2");
			panelY.Text = "Y: " + yCur.ToString("F2");
		}
		//----------------------------------------------------------
		// brproj.dat: project number and name as FilePath reads them
		internal void NewProject(string sNumber, string sName)
		{
			// The old file is deleted first because FileMode.CreateNew throws if the file already
			// exists.
			if (File.Exists(myMin.fileProj)) File.Delete(myMin.fileProj);
			FileStream fs = new FileStream(myMin.fileProj, FileMode.CreateNew);
			BinaryWriter bw = new BinaryWriter(fs);
			// BinaryWriter writes each string with a length prefix; number then name is the order
			// FilePath reads them back.
			bw.Write(sNumber);
			bw.Write(sName);
			bw.Close();
			fs.Close();
			// Re-reading the paths makes the new project current before it is loaded and shown.
			myMin.FilePath();
			LoadProject();
		}
		//----------------------------------------------------------
		private void NewProject_Click(object sender, EventArgs e)
		{
			int nProj = 1;
			while (Directory.Exists(myMin.comPath + "BrProj" + nProj)) nProj++;
			string[] sVal = AskValues("New project", new string[] { "Number", "Name" },
				new string[] { Convert.ToString(nProj), "Project " + nProj });
			// A cancelled dialog or a blank number abandons the new project.
			if (sVal == null || sVal[0].Trim() == "") return;
			NewProject(sVal[0].Trim(), sVal[1]);
		}
		//----------------------------------------------------------
		// a small dialog of named text values; null when not confirmed
		internal string[] AskValues(string sTitle, string[] sLabel, string[] sValue)
		{
			Form dlg = new Form();
			TextBox[] textBox = new TextBox[sLabel.Length];
			int y = 10;
			for (int i = 0; i < sLabel.Length; i++)
			{
				Label label1 = new Label();
				label1.Text = sLabel[i]; label1.Location = new Point(10, y + 4); label1.Size = new Size(90, 20);
				textBox[i] = new TextBox();
				textBox[i].Text = sValue[i]; textBox[i].Location = new Point(105, y); textBox[i].Size = new Size(150, 20);
				dlg.Controls.Add(label1);
				dlg.Controls.Add(textBox[i]);
				y += 30;
			}
			Button button1 = new Button();
			// The button's DialogResult closes the modal dialog with OK; closing it any other way
			// returns a different result, so AskValues gives null.
			button1.Text = "OK"; button1.Location = new Point(180, y + 5); button1.DialogResult = DialogResult.OK;
			dlg.Controls.Add(button1);
			dlg.AcceptButton = button1;
			dlg.ClientSize = new Size(270, y + 40);
			dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
			dlg.Text = sTitle;
			// The text boxes are still readable after the dialog closes because the form is not
			// disposed here.
			if (dlg.ShowDialog(this) != DialogResult.OK) return null;
			string[] sOut = new string[sLabel.Length];
			for (int i = 0; i < sLabel.Length; i++) sOut[i] = textBox[i].Text;
			return sOut;
		}
		//----------------------------------------------------------
		private void DeleteProject_Click(object sender, EventArgs e)
		{
			if (myMin.minPath == "") return;
			if (MessageBox.Show(myMin.curProject, "Delete project", MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) != DialogResult.Yes) return;
			// The project is deleted, its files removed and brproj.dat deleted. minPath is cleared
			// so LoadProject shows "none" and an empty panel.
			myMin.DeleteProject(myMin.minPath);
			myMin.FilesRemove();
			if (File.Exists(myMin.fileProj)) File.Delete(myMin.fileProj);
			myMin.minPath = "";
			LoadProject();
		}
		//----------------------------------------------------------
		private void Exit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		//----------------------------------------------------------
		// fmain.pro: the task MapMining prints
		internal void PrintTask(int mainProc)
		{
			// Without a common path there is nowhere to put the task file.
			if (myMin.comPath == "") return;
			if (File.Exists(myMin.fmainProc)) File.Delete(myMin.fmainProc);
			FileStream fs = new FileStream(myMin.fmainProc, FileMode.CreateNew);
			BinaryWriter bw = new BinaryWriter(fs);
			// The task code is written as a single 4-byte integer.
			bw.Write(mainProc);
			bw.Close();
			fs.Close();
		}
		//----------------------------------------------------------
		private void ShowMap(int mainProc)
		{
			// The task file is written before the map dialog opens. The modal form is disposed
			// explicitly because ShowDialog does not dispose it on close.
			PrintTask(mainProc);
			MapMining map = new MapMining();
			map.ShowDialog(this);
			map.Dispose();
		}
		/// <summary>
		/// The codes 10 to 60 follow the order of the Print submenu items.
		/// </summary>
		private void Print10_Click(object sender, EventArgs e) { ShowMap(10); }
		private void Print20_Click(object sender, EventArgs e) { ShowMap(20); }
		private void Print30_Click(object sender, EventArgs e) { ShowMap(30); }
		private void Print40_Click(object sender, EventArgs e) { ShowMap(40); }
		private void Print50_Click(object sender, EventArgs e) { ShowMap(50); }
		private void Print60_Click(object sender, EventArgs e) { ShowMap(60); }
	}
}
