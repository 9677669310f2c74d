/*
 * Loads point, line and contour data picked by an integer mode (mainProc) read from a binary file,
 * draws it scaled into a square panel, and lets the user cut the data extent into numbered pages
 * at a chosen map scale, then preview or print one of them. LoadData fills the shared myMin arrays
 * and copies the working point set into xParc/yParc/zParc/nDop3. ConfirmScale_Click turns those
 * points into page rectangles in x1..y4 and outline segments in xGrid/yGrid. ConfirmPage_Click and
 * PrintPage_Click set nPage, and the two PrintPage handlers draw that page. The page list stays
 * empty until ConfirmScale_Click runs, so no page can be previewed or printed before scale and
 * feature flags are read.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace MyMining
{
	public class MapMining : Form
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Scratch strings used only to build the rows of the page list in ConfirmScale_Click.
		/// </summary>
		string sTmp="";  string sTmp1="";   string sTmp2="";
		string sTmp3="";  string sTmp4="";  string sTmp5="";
		/// <summary>
		/// File names of the point, line, item, height and horizon sets; LoadData fills them from
		/// the finit or foper names of myMin, depending on mainProc.
		/// </summary>
		string fCurPnt="",fCurLine="",fCurItems="",
		fCurHeight="",fCurHorizon="";
		/// <summary>
		/// Page and sheet sizes passed to Size_PrevPrint and, for dxPage/dyPage, to BoundPage;
		/// dxPage and dyPage are multiplied by 10 where they meet the sheet sizes.
		/// </summary>
		int dxPage=17, dyPage=22, dxSheet=210, dySheet=290;
		/// <summary>
		/// Divisor that turns the sizes in Size_PrevPrint into print units.
		/// </summary>
		double sPixInch=0.254;
		/// <summary>
		/// Corner coordinates of each page rectangle as written by BoundPage, indexed by page
		/// number from 1; with 200 slots, page numbers up to 199 fit.
		/// </summary>
		double[] x1 = new double[200];  double[] y1 = new double[200];  
		double[] x2 = new double[200];  double[] y2 = new double[200];
		double[] x3 = new double[200];  double[] y3 = new double[200];
		double[] x4 = new double[200];  double[] y4 = new double[200];
		/// <summary>
		/// Scratch polygon shared by several methods: ConfirmScale_Click fills indexes 0..4, the
		/// PrintPage handlers fill 1..5, each closing the ring by repeating the first corner.
		/// </summary>
		double[] xa = new double[10]; double[] ya = new double[10];
		int hSymbLine=18;
		string sNameArch="";

		/// <summary>
		/// Two separate documents so the preview control and the printer each have their own
		/// PrintPage handler.
		/// </summary>
		PrintDocument docToPreview = new PrintDocument();
		PrintDocument docToPrint = new PrintDocument();
		internal PrintPreviewControl PrintPreviewControl1;

		/// <summary>
		/// Holds nearly all data arrays and counts; the MiningGeometry calls below read and write
		/// them in place, so the order of calls matters.
		/// </summary>
		MyClass myMin = new MyClass();

		//--------------------------------------------------
		private Panel panel1;
		/// <summary>
		/// iWidth and iHeight are equal and describe the square drawing area inside panel1.
		/// </summary>
		int kPntPlus, pixWid, pixHei, iWidth, iHeight;
		int kSymbPnt, kSymbLine, mainProc;
		//--------------------------------------------------
		int xPageBeg,yPageBeg,ixPixel,iyPixel;
		GroupBox groupBox13; Button button56, button60, button59, button58, button57;
		ListBox listBox2; Label label10, label9;
		int nPage;
		int xBegWin,yBegWin,xEndWin,yEndWin;
		/// <summary>
		/// iGraphic set to 1 stops panel1_Paint from drawing; iScaleMap holds the denominator of
		/// the chosen scale.
		/// </summary>
		int iCond,iGraphic,kPntGrid,kPntMerge,kLine,iScaleMap;
		/// <summary>
		/// Data extent and the scale factors from CoorWin that map between data coordinates and
		/// panel pixels.
		/// </summary>
		double xmin, ymin, xmax, ymax, scaleToWin, scaleToGeo;
		double xBegX,yBegY,xEndX,yEndY,xSelect,ySelect,sRel,sSech;
		double xSplit,ySplit,xSplPnt,ySplPnt;
		GroupBox groupBox14; RadioButton radioButton8, radioButton12, radioButton9, radioButton11, radioButton10;
		Button button1;
		RadioButton radioButton1;
		/// <summary>
		/// kParc is the last used index in xParc/yParc (not a count); kList is the number of page
		/// outlines stored in xGrid/yGrid.
		/// </summary>
		int kPage,k,kList,ka,kSel,kParc,ip,iPoints,iLines,iIzolines,iColour;
		int kItemCoord,iPartPoints;
		GroupBox groupBox1; CheckBox checkBox4, checkBox3, checkBox2, checkBox1, checkBox5;
		int kPolySymb, hSymbPoly, kLinePart, kPntPart, numLoad,kCavei,kIzoline,kContour;
		double shagGrid;
		int kTinGrid,kTinMerge,kArchive,kBorder,kBordOper;
		//----------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Standard designer disposal; components is only disposed when it was created.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		//----------------------------------------------------------
		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.groupBox13 = new GroupBox();
			this.groupBox1 = new GroupBox();
			this.checkBox5 = new CheckBox();
			this.checkBox4 = new CheckBox();
			this.checkBox3 = new CheckBox();
			this.checkBox2 = new CheckBox();
			this.checkBox1 = new CheckBox();
			this.button56 = new Button();
			this.button60 = new Button();
			this.button59 = new Button();
			this.button58 = new Button();
			this.button57 = new Button();
			this.listBox2 = new ListBox();
			this.label10 = new Label();
			this.label9 = new Label();
			this.groupBox14 = new GroupBox();
			this.radioButton1 = new RadioButton();
			this.radioButton8 = new RadioButton();
			this.radioButton12 = new RadioButton();
			this.radioButton9 = new RadioButton();
			this.radioButton11 = new RadioButton();
			this.radioButton10 = new RadioButton();
			this.button1 = new Button();
			this.groupBox13.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox14.SuspendLayout();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.BackColor = Color.White;
			this.panel1.BorderStyle = BorderStyle.Fixed3D;
			this.panel1.Location = new Point(4, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(196, 215);
			this.panel1.TabIndex = 0;
			this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
			//
			// groupBox13
			//
			this.groupBox13.BackColor = Color.Gray;
			this.groupBox13.Controls.Add(this.groupBox1);
			this.groupBox13.Controls.Add(this.button56);
			this.groupBox13.Controls.Add(this.button60);
			this.groupBox13.Controls.Add(this.button59);
			this.groupBox13.Controls.Add(this.button58);
			this.groupBox13.Controls.Add(this.button57);
			this.groupBox13.Controls.Add(this.listBox2);
			this.groupBox13.Controls.Add(this.label10);
			this.groupBox13.Controls.Add(this.label9);
			this.groupBox13.Controls.Add(this.groupBox14);
			this.groupBox13.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.groupBox13.ForeColor = Color.Black;
			this.groupBox13.Location = new Point(739, 1);
			this.groupBox13.Name = "groupBox13";
			this.groupBox13.Size = new Size(276, 479);
			this.groupBox13.TabIndex = 13;
			this.groupBox13.TabStop = false;
			this.groupBox13.Text = "Printing";
			//
			// groupBox1
			//
			this.groupBox1.BackColor = Color.Silver;
			this.groupBox1.Controls.Add(this.checkBox5);
			this.groupBox1.Controls.Add(this.checkBox4);
			this.groupBox1.Controls.Add(this.checkBox3);
			this.groupBox1.Controls.Add(this.checkBox2);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.ForeColor = Color.Black;
			this.groupBox1.Location = new Point(6, 82);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(264, 125);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "What to print?";
			//
			// checkBox5
			//
			this.checkBox5.AutoSize = true;
			this.checkBox5.BackColor = Color.FromArgb(224, 224, 224);
			this.checkBox5.Location = new Point(4, 40);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new Size(240, 17);
			this.checkBox5.TabIndex = 4;
			this.checkBox5.Text = "Automatic selection points for printing";
			this.checkBox5.UseVisualStyleBackColor = false;
			//
			// checkBox4
			//
			this.checkBox4.AutoSize = true;
			this.checkBox4.BackColor = Color.FromArgb(224, 224, 224);
			this.checkBox4.Location = new Point(4, 100);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new Size(122, 17);
			this.checkBox4.TabIndex = 3;
			this.checkBox4.Text = "Printing in colour";
			this.checkBox4.UseVisualStyleBackColor = false;
			//
			// checkBox3
			//
			this.checkBox3.AutoSize = true;
			this.checkBox3.BackColor = Color.FromArgb(224, 224, 224);
			this.checkBox3.Location = new Point(4, 80);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new Size(115, 17);
			this.checkBox3.TabIndex = 2;
			this.checkBox3.Text = "Printing izolines";
			this.checkBox3.UseVisualStyleBackColor = false;
			//
			// checkBox2
			//
			this.checkBox2.AutoSize = true;
			this.checkBox2.BackColor = Color.FromArgb(224, 224, 224);
			this.checkBox2.Location = new Point(4, 60);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new Size(161, 17);
			this.checkBox2.TabIndex = 1;
			this.checkBox2.Text = "Printing lines in symbols";
			this.checkBox2.UseVisualStyleBackColor = false;
			//
			// checkBox1
			//
			this.checkBox1.AutoSize = true;
			this.checkBox1.BackColor = Color.FromArgb(224, 224, 224);
			this.checkBox1.Location = new Point(4, 20);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new Size(107, 17);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "All points print";
			this.checkBox1.UseVisualStyleBackColor = false;
			//
			// button56
			//
			this.button56.BackColor = Color.White;
			this.button56.Location = new Point(5, 213);
			this.button56.Name = "button56";
			this.button56.Size = new Size(266, 21);
			this.button56.TabIndex = 9;
			this.button56.Text = "Confirm selection of scale and features";
			this.button56.UseVisualStyleBackColor = false;
			this.button56.Click += new EventHandler(this.ConfirmScale_Click);
			//
			// button60
			//
			this.button60.BackColor = Color.White;
			this.button60.Location = new Point(159, 437);
			this.button60.Name = "button60";
			this.button60.Size = new Size(112, 36);
			this.button60.TabIndex = 16;
			this.button60.Text = "Printing of selected page";
			this.button60.UseVisualStyleBackColor = false;
			this.button60.Click += new EventHandler(this.PrintPage_Click);
			//
			// button59
			//
			this.button59.BackColor = Color.White;
			this.button59.Location = new Point(89, 437);
			this.button59.Name = "button59";
			this.button59.Size = new Size(56, 36);
			this.button59.TabIndex = 15;
			this.button59.Text = "Zoom Out";
			this.button59.UseVisualStyleBackColor = false;
			this.button59.Click += new EventHandler(this.ZoomOut_Click);
			//
			// button58
			//
			this.button58.BackColor = Color.White;
			this.button58.Location = new Point(7, 437);
			this.button58.Name = "button58";
			this.button58.Size = new Size(60, 35);
			this.button58.TabIndex = 14;
			this.button58.Text = "Zoom In";
			this.button58.UseVisualStyleBackColor = false;
			this.button58.Click += new EventHandler(this.ZoomIn_Click);
			//
			// button57
			//
			this.button57.BackColor = Color.White;
			this.button57.Location = new Point(7, 413);
			this.button57.Name = "button57";
			this.button57.Size = new Size(264, 20);
			this.button57.TabIndex = 13;
			this.button57.Text = "Confirm page's selection for preview";
			this.button57.UseVisualStyleBackColor = false;
			this.button57.Click += new EventHandler(this.ConfirmPage_Click);
			//
			// listBox2
			//
			this.listBox2.BackColor = Color.White;
			this.listBox2.FormattingEnabled = true;
			this.listBox2.Location = new Point(7, 273);
			this.listBox2.Name = "listBox2";
			this.listBox2.Size = new Size(263, 134);
			this.listBox2.TabIndex = 12;
			//
			// label10
			//
			this.label10.AutoSize = true;
			this.label10.BackColor = Color.Silver;
			this.label10.Location = new Point(9, 255);
			this.label10.Name = "label10";
			this.label10.Size = new Size(256, 13);
			this.label10.TabIndex = 11;
			this.label10.Text = "Page   xmin     ymin     xmax     ymax  points";
			//
			// label9
			//
			this.label9.AutoSize = true;
			this.label9.BackColor = Color.Silver;
			this.label9.Location = new Point(72, 238);
			this.label9.Name = "label9";
			this.label9.Size = new Size(140, 13);
			this.label9.TabIndex = 10;
			this.label9.Text = "Select page for printing";
			//
			// groupBox14
			//
			this.groupBox14.BackColor = Color.Silver;
			this.groupBox14.Controls.Add(this.radioButton1);
			this.groupBox14.Controls.Add(this.radioButton8);
			this.groupBox14.Controls.Add(this.radioButton12);
			this.groupBox14.Controls.Add(this.radioButton9);
			this.groupBox14.Controls.Add(this.radioButton11);
			this.groupBox14.Controls.Add(this.radioButton10);
			this.groupBox14.ForeColor = Color.Black;
			this.groupBox14.Location = new Point(5, 16);
			this.groupBox14.Name = "groupBox14";
			this.groupBox14.Size = new Size(264, 60);
			this.groupBox14.TabIndex = 9;
			this.groupBox14.TabStop = false;
			this.groupBox14.Text = "Select scale";
			//
			// radioButton1
			//
			this.radioButton1.AutoSize = true;
			this.radioButton1.BackColor = Color.FromArgb(224, 224, 224);
			this.radioButton1.Location = new Point(7, 14);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new Size(65, 17);
			this.radioButton1.TabIndex = 9;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "1 : 200";
			this.radioButton1.UseVisualStyleBackColor = false;
			//
			// radioButton8
			//
			this.radioButton8.AutoSize = true;
			this.radioButton8.BackColor = Color.FromArgb(224, 224, 224);
			this.radioButton8.Location = new Point(91, 14);
			this.radioButton8.Name = "radioButton8";
			this.radioButton8.Size = new Size(65, 17);
			this.radioButton8.TabIndex = 3;
			this.radioButton8.TabStop = true;
			this.radioButton8.Text = "1 : 500";
			this.radioButton8.UseVisualStyleBackColor = false;
			//
			// radioButton12
			//
			this.radioButton12.AutoSize = true;
			this.radioButton12.BackColor = Color.FromArgb(224, 224, 224);
			this.radioButton12.Location = new Point(180, 37);
			this.radioButton12.Name = "radioButton12";
			this.radioButton12.Size = new Size(79, 17);
			this.radioButton12.TabIndex = 8;
			this.radioButton12.TabStop = true;
			this.radioButton12.Text = "1 : 10000";
			this.radioButton12.UseVisualStyleBackColor = false;
			//
			// radioButton9
			//
			this.radioButton9.AutoSize = true;
			this.radioButton9.BackColor = Color.FromArgb(224, 224, 224);
			this.radioButton9.Location = new Point(180, 14);
			this.radioButton9.Name = "radioButton9";
			this.radioButton9.Size = new Size(72, 17);
			this.radioButton9.TabIndex = 5;
			this.radioButton9.TabStop = true;
			this.radioButton9.Text = "1 : 1000";
			this.radioButton9.UseVisualStyleBackColor = false;
			//
			// radioButton11
			//
			this.radioButton11.AutoSize = true;
			this.radioButton11.BackColor = Color.FromArgb(224, 224, 224);
			this.radioButton11.Location = new Point(91, 37);
			this.radioButton11.Name = "radioButton11";
			this.radioButton11.Size = new Size(76, 17);
			this.radioButton11.TabIndex = 7;
			this.radioButton11.TabStop = true;
			this.radioButton11.Text = " 1 : 5000";
			this.radioButton11.UseVisualStyleBackColor = false;
			//
			// radioButton10
			//
			this.radioButton10.AutoSize = true;
			this.radioButton10.BackColor = Color.FromArgb(224, 224, 224);
			this.radioButton10.Location = new Point(7, 37);
			this.radioButton10.Name = "radioButton10";
			this.radioButton10.Size = new Size(72, 17);
			this.radioButton10.TabIndex = 6;
			this.radioButton10.TabStop = true;
			this.radioButton10.Text = "1 : 2000";
			this.radioButton10.UseVisualStyleBackColor = false;
			//
			// button1
			//
			this.button1.BackColor = Color.Black;
			this.button1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.button1.ForeColor = Color.White;
			this.button1.Location = new Point(845, 667);
			this.button1.Name = "button1";
			this.button1.Size = new Size(95, 23);
			this.button1.TabIndex = 17;
			this.button1.Text = "Close Dialog";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new EventHandler(this.CloseDialog_Click);
			//
			// MapMining
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(1015, 702);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.groupBox13);
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MapMining";
			this.Text = "Map printing";
			this.groupBox13.ResumeLayout(false);
			this.groupBox13.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox14.ResumeLayout(false);
			this.groupBox14.PerformLayout();
			this.ResumeLayout(false);
		}
		//----------------------------------------------------------
		public MapMining()
		{
			// Controls must exist before the panel size is read below.
			InitializeComponent();
			this.StartPosition = FormStartPosition.Manual;
			//--------------------------------------------------------
			pixWid = panel1.Bounds.Width; 
			pixHei = panel1.Bounds.Height;
			// Uses the smaller panel side for both dimensions so the drawing area is square; with
			// the 196 x 215 panel both become 196.
			if (pixWid <= pixHei) iWidth = iHeight = pixWid;
			if (pixWid > pixHei) iWidth = iHeight = pixHei;
			//---------------------------------------------------------
			radioButton8.Checked = true;
			// Zoom and print buttons stay hidden until ConfirmPage_Click creates a preview
			// control, so they cannot be pressed while PrintPreviewControl1 is still null.
			button58.Visible = false;    button59.Visible = false;   button60.Visible = false;
			// Defaults: all points, points picked per page, lines in symbols and isolines on;
			// monochrome printing.
			checkBox1.Checked = true;  checkBox2.Checked = true;  checkBox3.Checked = true;  
			checkBox4.Checked = false;  checkBox5.Checked=true;  
			//----------------------------------------------------------
			LoadData();
		}
		//-----------------------------------------------------------------
		public void LoadData()
		{
			// Sets up the file names used in the rest of this method; it has to run before any of
			// them is read.
			myMin.FilePath();  
			// Sentinels that the first real coordinate replaces; coordinates must lie within about
			// plus or minus 1e7 for the extent to be found.
			xmin = 9.9999999e+6;  ymin = 9.9999999e+6;  
			xmax = -9.9999999e+6;  ymax = -9.9999999e+6;
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			//-------------------------------------------------------
			MiningGeometry.SetColour(myMin.brColor,myMin.pnColor);

			// Symbol tables for points, lines and polygons are loaded before any data so the
			// drawing calls below can use them; kSymbPnt is also copied back into myMin for later
			// print calls.
			myMin.PointSymbLoad(myMin.fsymbPnt,out kSymbPnt,myMin.numRec,
				myMin.numbUser,myMin.heiSymb);
			myMin.kSymbPnt = kSymbPnt;

			myMin.LineSymbolLoad(myMin.fsymbLine,out kSymbLine,out hSymbLine,
				myMin.sSymbLine,myMin.x1Line,myMin.y1Line,myMin.x2Line,myMin.y2Line,
				myMin.xDescr,myMin.yDescr,myMin.x1Dens,myMin.y1Dens,myMin.x1Sign,myMin.y1Sign,
				myMin.x2Sign,myMin.y2Sign,myMin.n1Sign,myMin.n2Sign,
				myMin.iStyle1,myMin.iStyle2,myMin.iWidth1,myMin.iWidth2,
				myMin.nColLine,myMin.nItem,myMin.itemLoc,myMin.nBaseSymb,
				myMin.sInscr,myMin.hInscr,myMin.iColInscr,myMin.iDensity);

			myMin.PolySymbolLoad(myMin.fsymbPoly,out kPolySymb,out hSymbPoly);
			
			// mainProc stays 0 when the mode file is missing, which ends loading below with
			// nothing drawn.
			mainProc = 0;
			if (File.Exists(myMin.fmainProc)) 
			{
				FileStream stream = new FileStream(myMin.fmainProc,FileMode.Open,FileAccess.Read);
				BinaryReader rdr = new BinaryReader(stream);
				// Reads only the first 32-bit integer of the file as the mode.
				mainProc = rdr.ReadInt32();
				stream.Close();  rdr.Close();
			}

			// Returning here skips Size_PrevPrint and CoorWin, so page sizes and scale factors
			// stay at their defaults.
			if (mainProc == 0)
			{
				return;
			}
			//----------------------------------------------------------------
			if (mainProc == 50 || mainProc == 60)
			{
				numLoad = 0;
				myMin.KeepLoadArchive(2,ref sNameArch,
					ref kBorder,ref kBordOper,ref shagGrid,
					ref kPntGrid,ref kTinGrid,ref kPntMerge,ref kTinMerge,ref kLine,
					myMin.fstoreMining,ref sRel,
					ref kIzoline,myMin.fIzoline,ref sSech,
					ref kContour,myMin.fContour,ref numLoad);
				kArchive = myMin.kArchive;
				// Lines from the archive are handed to myMin and written with KeepLine only when
				// at least one exists.
				if (kLine > 0)
				{
					myMin.kLine = kLine;
					myMin.KeepLine(myMin.fMergeLine);
				}
			}
			// Page origin and size are computed once here for every non-zero mode; the PrintPage
			// handlers reuse them.
			Size_PrevPrint(sPixInch, dxSheet, dySheet, dxPage, dyPage, out xPageBeg, out yPageBeg,
				out ixPixel, out iyPixel);
			//-----------------------------------------------------------------
			if (mainProc == 10 || mainProc == 20)
			{
				//
				if (mainProc == 10)
				{
					fCurPnt = myMin.finitPnt;
					fCurLine = myMin.finitLine;
					fCurItems = myMin.finitItems;
					fCurHeight = myMin.finitHeight;
					fCurHorizon = myMin.finitHoriz;
				}
				if (mainProc == 20)
				{
					fCurPnt = myMin.foperPnt;
					fCurLine = myMin.foperLine;
					fCurItems = myMin.foperItems;
					fCurHeight = myMin.foperHeig;
					fCurHorizon = myMin.foperHoriz;
				}
				// Without the point file the method stops before CoorWin, so the panel keeps its
				// earlier state.
				if (!File.Exists(fCurPnt))
				{
					MessageBox.Show("No data",
						"Printing",MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}
				//
				myMin.PointLoad(fCurPnt,fCurHeight);
				kPntPlus = myMin.kPntPlus;
				myMin.LineLoad(fCurLine);
				kLine = myMin.kLine;
				myMin.ItemLoadKeep(1,fCurItems);
				kItemCoord = myMin.kItemCoord;
				// iLines marks that line items exist; ConfirmScale_Click later sets it again from
				// the check box.
				iLines = 0;
				if (kItemCoord > 0) iLines = 1;

				if (File.Exists(fCurHorizon))
				{
					// Counts and the selection point are reset before SplitContour so it starts
					// from an empty set; sSech is updated by reference.
					kCavei = 0;
					xSelect = ySelect = 0;
					myMin.SplitContour(1,ref kCavei,ref sSech,
						fCurHorizon,xSelect,ySelect,out xSplit,out ySplit,
						xSplPnt,ySplPnt,
						myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
						myMin.xOut,myMin.yOut,
						ref myMin.kSplit,ref myMin.SplitX,ref myMin.SplitY);
				}

				xmin = 9.9999999e+6;  ymin = 9.9999999e+6;  
				xmax = -9.9999999e+6;  ymax = -9.9999999e+6;
                
				// kParc starts at -1 and is raised before each write, so after the loop it equals
				// kPntPlus, the last index; counts here are inclusive upper bounds.
				kParc = -1;
				for (int k=0; k <= kPntPlus; k++)
				{
					if (myMin.PointX[k] < xmin) xmin = myMin.PointX[k];
					if (myMin.PointY[k] < ymin) ymin = myMin.PointY[k];
					if (myMin.PointX[k] > xmax) xmax = myMin.PointX[k];
					if (myMin.PointY[k] > ymax) ymax = myMin.PointY[k];
					//
					kParc++;
					myMin.xParc[kParc] = myMin.PointX[k];
					myMin.yParc[kParc] = myMin.PointY[k];
					myMin.zParc[kParc] = myMin.PointZ[k];
					// Each branch fills the same xParc/yParc/zParc/nDop3 arrays, so later page and
					// print code works the same for every mode.
					myMin.nDop3[kParc] = myMin.nCode1[k];
				}
			}
			//----------------------------------------------------------------
			if (mainProc == 30 || mainProc == 50)
			{
				// Grid modes need the grid point file; without it loading stops with a message.
				if (!File.Exists(myMin.fPntGrid))
				{
					MessageBox.Show("No data",
						"Differences printing",MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}  
				myMin.KeepLoadPntGrid(2);
				kPntGrid = myMin.kPntGrid;

				if (File.Exists(myMin.fIzoline))
				{
					kIzoline = 0;
					xSelect = ySelect = 0;
					myMin.SplitContour(1,ref kIzoline,ref sRel,
						myMin.fIzoline,xSelect,ySelect,out xSplit,out ySplit,
						xSplPnt,ySplPnt,
						myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
						myMin.xOut,myMin.yOut,
						ref myMin.kSplit,ref myMin.SplitX,ref myMin.SplitY);
				}

				xmin = 9.9999999e+6;  ymin = 9.9999999e+6;  
				xmax = -9.9999999e+6;  ymax = -9.9999999e+6;
                
				kParc = -1;
				for (int k=0; k <= kPntGrid; k++)
				{
					if (myMin.xPntGrid[k] < xmin) xmin = myMin.xPntGrid[k];
					if (myMin.yPntGrid[k] < ymin) ymin = myMin.yPntGrid[k];
					if (myMin.xPntGrid[k] > xmax) xmax = myMin.xPntGrid[k];
					if (myMin.yPntGrid[k] > ymax) ymax = myMin.yPntGrid[k];
					//
					kParc++;
					myMin.xParc[kParc] = myMin.xPntGrid[k];
					myMin.yParc[kParc] = myMin.yPntGrid[k];
					// For grid data the z value copied is dzGrid, not a plain height.
					myMin.zParc[kParc] = myMin.dzGrid[k];
					myMin.nDop3[kParc] = myMin.nGrid[k];
				}
			}
			//----------------------------------------------------------------
			if (mainProc == 40 || mainProc == 60)
			{
				if (!File.Exists(myMin.fMergePnt))
				{
					MessageBox.Show("No data",
						"Merged printing",MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}    
				myMin.KeepLoadPntMerge(2);  
				kPntMerge = myMin.kPntMerge;
				// Merged modes reload lines from fMergeLine, replacing any kLine taken from the
				// archive.
				myMin.LineLoad(myMin.fMergeLine);
				kLine = myMin.kLine;

				if (File.Exists(myMin.fContour))
				{
					kContour = 0;
					xSelect = ySelect = 0;
					myMin.SplitContour(1,ref kContour,ref sSech,
						myMin.fContour,xSelect,ySelect,out xSplit,out ySplit,
						xSplPnt,ySplPnt,
						myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
						myMin.xOut,myMin.yOut,
						ref myMin.kSplit,ref myMin.SplitX,ref myMin.SplitY);
				}

				xmin = 9.9999999e+6;  ymin = 9.9999999e+6;  
				xmax = -9.9999999e+6;  ymax = -9.9999999e+6;
                
				kParc = -1;
				for (int k=0; k <= kPntMerge; k++)
				{
					if (myMin.xPntMerge[k] < xmin) xmin = myMin.xPntMerge[k];
					if (myMin.yPntMerge[k] < ymin) ymin = myMin.yPntMerge[k];
					if (myMin.xPntMerge[k] > xmax) xmax = myMin.xPntMerge[k];
					if (myMin.yPntMerge[k] > ymax) ymax = myMin.yPntMerge[k];
					//
					kParc++;
					myMin.xParc[kParc] = myMin.xPntMerge[k];
					myMin.yParc[kParc] = myMin.yPntMerge[k];
					myMin.zParc[kParc] = myMin.zPntMerge[k];
					myMin.nDop3[kParc] = myMin.nMerge[k];
				}
			}
			//
			MiningGeometry.CoorWin(xmin,ymin,xmax,ymax,iWidth,iHeight,out scaleToWin,out scaleToGeo,
				out xBegX,out yBegY,out xEndX,out yEndY,
				out xBegWin,out yBegWin,out xEndWin,out yEndWin,out iCond);
			if (iCond < 0) iGraphic = 1;
			//----------------------------------------
			if (kLine > 0)
			{
				// Line items, then line parts, are computed in window terms from the scale just
				// found, so this block must follow CoorWin.
				MiningGeometry.LineItemCoor(myMin.fitemLine,myMin.nColorItm,
					myMin.PixelX,myMin.PixelY,
					kLine,myMin.rRadLine,myMin.LineStart,myMin.LineEnd,myMin.LineX,myMin.LineY,myMin.nLineCode,
					kSymbLine,myMin.nItem,myMin.n1Sign,myMin.n2Sign,myMin.iDensity,
					out kItemCoord,myMin.numSign,myMin.numItem,
					myMin.xItem,myMin.yItem,myMin.azItem,
					myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
					scaleToWin,xBegX,yBegY,xBegWin,yBegWin,scaleToGeo);
				MiningGeometry.FormInputLine(kLine,myMin.LineStart,myMin.LineEnd,myMin.LineX,myMin.LineY,
					myMin.nLineCode,myMin.dstLine,myMin.rRadLine,myMin.xRadLine,myMin.yRadLine,
					scaleToWin,xBegX,yBegY,xBegWin,yBegWin,
					myMin.nColLine,myMin.iWidth1,myMin.iWidth2,
					myMin.iStyle1,myMin.iStyle2,myMin.nBaseSymb,
					myMin.xAdd,myMin.yAdd,myMin.xOut,myMin.yOut,myMin.LinePointX,myMin.LinePointY,
					kSymbLine,myMin.n1Sign,myMin.n2Sign,
					out kLinePart,myMin.xWork1,myMin.yWork1,myMin.xWork2,myMin.yWork2,
					myMin.nWork,myMin.nDop1,
					out kPntPart,myMin.xWork,myMin.yWork,myMin.nDop2,scaleToGeo);
				// Mode 1 stores the freshly formed parts through myMin.fPntLine; the print
				// handlers call mode 2 before drawing parts.
				MiningGeometry.KeepLoadParts(1,myMin.fPntLine,
					ref kPntPart,myMin.xWork,myMin.yWork,myMin.nDop2,
					ref kLinePart,myMin.xWork1,myMin.yWork1,myMin.xWork2,myMin.yWork2,
					myMin.nWork,myMin.nDop1);
			}
			//-------------------------------------------------
			panel1.Invalidate();  
		}
		//------------------------------------------------------------------
		public void Size_PrevPrint(double sPixInch, int dxSheet, int dySheet,
			int dxPage, int dyPage, out int ix, out int iy, out int ixPixel, out int iyPixel)
		{
			// Worked with the defaults: ixPixel = 170 / 0.254 = 669, iyPixel = 220 / 0.254 = 866.
			ixPixel = Convert.ToInt32(10*dxPage/sPixInch);
			iyPixel = Convert.ToInt32(10*dyPage/sPixInch);
			// Margins are half the leftover sheet: ix = 0.5 * (210 - 170) / 0.254 = 79; iy = 0.5 *
			// (290 - 220) / 0.254 = 138.
			ix = Convert.ToInt32(0.5*(dxSheet-10*dxPage)/sPixInch);
			iy = Convert.ToInt32(0.5*(dySheet-10*dyPage)/sPixInch);
			// The top margin is cut by a third using integer division: 138 - 46 = 92.
			iy = iy-iy/3;
		}
		//------------------------------------------------------
		void Init_Preview ()                 //   Preview
		{
			// A fresh control is built for every confirmation so the preview is rendered again for
			// the current nPage.
			if (PrintPreviewControl1 != null) PrintPreviewControl1.Dispose();
			PrintPreviewControl1 = new PrintPreviewControl();
			PrintPreviewControl1.ClientSize = new System.Drawing.Size(580,690);
			PrintPreviewControl1.Location = new System.Drawing.Point(160,0);
			PrintPreviewControl1.Document = docToPreview;
			this.Controls.Add(PrintPreviewControl1);
			// Removing before adding keeps exactly one handler attached however many times this
			// runs.
			docToPreview.PrintPage -= new PrintPageEventHandler(docToPreview_PrintPage);
			docToPreview.PrintPage += new PrintPageEventHandler(docToPreview_PrintPage);
		}
		//------------------------------------------------
		void docToPreview_PrintPage(object sender, PrintPageEventArgs e)  //  Preview
		{
			// The page rectangle is loaded 1-based into xa/ya and closed by repeating corner 1 at
			// index 5.
			xa[1] = x1[nPage];
			ya[1] = y1[nPage]; 
			xa[2] = x2[nPage];
			ya[2] = y2[nPage];
			xa[3] = x3[nPage];
			ya[3] = y3[nPage];
			xa[4] = x4[nPage]; 
			ya[4] = y4[nPage];
			xa[5] = x1[nPage];
			ya[5] = y1[nPage];
			int kVert = 10;
			//-------------------------------------------------
			int kSelect;
			//-------------------------------------------------
			kSelect = 0;
			// With automatic selection only the points inside the page are copied into the Add
			// arrays; otherwise every point from 0 to kParc is copied and kSelect becomes kParc.
			if (iPartPoints > 0)
				MiningGeometry.Select_PrevPrint(ixPixel,iyPixel,xa,ya,kVert,
					kParc,myMin.namePnt,
					myMin.xParc,myMin.yParc,myMin.zParc,myMin.nDop3,
					out kSelect,
					myMin.nameAdd,myMin.xAdd,myMin.yAdd,myMin.zAdd,
					myMin.nDop2,myMin.AdditionalCount2);
			if (iPartPoints == 0) 
			{
				kSelect = kParc;
				for (int k=0; k <= kParc; k++)
				{
					myMin.nameAdd[k] = myMin.namePnt[k];
					myMin.xAdd[k] = myMin.xParc[k];   myMin.yAdd[k] = myMin.yParc[k];
					myMin.zAdd[k] = myMin.zParc[k];  myMin.nDop2[k] = myMin.nDop3[k];
				}
			}

			int iPntColour = 1;
			if (iPoints > 0)
				MiningGeometry.Print_Points(e,myMin.fsymbPnt,sPixInch,iScaleMap,xa,ya,kSelect,
					myMin.nameAdd,myMin.xAdd,myMin.yAdd,myMin.zAdd,
					iPntColour,myMin.xPntInscr,myMin.yPntInscr,myMin.PointHorVerFlag,
					myMin.nDop2,myMin.nDop2,myMin.kSymbPnt,
					myMin.numRec,myMin.numbUser,myMin.PixelX,myMin.PixelY,
					myMin.nColor,xPageBeg,yPageBeg,myMin.brColor,myMin.pnColor,iColour);
			//-------------------------------------------------------------             
			if (mainProc == 10 || mainProc == 20 || mainProc == 40 || 
				mainProc == 30 || mainProc == 50 || mainProc == 60)
			{
				
					// Without line items lines are drawn plainly; with them the stored parts and
					// item symbols are drawn.
					if (kLine > 0 && iLines == 0)
					{
						myMin.PrevPrint_Lines(e,sPixInch,iScaleMap,
							xa,ya,kLine,myMin.rRadLine,
							myMin.xRadLine,myMin.yRadLine,
							myMin.LineStart,myMin.LineEnd,myMin.LineX,myMin.LineY,
							myMin.xPik,myMin.yPik,xPageBeg,yPageBeg,
							ixPixel,iyPixel,iColour);
					}
					if (kLine > 0 && iLines > 0)
					{
						// The parts are read back first because the point step above wrote into
						// nDop2, xAdd and yAdd, which the part drawing also uses.
						MiningGeometry.KeepLoadParts(2,
							myMin.fPntLine,
							ref kPntPart,
							myMin.xWork,myMin.yWork,myMin.nDop2,
							ref kLinePart,myMin.xWork1,
							myMin.yWork1,myMin.xWork2,myMin.yWork2,
							myMin.nWork,myMin.nDop1);
						MiningGeometry.Print_PartLines(e,sPixInch,iScaleMap,xa,ya,
							kPntPart,myMin.xWork,myMin.yWork,myMin.nDop2,
							kLinePart,
							myMin.xWork1,myMin.yWork1,myMin.xWork2,myMin.yWork2,
							myMin.nWork,myMin.nDop1,
							myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
							myMin.xPik,myMin.yPik,myMin.nPik,
							myMin.nSour1,myMin.nSour2,
							myMin.brColor,myMin.pnColor,
							xPageBeg,yPageBeg,iColour);
						if (kItemCoord > 0)
						{
							MiningGeometry.Print_ItemLine(e,myMin.fitemLine,sPixInch,iScaleMap,xa,ya,
								kItemCoord,myMin.numSign,myMin.numItem,
								myMin.xItem,myMin.yItem,myMin.azItem,                                 
								myMin.itemLoc,myMin.nBaseSymb,myMin.sInscr,myMin.hInscr,
								myMin.iColInscr,
								myMin.PixelX,myMin.PixelY,myMin.nColorItm,myMin.nDop1,
								myMin.nDop2,myMin.brColor,myMin.pnColor,
								0,xPageBeg,yPageBeg);
						}
					}
			}

			// The contour file depends on the mode: fCurHorizon for 10 and 20, fIzoline for 30 and
			// 50, fContour for 40 and 60.
			if (mainProc == 10 || mainProc == 20)
			{
				if (iIzolines > 0)
				{
					myMin.Contours_PrevPrint(e,myMin.fileAdd,
						fCurHorizon,sPixInch,iScaleMap,xa,ya,
						myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
						iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);
				}
			}
			if (mainProc == 30 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fIzoline,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			if (mainProc == 40 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fContour,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			if (mainProc == 50 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fIzoline,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			if (mainProc == 60 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fContour,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			// The page frame and its number are drawn last, over the map content.
			MiningGeometry.Page_PrevPrint(e,sPixInch,iScaleMap,xa,ya,
				xPageBeg,yPageBeg,ixPixel,iyPixel,nPage);
		}
		//-----------------------------
		void Init_Print ()                 //  Print
		{
			// Same detach then attach as the preview, so repeated print clicks do not print the
			// page more than once.
			docToPrint.PrintPage -= new PrintPageEventHandler(docToPrint_PrintPage);
			docToPrint.PrintPage += new PrintPageEventHandler(docToPrint_PrintPage);
			docToPrint.Print();
		}
		//-------------------------------------------
		void docToPrint_PrintPage(object sender, PrintPageEventArgs e)  //  Print
		{
			// Same page setup as the preview handler; HasMorePages is never set, so one page is
			// printed.
			xa[1] = x1[nPage];
			ya[1] = y1[nPage]; 
			xa[2] = x2[nPage];
			ya[2] = y2[nPage];
			xa[3] = x3[nPage];
			ya[3] = y3[nPage];
			xa[4] = x4[nPage]; 
			ya[4] = y4[nPage];
			xa[5] = x1[nPage];
			ya[5] = y1[nPage];
			//-------------------------
			int kVert = 10;
			int kSelect;  
			int k;
			//----------------------------------------
			kSelect = 0;
			// Same point selection as in the preview, done again because the Add arrays may have
			// changed since.
			if (iPartPoints > 0)
				MiningGeometry.Select_PrevPrint(ixPixel,iyPixel,xa,ya,kVert,
					kParc,myMin.namePnt,
					myMin.xParc,myMin.yParc,myMin.zParc,myMin.nDop3,
					out kSelect,
					myMin.nameAdd,myMin.xAdd,myMin.yAdd,myMin.zAdd,
					myMin.nDop2,myMin.AdditionalCount2);
			if (iPartPoints == 0) 
			{
				kSelect = kParc;
				for (k=0; k <= kParc; k++)
				{
					myMin.nameAdd[k] = myMin.namePnt[k];
					myMin.xAdd[k] = myMin.xParc[k];   myMin.yAdd[k] = myMin.yParc[k];
					myMin.zAdd[k] = myMin.zParc[k];  myMin.nDop2[k] = myMin.nDop3[k];
				}
			}

			int iPntColour = 1;
			if (iPoints > 0)
				MiningGeometry.Print_Points(e,myMin.fsymbPnt,sPixInch,iScaleMap,xa,ya,kSelect,
					myMin.nameAdd,myMin.xAdd,myMin.yAdd,myMin.zAdd,
					iPntColour,myMin.xPntInscr,myMin.yPntInscr,myMin.PointHorVerFlag,
					myMin.nDop2,myMin.nDop2,myMin.kSymbPnt,
					myMin.numRec,myMin.numbUser,myMin.PixelX,myMin.PixelY,
					myMin.nColor,xPageBeg,yPageBeg,myMin.brColor,myMin.pnColor,iColour);
			//-------------------------------------------------------------             
			if (mainProc == 10 || mainProc == 20 || mainProc == 40 || mainProc == 50 || mainProc == 60)
			{
				
					if (kLine > 0 && iLines == 0)
					{
						myMin.PrevPrint_Lines(e,sPixInch,iScaleMap,
							xa,ya,kLine,myMin.rRadLine,
							myMin.xRadLine,myMin.yRadLine,
							myMin.LineStart,myMin.LineEnd,myMin.LineX,myMin.LineY,
							myMin.xPik,myMin.yPik,xPageBeg,yPageBeg,
							ixPixel,iyPixel,iColour);
					}
					if (kLine > 0 && iLines > 0)
					{
						// Parts are reloaded for the same reason as in the preview handler: the
						// point copy above shares nDop2.
						MiningGeometry.KeepLoadParts(2,
							myMin.fPntLine,
							ref kPntPart,
							myMin.xWork,myMin.yWork,myMin.nDop2,
							ref kLinePart,myMin.xWork1,
							myMin.yWork1,myMin.xWork2,myMin.yWork2,
							myMin.nWork,myMin.nDop1);
						MiningGeometry.Print_PartLines(e,sPixInch,iScaleMap,xa,ya,
							kPntPart,myMin.xWork,myMin.yWork,myMin.nDop2,
							kLinePart,
							myMin.xWork1,myMin.yWork1,myMin.xWork2,myMin.yWork2,
							myMin.nWork,myMin.nDop1,
							myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
							myMin.xPik,myMin.yPik,myMin.nPik,
							myMin.nSour1,myMin.nSour2,
							myMin.brColor,myMin.pnColor,
							xPageBeg,yPageBeg,iColour);
						if (kItemCoord > 0)
						{
							MiningGeometry.Print_ItemLine(e,myMin.fitemLine,sPixInch,iScaleMap,xa,ya,
								kItemCoord,myMin.numSign,myMin.numItem,
								myMin.xItem,myMin.yItem,myMin.azItem,
								myMin.itemLoc,myMin.nBaseSymb,myMin.sInscr,
								myMin.hInscr,myMin.iColInscr,
								myMin.PixelX,myMin.PixelY,myMin.nColorItm,myMin.nDop1,
								myMin.nDop2,myMin.brColor,myMin.pnColor,
								0,xPageBeg,yPageBeg);
						}
					}
			}

			if (mainProc == 10 || mainProc == 20)
			{
				if (iIzolines > 0)
				{
					myMin.Contours_PrevPrint(e,myMin.fileAdd,
						fCurHorizon,sPixInch,iScaleMap,xa,ya,
						myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
						iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);
				}
			}
			if (mainProc == 30 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fIzoline,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					0,xPageBeg,yPageBeg,ixPixel,iyPixel);

			if (mainProc == 40 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fContour,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			if (mainProc == 50 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fIzoline,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			if (mainProc == 60 && iIzolines > 0)
				myMin.Contours_PrevPrint(e,myMin.fileAdd,
					myMin.fContour,sPixInch,iScaleMap,xa,ya,
					myMin.xPik,myMin.yPik,myMin.PolygonX,myMin.PolygonY,
					iColour,xPageBeg,yPageBeg,ixPixel,iyPixel);

			// Frame and page number are drawn last, as in the preview.
			MiningGeometry.Page_PrevPrint(e,sPixInch,iScaleMap,xa,ya,
				xPageBeg,yPageBeg,ixPixel,iyPixel,nPage);
		}
		//-----------------------------------------------------------------
		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// Nothing is drawn once CoorWin has reported a failed fit.
			if (iGraphic > 0) return;

			if (mainProc == 10 || mainProc == 20)
			{
				myMin.DrawPoint(e,kPntPlus,myMin.PointX,myMin.PointY,
					scaleToWin,xBegX,yBegY,xBegWin,yBegWin);
				// For modes 10 and 20 contours are drawn only when SplitContour found some; the
				// other modes draw their contour file unconditionally.
				if (kCavei > 0)
					MiningGeometry.ContourDraw(e,fCurHorizon,myMin.LinePointX,myMin.LinePointY,
						myMin.xOut,myMin.yOut,scaleToWin,
						xBegX,yBegY,xBegWin,yBegWin);
				if (kLine > 0)
					MiningGeometry.DrawInputLine(e,kLine,myMin.LineStart,myMin.LineEnd,
						myMin.LineX,myMin.LineY,myMin.nLineCode,myMin.sWidLine,
						myMin.rRadLine,myMin.xRadLine,myMin.yRadLine,
						scaleToWin,xBegX,yBegY,xBegWin,yBegWin,
						myMin.nColLine,myMin.iWidth1,myMin.iWidth2,myMin.iStyle1,myMin.iStyle2,
						myMin.nBaseSymb,
						myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
						myMin.xWork2,myMin.yWork2,kSymbLine,myMin.n1Sign,myMin.n2Sign,
						myMin.brColor,myMin.pnColor,0);
			}
			if (mainProc == 30 || mainProc == 50)
			{
				myMin.DrawPoint(e,kPntGrid,myMin.xPntGrid,myMin.yPntGrid,
					scaleToWin,xBegX,yBegY,xBegWin,yBegWin);
				MiningGeometry.ContourDraw(e,myMin.fIzoline,myMin.LinePointX,myMin.LinePointY,
					myMin.xOut,myMin.yOut,scaleToWin,xBegX,yBegY,xBegWin,yBegWin);
			}
			if (mainProc == 40 || mainProc == 60)
			{
				myMin.DrawPoint(e,kPntMerge,myMin.xPntMerge,myMin.yPntMerge,
					scaleToWin,xBegX,yBegY,xBegWin,yBegWin);
				MiningGeometry.ContourDraw(e,myMin.fContour,myMin.LinePointX,myMin.LinePointY,
					myMin.xOut,myMin.yOut,scaleToWin,xBegX,yBegY,xBegWin,yBegWin);
				if (kLine > 0)
				{
					MiningGeometry.DrawInputLine(e,kLine,myMin.LineStart,myMin.LineEnd,
						myMin.LineX,myMin.LineY,myMin.nLineCode,myMin.sWidLine,
						myMin.rRadLine,myMin.xRadLine,myMin.yRadLine,
						scaleToWin,xBegX,yBegY,xBegWin,yBegWin,
						myMin.nColLine,myMin.iWidth1,myMin.iWidth2,myMin.iStyle1,myMin.iStyle2,
						myMin.nBaseSymb,
						myMin.xAdd,myMin.yAdd,myMin.LinePointX,myMin.LinePointY,
						myMin.xWork2,myMin.yWork2,kSymbLine,myMin.n1Sign,myMin.n2Sign,
						myMin.brColor,myMin.pnColor,0);
					if (kItemCoord > 0)
						MiningGeometry.InputItemDraw(e,myMin.fitemLine,
							kItemCoord,myMin.numSign,myMin.numItem,
							myMin.xItem,myMin.yItem,myMin.azItem,
							myMin.itemLoc,myMin.nBaseSymb,myMin.sInscr,
							myMin.hInscr,myMin.iColInscr,kSymbLine,
							myMin.PixelX,myMin.PixelY,myMin.nColorItm,
							scaleToWin,xBegX,yBegY,xBegWin,yBegWin,
							myMin.nDop1,myMin.nDop2,myMin.brColor);
				}
			}
			//------------------------------------
			if (kList > 0)
			{
				// Page outlines use colour code 2 and read xGrid/yGrid ranges nSour1[n]..nSour2[n]
				// for each page n.
				int iColour = 2;
				myMin.LineDraw(e,kList,myMin.nSour1,myMin.nSour2,myMin.xGrid,myMin.yGrid,
					scaleToWin,xBegX,yBegY,xBegWin,yBegWin,iColour);
			}
		}
		//---------------------------------------------------------------
		private void ConfirmScale_Click(object sender, System.EventArgs e)
		{
			// The radio buttons share one group box, so at most one matches; 0 remains only if
			// none is checked.
			iScaleMap = 0;
			if (radioButton1.Checked) iScaleMap = 200;
			if (radioButton8.Checked) iScaleMap = 500;
			if (radioButton9.Checked) iScaleMap = 1000;
			if (radioButton10.Checked) iScaleMap = 2000;
			if (radioButton11.Checked) iScaleMap = 5000;
			if (radioButton12.Checked) iScaleMap = 10000;

			iPoints = 0;  iPartPoints = 0;  iLines = 0;  iIzolines = 0;  iColour = 0;
			if (checkBox1.Checked) iPoints = 1;
			if (checkBox5.Checked) iPartPoints = 1;
			if (checkBox2.Checked) iLines = 1;
			if (checkBox3.Checked) iIzolines = 1;
			if (checkBox4.Checked) iColour = 1;
			// Symbol lines are only possible when LoadData found line items.
			if (kItemCoord == 0) iLines = 0;

			MiningGeometry.BoundPage(iScaleMap,kParc,myMin.xParc,myMin.yParc,dxPage,dyPage,out kPage,
				x1,y1,x2,y2,x3,y3,x4,y4);
			// If BoundPage makes no page, the old list and outlines stay as they were.
			if (kPage < 1) return;
			listBox2.Items.Clear();
			k = 0;
			kList = 0;
			for (int n=1; n <= kPage; n++)
			{
				sTmp1 = string.Format("{0}", x1[n]);
				sTmp2 = string.Format("{0}", y1[n]);  
				sTmp3 = string.Format("{0}", x3[n]);
				sTmp4 = string.Format("{0}", y3[n]);
				// Corners are written 0-based here, with corner 1 repeated at index 4 to close the
				// ring for in_out.
				xa[0] = x1[n];  ya[0] = y1[n];
				xa[1] = x2[n];  ya[1] = y2[n];
				xa[2] = x3[n];  ya[2] = y3[n];
				xa[3] = x4[n];  ya[3] = y4[n];
				xa[4] = x1[n];  ya[4] = y1[n];
				ka = 4;
				kSel = 0;
				for (int m=0; m <= ka; m++)
				{
					// k runs on across pages, so page 1 fills xGrid[1..5], page 2 xGrid[6..10],
					// and so on.
					k++;  kSel++;
					myMin.xGrid[k] = xa[m];
					// Corners beyond the data extent are drawn at xmax+1 or ymax+1, keeping
					// outlines close to the data on screen.
					if (xa[m] > xmax) myMin.xGrid[k] = xmax+1;
					myMin.yGrid[k] = ya[m];
					if (ya[m] > ymax) myMin.yGrid[k] = ymax+1;
				}
				// nParc records 5 vertices per page for the range bookkeeping below.
				kList++;  myMin.nParc[kList] = kSel;
				kSel = 0;
				// Counts the points that in_out reports inside this page, for the last column of
				// the list.
				for(int j=0; j <= kParc; j++)
				{
					ip = MiningGeometry.in_out(ka,ref xa,ref ya,
						myMin.xParc[j],myMin.yParc[j]);
					if (ip > 0) kSel++;
				}
				sTmp5 = string.Format("{0,1:D}", kSel);

				sTmp = sTmp1+"   "+sTmp2+"   "+sTmp3+"   "+sTmp4+"    "+sTmp5;                                   
				sTmp = " "+string.Format("{0,1:D}",n)+"      "+sTmp;
				listBox2.Items.Add(sTmp);
			}
			// Because the method returned above when kPage < 1, at least one outline exists here;
			// the ranges run on from each other, e.g. 1..5 then 6..10.
			myMin.nSour1[1] = 1;  myMin.nSour2[1] = myMin.nParc[1];
			if (kList > 0)
			{
				for (int n=2; n <= kList; n++)
				{
					myMin.nSour1[n] = myMin.nSour2[n-1]+1;
					myMin.nSour2[n] = myMin.nSour2[n-1]+myMin.nParc[n];
				}
			}
			// Repaints so the new page outlines appear over the map.
			panel1.Invalidate();
		}
		//--------------------------------------------
		private void ConfirmPage_Click(object sender, System.EventArgs e)
		{
			if (listBox2.SelectedIndex < 0)
			{
				MessageBox.Show("Page wasn't selected.",
					"Page Printing",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}  
			// List row 0 is page 1, matching the 1-based page arrays.
			nPage = listBox2.SelectedIndex+1;

			// The old preview is taken off the form before Init_Preview disposes it and adds a new
			// one.
			this.Controls.Remove(PrintPreviewControl1);
			button58.Visible = true; button59.Visible = true;  button60.Visible = true;
			Init_Preview();
		}
		//---------------------------------------------------
		private void ZoomIn_Click(object sender, System.EventArgs e)
		{
			if (listBox2.SelectedIndex < 0)
			{
				MessageBox.Show("Page wasn't selected.",
					"Page Printing",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}  
			// Fixed zoom levels; the preview control re-renders at the new size.
			PrintPreviewControl1.Zoom = 1.25;
			PrintPreviewControl1.Invalidate();
		}

		private void ZoomOut_Click(object sender, System.EventArgs e)
		{
			if (listBox2.SelectedIndex < 0)
			{
				MessageBox.Show("Page wasn't selected.",
					"Page Printing",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}  
			PrintPreviewControl1.Zoom = 0.59;
			PrintPreviewControl1.Invalidate();
		}

		private void PrintPage_Click(object sender, System.EventArgs e)
		{
			if (listBox2.SelectedIndex < 0)
			{
				MessageBox.Show("Page wasn't selected.",
					"Page Printing",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}  
			// The page is read again from the list, so the current selection is printed even if it
			// changed after the preview.
			nPage = listBox2.SelectedIndex+1;
			this.Controls.Remove(PrintPreviewControl1);
			Init_Print();
		}

		private void CloseDialog_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
