/*
 * Shows well holes, lines and layer segments from the shared mySub data on a square drawing panel,
 * and lets the user zoom, pan, box-select, inspect or delete a well, hand a segment on to the
 * ArchLayer dialog, remove a chain of connected segments, or export all wells to an ASCII file.
 * The constructor sizes the square drawing area, builds the status bar, calls mySub.FilePath and
 * then FormLoad. FormLoad reads nProcess from fileExter, loads the data that nProcess selects, and
 * fits the whole extent through BorderPointMerger.CoorWin. CoorWin's outputs (scales, geographic
 * origin and window corners) are shared fields that every paint and mouse handler reads. The
 * buttons only set nControl, and the mouse handlers branch on it to decide what a press, drag or
 * release does.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;


namespace MyProfile
{
    /// <summary>
    /// All viewing state lives in instance fields that the paint and mouse handlers share, so any
    /// change to the transform fields must be followed by panel7.Invalidate for the screen to
    /// match.
    /// </summary>
    public class Archives : System.Windows.Forms.Form
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button10;
        private System.Windows.Forms.Label label1;

		/// <summary>
		/// datName is scratch text: a well name passed to ArchiveLoad, a list line, or a label
		/// drawn in paint.
		/// </summary>
		String nameWell = "";
		String datName  = "";

        /// <summary>
        /// Side of the square drawing area in pixels: the smaller of the panel's width and height.
        /// </summary>
        private int iWidth, iHeight;
		/// <summary>
		/// Panel size in pixels; besides setting iWidth and iHeight it bounds where the box-select
		/// frame may be updated in MouseMove.
		/// </summary>
		private int pixWid, pixHei;

        /// <summary>
        /// Full data extent set by FormLoad; a right-click in the view modes resets the view to it.
        /// </summary>
        private double xmin,  ymin,  xmax,  ymax;
        /// <summary>
        /// Geographic corners of the visible window returned by CoorWin; zoom uses xEndX - xBegX
        /// and yEndY - yBegY as the current view size.
        /// </summary>
        private double xBegX, yBegY, xEndX, yEndY;
        /// <summary>
        /// The view last requested from CoorWin; Move pans relative to it, and it is only updated
        /// once an action is committed.
        /// </summary>
        private double xminCur,  yminCur,  xmaxCur,  ymaxCur;
        /// <summary>
        /// Conversion factors from CoorWin, passed to XYtoWIN for drawing and to WINtoXY for mouse
        /// positions.
        /// </summary>
        private double scaleToWin, scaleToGeo;

        /// <summary>
        /// Pixel corners of the drawing window returned by CoorWin, used as the window origin in
        /// both conversions.
        /// </summary>
        private int xBegWin, yBegWin, xEndWin, yEndWin;

		/// <summary>
		/// Geographic position of the latest mouse event; MouseMove overwrites it on every move,
		/// and DistPnt and paint also write it.
		/// </summary>
		double xCur, yCur; 
		double distMin = 5; 

		/// <summary>
		/// iCond is reused as the status from CoorWin and DistPnt and as a duplicate counter; once
		/// a negative CoorWin status sets iGraphic to 1, paint returns early in every nProcess
		/// branch, and no code here sets it back to zero.
		/// </summary>
		private int iCond,iGraphic;

		/// <summary>
		/// kWell is the well count from ArchiveLoad and bounds every loop over listWell, xHole and
		/// yHole.
		/// </summary>
		private int kWell, nWellCode;

		/// <summary>
		/// x1Box/y1Box hold the press pixel and x2Box/y2Box the current drag pixel for Move.
		/// </summary>
		private int x1Box,y1Box,x2Box,y2Box;

		/// <summary>
		/// Mode set by the buttons: 10 box zoom, 20 zoom in, 30 zoom out, 40 move, 110 pick well,
		/// 120 pick line, 130 remove line.
		/// </summary>
		int nControl;
		/// <summary>
		/// Reused counter: presses seen in box mode and the pick modes, and the best segment number
		/// in the line searches.
		/// </summary>
		int kDat;
		
		/// <summary>
		/// Geographic corners of the box selection; MouseUp orders them so that Min is never
		/// greater than Max.
		/// </summary>
		double xCurMin, yCurMin, xCurMax, yCurMax;
		/// <summary>
		/// Scratch values: dx and dy hold coordinate differences, ss a length or distance, and rr
		/// the smallest distance found so far in a search.
		/// </summary>
		double dx,dy,ss,rr;

		/// <summary>
		/// Pan target computed during a Move drag and copied into xminCur..ymaxCur on release.
		/// </summary>
		double xaCur,yaCur,xbCur,ybCur;

		/// <summary>
		/// Geographic click point for modes 110 to 130; WellDelete_Click reuses it to remove the
		/// well picked last.
		/// </summary>
		double xSelect,ySelect;

		/// <summary>
		/// Passed by ref to ArchWellDell in both the pick and the delete call.
		/// </summary>
		int nRecord;
        /// <summary>
        /// Fields of the current well, filled through out parameters by ArchiveLoad or
        /// ArchWellDell.
        /// </summary>
        double xWell, yWell, zWell, subSoil;
        int kLayer;

        /// <summary>
        /// kArchProf counts the nodes from LoadArchLayer, which are read in pairs (1,2), (3,4)...
        /// as segments; kDop counts the entries in DopX/DopY.
        /// </summary>
        int kProfSymb, hSymbProf, kArchProf, kDop, ip;

        /// <summary>
        /// Segment end coordinates for the line searches; paint declares int locals with the same
        /// names, so its pixel results never touch these.
        /// </summary>
        double x1, y1, x2, y2;

		/// <summary>
		/// Read from fileExter; chooses what FormLoad loads and what paint draws.
		/// </summary>
		int nProcess;
		/// <summary>
		/// kSel counts the segments in the chain that is marked for removal, which paint draws in
		/// red while nControl is 130.
		/// </summary>
		int kSel,kLineInput;

        /// <summary>
        /// Passed by ref to KeepLoadNet; kGeoLine then counts the groups whose index ranges are
        /// held in nDop1/nDop2.
        /// </summary>
        double azLine, distLine;
        int kGeoLine, i1, i2;

        /// <summary>
        /// nProc is the nExter code of the nearest picked segment; No800 becomes 1 when any loaded
        /// node has nExter 800.
        /// </summary>
        int nProc, No800;

        /// <summary>
        /// panel2 and panel4 show the cursor X and Y; panel3 and panel5 hold fixed markers between
        /// them.
        /// </summary>
        private StatusBar statusBar1     = new StatusBar();
        private StatusBarPanel panel1    = new StatusBarPanel();
        private StatusBarPanel panel2    = new StatusBarPanel();
        private StatusBarPanel panel3    = new StatusBarPanel();
        private StatusBarPanel panel4    = new StatusBarPanel();
        private StatusBarPanel panel5    = new StatusBarPanel();
        private StatusBarPanel panel6    = new StatusBarPanel();

		/// <summary>
		/// Holds the file paths and every data array used here; all loops treat these arrays as
		/// indexed from 1.
		/// </summary>
		MyClass mySub = new MyClass();

        Rectangle RcDraw = new Rectangle(new Point(0, 0), new Size(0, 0));
        Rectangle RcBox = new Rectangle(new Point(0, 0), new Size(0, 0));
		
		/// <summary>
		/// Rubber-band state for box zoom; the frame is in screen coordinates because
		/// ControlPaint.DrawReversibleFrame draws on the screen.
		/// </summary>
		bool isDrag=false;
        /// <summary>
        /// DrawReversibleFrame inverts pixels, so drawing the same rectangle a second time erases
        /// it; each update draws the old frame again before drawing the new one.
        /// </summary>
        Rectangle theRectangle = new Rectangle(new Point(0, 0), new Size(0, 0));
        Point startPoint, endPoint;


		/// <summary>
		/// Frees the designer container when it exists, then lets the base form release its own
		/// resources.
		/// </summary>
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
        /// Builds the fixed layout: the drawing panel with its paint and mouse handlers, the three
        /// group boxes whose buttons either set nControl or act at once, the close button and the
        /// file-name label.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.panel7 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button10 = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.button7 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button9 = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Black;
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(816, 630);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(87, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Close dialog";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.Exit_Click);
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
            this.panel7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseDown);
            this.panel7.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel7_MouseUp);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.groupBox1.Controls.Add(this.button5);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            this.groupBox1.Location = new System.Drawing.Point(703, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 48);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Zoom and Move";
            // 
            // button5
            // 
            this.button5.BackColor = System.Drawing.Color.White;
            this.button5.Location = new System.Drawing.Point(245, 19);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(53, 23);
            this.button5.TabIndex = 3;
            this.button5.Text = "Move";
            this.button5.UseVisualStyleBackColor = false;
            this.button5.Click += new System.EventHandler(this.Move_Click);
            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.White;
            this.button4.Location = new System.Drawing.Point(165, 19);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(76, 23);
            this.button4.TabIndex = 2;
            this.button4.Text = "Zoom Out";
            this.button4.UseVisualStyleBackColor = false;
            this.button4.Click += new System.EventHandler(this.ZoomOut_Click);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Location = new System.Drawing.Point(86, 20);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 1;
            this.button3.Text = "Zoom In";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new System.EventHandler(this.ZoomIn_Click);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.White;
            this.button2.Location = new System.Drawing.Point(6, 20);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(76, 23);
            this.button2.TabIndex = 0;
            this.button2.Text = "Select Box";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.SelectBox_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Silver;
            this.groupBox2.Controls.Add(this.button10);
            this.groupBox2.Controls.Add(this.listBox1);
            this.groupBox2.Controls.Add(this.button7);
            this.groupBox2.Controls.Add(this.button6);
            this.groupBox2.ForeColor = System.Drawing.Color.Black;
            this.groupBox2.Location = new System.Drawing.Point(703, 139);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(304, 320);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Well\'s information";
            // 
            // button10
            // 
            this.button10.BackColor = System.Drawing.Color.White;
            this.button10.Location = new System.Drawing.Point(192, 19);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(106, 34);
            this.button10.TabIndex = 3;
            this.button10.Text = "Create ASCII file of wells";
            this.button10.UseVisualStyleBackColor = false;
            this.button10.Click += new System.EventHandler(this.CreateFile_Click);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(7, 59);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(291, 251);
            this.listBox1.TabIndex = 2;
            // 
            // button7
            // 
            this.button7.BackColor = System.Drawing.Color.White;
            this.button7.Location = new System.Drawing.Point(120, 19);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(68, 34);
            this.button7.TabIndex = 1;
            this.button7.Text = "Well delete";
            this.button7.UseVisualStyleBackColor = false;
            this.button7.Click += new System.EventHandler(this.WellDelete_Click);
            // 
            // button6
            // 
            this.button6.BackColor = System.Drawing.Color.White;
            this.button6.Location = new System.Drawing.Point(7, 19);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(108, 34);
            this.button6.TabIndex = 0;
            this.button6.Text = "Select well by mouse";
            this.button6.UseVisualStyleBackColor = false;
            this.button6.Click += new System.EventHandler(this.WellSelect_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Silver;
            this.groupBox3.Controls.Add(this.button9);
            this.groupBox3.Controls.Add(this.button8);
            this.groupBox3.ForeColor = System.Drawing.Color.Black;
            this.groupBox3.Location = new System.Drawing.Point(703, 66);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(304, 53);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Layer\'s information";
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.Color.White;
            this.button9.Location = new System.Drawing.Point(139, 15);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(159, 29);
            this.button9.TabIndex = 1;
            this.button9.Text = "Select and remove line";
            this.button9.UseVisualStyleBackColor = false;
            this.button9.Click += new System.EventHandler(this.LineDelete_Click);
            // 
            // button8
            // 
            this.button8.BackColor = System.Drawing.Color.White;
            this.button8.Location = new System.Drawing.Point(7, 15);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(126, 29);
            this.button8.TabIndex = 0;
            this.button8.Text = "Select line";
            this.button8.UseVisualStyleBackColor = false;
            this.button8.Click += new System.EventHandler(this.SelectLine_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(707, 608);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(287, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "                                                                      ";
            // 
            // Archives
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(1019, 697);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Archives";
            this.Text = "Wells\' Archive";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Runs FormLoad only after the layout exists, because FormLoad changes the visibility of
        /// group boxes that InitializeComponent creates.
        /// </summary>
        public Archives()
            {
            InitializeComponent();
            // Manual placement keeps the form from being centred or cascaded by Windows.
            StartPosition = FormStartPosition.Manual;

            // Panel size is taken from the designer bounds, which are 680 by 641 here.
            pixWid = panel7.Bounds.Width;
            pixHei = panel7.Bounds.Height;

            // Forces a square drawing side equal to the smaller panel dimension; for 680 by 641
            // both iWidth and iHeight become 641.
            if(pixWid <= pixHei)
                {
                iWidth = iHeight = pixWid;
                }

            if(pixWid > pixHei)
                {
                iWidth = iHeight = pixHei;
                }

            // Raised borders make the six status panels appear as separate fields.
            panel1.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel2.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel3.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel4.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel5.BorderStyle = StatusBarPanelBorderStyle.Raised;
            panel6.BorderStyle = StatusBarPanelBorderStyle.Raised;

            // Spring lets panel1 take the spare width, while the other panels size to fit their
            // text.
            panel1.AutoSize = StatusBarPanelAutoSize.Spring;
            panel2.AutoSize = StatusBarPanelAutoSize.Contents;
            panel3.AutoSize = StatusBarPanelAutoSize.Contents;
            panel4.AutoSize = StatusBarPanelAutoSize.Contents;
            panel5.AutoSize = StatusBarPanelAutoSize.Contents;
            panel6.AutoSize = StatusBarPanelAutoSize.Contents;

            panel3.Text = "**";
            panel5.Text = "**";

            // StatusBar docks at the bottom by default, so adding it after the designer controls
            // puts it below the panel.
            statusBar1.Enabled = true;
            statusBar1.Font = new Font(Font, FontStyle.Bold);
            statusBar1.ShowPanels = true;
            statusBar1.Panels.Add(panel1);
            statusBar1.Panels.Add(panel2);
            statusBar1.Panels.Add(panel3);
            statusBar1.Panels.Add(panel4);
            statusBar1.Panels.Add(panel5);
            statusBar1.Panels.Add(panel6);

            Controls.Add(statusBar1);

            // Well delete stays disabled until a well has been picked in mode 110; FormLoad shows
            // only the group box that fits nProcess.
            button7.Enabled   = false;
            groupBox2.Visible = false;
            groupBox3.Visible = false;

            // Clears the placeholder spaces in label1 until an export writes the file path there.
            label1.Text = "";
			
            // Called before FormLoad, which opens files through mySub's path fields.
            mySub.FilePath();
			
            FormLoad();
            }
		/// <summary>
		/// Reloads everything from files and refits the view; it is called at startup and again
		/// after the ArchLayer dialog, a line removal or a well deletion. If the archive holds no
		/// wells it returns before the bounds, the layer data and the transform are recomputed, so
		/// the earlier view stays.
		/// </summary>
		private void FormLoad()
			{
			// Hands mySub's brush and pen colours to BorderPointMerger before anything is drawn.
			BorderPointMerger.SetColour(mySub.brColor,mySub.pnColor);

			// The height passed out here is replaced at once by mySub.hSymbProf.
			mySub.ProfSymbolLoad(ref kProfSymb, mySub.fsymbProf,out hSymbProf);

            hSymbProf = mySub.hSymbProf;
			
			// nProcess is the first Int32 of fileExter; when the file is missing, nProcess keeps
			// its earlier value (0 at startup).
			if(File.Exists(mySub.fileExter) == true)
				{
                FileStream dFile = new FileStream(mySub.fileExter,FileMode.Open,FileAccess.Read);
                BinaryReader reader = new BinaryReader(dFile);

                nProcess = reader.ReadInt32();

                dFile.Close(); reader.Close();
				}

            // Reset before LineLoad so a failed load cannot leave an old line count for paint to
            // use.
            kLineInput = 0;
            mySub.LineLoad();
            kLineInput = mySub.kLineInput;

			datName = "";
			// An empty name is passed here so that ArchiveLoad fills the well count and the
			// listWell and hole arrays; only the count is checked.
			mySub.ArchiveLoad(mySub.fArchive,datName,out kWell,mySub.listWell,mySub.xHole,mySub.yHole,mySub.zHole,mySub.pWork,
										 out nameWell,out xWell,out yWell,out zWell,out subSoil,
										 out kLayer,mySub.nLayer,mySub.hLayer);
			// With no wells, every nProcess branch and the call to CoorWin are skipped.
			if(kWell == 0)
				{
				return;
				}

			// Seeds the extent inverted, so the first coordinate compared replaces each bound.
			xmin =  9.9999999E6;
			ymin =  9.9999999E6;
			xmax = -9.9999999E6;
			ymax = -9.9999999E6;

            // Well mode: shows the well panel, rebuilds fileWell one well at a time and fits the
            // extent to the well holes.
            if(nProcess == 60)
                {
                groupBox2.Visible = true;

				datName = "";
				mySub.ArchiveLoad(mySub.fArchive,datName,out kWell,mySub.listWell,mySub.xHole,mySub.yHole,mySub.zHole,mySub.pWork,
										 out nameWell,out xWell,out yWell,out zWell,out subSoil,
										 out kLayer,mySub.nLayer,mySub.hLayer);
                if(kWell == 0)
					{
					return;
					}

                // fileWell is deleted first, so the KeepWellGeo calls for wells 1..kWell start
                // from no file.
                if(File.Exists(mySub.fileWell) == true)
                    {
                    File.Delete(mySub.fileWell);
                    }

                for(int i=1; i<=kWell; i++)
                    {
                    datName = mySub.listWell[i];

                    // Loading by name fills nameWell through hLayer for that well; the count goes
                    // into ip so that kWell keeps the loop bound.
                    mySub.ArchiveLoad(mySub.fArchive,datName,out ip,mySub.listWell,mySub.xHole,mySub.yHole,mySub.zHole,mySub.pWork,
                                      out nameWell, out xWell, out yWell, out zWell, out subSoil,
                                      out kLayer, mySub.nLayer, mySub.hLayer);
                    mySub.KeepWellGeo(mySub.fileWell,nameWell,xWell,yWell,zWell,subSoil,kLayer,mySub.nLayer,mySub.hLayer);
                    }

                // Bounding box of all well holes.
                for(int i=1; i<=kWell; i++)
                    {
                    if(mySub.xHole[i] < xmin)
                        {
                        xmin = mySub.xHole[i];
                        }

                    if(mySub.yHole[i] < ymin)
                        {
                        ymin = mySub.yHole[i];
                        }

                    if(mySub.xHole[i] > xmax)
                        {
                        xmax = mySub.xHole[i];
                        }

                    if(mySub.yHole[i] > ymax)
                        {
                        ymax = mySub.yHole[i];
                        }
                    }
                    
                // A single well would give a zero-size box, so a 20 by 20 box is centred on it.
                if(kWell == 1)
                    {
                    xmin -= 10;
                    ymin -= 10;
                    xmax += 10;
                    ymax += 10;
                    }

                // Widens a thin extent. For dx = 100 and dy = 5, ss is about 100.12, dy is below
                // 10.01, so ymin and ymax each move out by 10.01 and dy becomes about 25. When dx
                // equals dy, neither branch runs.
                if(kWell > 1)
                    {
                    dx = xmax - xmin;
                    dy = ymax - ymin;
                    ss = Math.Sqrt(dx * dx + dy * dy);

                    if((dx > dy) && (dy < 0.1 * ss))
                        {
                        ymin -= 0.1 * ss;
                        ymax += 0.1 * ss;
                        }

                    if((dy > dx) && (dx < 0.1 * ss))
                        {
                        xmin -= 0.1 * ss;
                        xmax += 0.1 * ss;
                        }
                    }
                }
            
            // Layer modes: loads the segment nodes, grows the extent to include them and builds a
            // list of distinct node positions.
            if(nProcess == 500 || nProcess == 700 || nProcess == 750 || nProcess == 900)
                {
                groupBox3.Visible = true;
				
				// Fills kArchProf, the node names and coordinates in nameNode/xNode/yNode, and
				// their codes in nExter.
				mySub.LoadArchLayer(mySub.fArchLayer,mySub.nWork1,mySub.xWork1,mySub.yWork1,mySub.nDop1,mySub.nDop2,mySub.xWork2,mySub.yWork2,
                                    out kArchProf,mySub.nameNode,mySub.xNode,mySub.yNode,mySub.nExter);

                for(int i=1; i<=kArchProf; i++)
                    {
                    if(mySub.xNode[i] < xmin)
                        {
                        xmin = mySub.xNode[i];
                        }

                    if(mySub.yNode[i] < ymin)
                        {
                        ymin = mySub.yNode[i];
                        }

                    if(mySub.xNode[i] > xmax)
                        {
                        xmax = mySub.xNode[i];
                        }

                    if(mySub.yNode[i] > ymax)
                        {
                        ymax = mySub.yNode[i];
                        }
                    }

                // Same thin-extent widening as in well mode, applied to the node box.
                dx = xmax - xmin;
                dy = ymax - ymin;
                ss = Math.Sqrt(dx * dx + dy * dy);

                if((dx > dy) && (dy < 0.1 * ss))
                    {
                    ymin -= 0.1 * ss;
                    ymax += 0.1 * ss;
                    }

                if((dy > dx) && (dx < 0.1 * ss))
                    {
                    xmin -= 0.1 * ss;
                    xmax += 0.1 * ss;
                    }

                // Seeds the distinct-position list with node 1, so kDop is 1 even when kArchProf
                // is 0.
                kDop = 1;
                mySub.nameDop[kDop]  = mySub.nameNode[kDop];
                mySub.DopX[kDop]     = mySub.xNode[kDop];
                mySub.DopY[kDop]     = mySub.yNode[kDop];

                // Adds a node only if it lies at least 0.05 from every listed position. For nodes
                // (0,0), (10,0), (10,0.03) and (20,0), the third is within 0.03 of the second and
                // is skipped, giving kDop = 3.
                for(int i=1; i<=kArchProf; i++)
                    {
                    iCond = 0;
                    for(int k=1; k<=kDop; k++)
                        {
                        dx = mySub.DopX[k] - mySub.xNode[i];
                        dy = mySub.DopY[k] - mySub.yNode[i];
                        ss = Math.Sqrt(dx * dx + dy * dy);

                        if(ss < 0.05)
                            {
                            iCond++; break;
                            }
                        }
                    if(iCond <= 0)
                        {
                        kDop++;
                        mySub.nameDop[kDop] = mySub.nameNode[i];
                        mySub.DopX[kDop]    = mySub.xNode[i];
                        mySub.DopY[kDop]    = mySub.yNode[i];
                        }
                    }      
                }

            // Mode 800 works like the layer modes, but copies every node into the marker list
            // without the distance check, so kDop ends as kArchProf + 1 with node 1 listed twice.
            if(nProcess == 800)
                {
                groupBox3.Visible = true;
				
                mySub.LoadArchLayer(mySub.fArchLayer,mySub.nWork1,mySub.xWork1, mySub.yWork1,mySub.nDop1,mySub.nDop2,mySub.xWork2, mySub.yWork2,
                                    out kArchProf,mySub.nameNode,mySub.xNode,mySub.yNode,mySub.nExter);

                for(int i=1; i<=kArchProf; i++)
                    {
                    if(mySub.xNode[i] < xmin)
                        {
                        xmin = mySub.xNode[i];
                        }

                    if(mySub.yNode[i] < ymin)
                        {
                        ymin = mySub.yNode[i];
                        }

                    if(mySub.xNode[i] > xmax)
                        {
                        xmax = mySub.xNode[i];
                        }

                    if(mySub.yNode[i] > ymax)
                        {
                        ymax = mySub.yNode[i];
                        }
                    }

                dx = xmax - xmin;
                dy = ymax - ymin;
                ss = Math.Sqrt(dx * dx + dy * dy);

                if((dx > dy) && (dy < 0.1 * ss))
                    {
                    ymin -= 0.1 * ss;
                    ymax += 0.1 * ss;
                    }

                if((dy > dx) && (dx < 0.1 * ss))
                    {
                    xmin -= 0.1 * ss;
                    xmax += 0.1 * ss;
                    }

                kDop = 1;
                mySub.nameDop[kDop]  = mySub.nameNode[kDop];
                mySub.DopX[kDop]     = mySub.xNode[kDop];
                mySub.DopY[kDop]     = mySub.yNode[kDop];

                for(int i=1; i<=kArchProf; i++)
                    {
                    kDop++;
                    mySub.nameDop[kDop] = mySub.nameNode[i];
                    mySub.DopX[kDop]    = mySub.xNode[i];
                    mySub.DopY[kDop]    = mySub.yNode[i];
                    }
                   
                // KeepLoadNet is called with 2 here, where its nDop1/nDop2 ranges and xSpot/ySpot
                // points feed paint; the removal path calls it with 1 after filling the arrays
                // itself.
                if(File.Exists(mySub.fNetProfile) == true)
                    {
                    mySub.KeepLoadNet(2,mySub.fNetProfile,ref azLine,ref distLine,ref kGeoLine,mySub.nDop1,mySub.nDop2, 
                                      mySub.sWork1,mySub.sWork2,mySub.xSpot,mySub.ySpot);
                    for(int i=1; i<=kGeoLine; i++)
                        {
						i1 = mySub.nDop1[i];
						i2 = mySub.nDop2[i];
                        }
                    }
                }

			// Checked after every load, so it also reflects nodes loaded by an earlier call when
			// this nProcess loads none; paint only uses it in mode 800.
			No800 = 0;
            for(int i=1; i<=kArchProf; i++)
                {
                if(mySub.nExter[i] == 800)
                    {
                    No800 = 1;
                    break;
                    }
                }
			
			
			
            
            // Modes 160 and 180 load and deduplicate exactly as the layer modes do; they differ
            // only in paint, which numbers the segments and names the nodes.
            if(nProcess == 160 || nProcess == 180)
                {
                groupBox3.Visible = true;
				
				mySub.LoadArchLayer(mySub.fArchLayer,mySub.nWork1,mySub.xWork1,mySub.yWork1,mySub.nDop1,mySub.nDop2,mySub.xWork2,mySub.yWork2,
						    out kArchProf,mySub.nameNode,mySub.xNode,mySub.yNode,mySub.nExter);

                for(int i=1; i<=kArchProf; i++)
                    {
                    if(mySub.xNode[i] < xmin)
                        {
                        xmin = mySub.xNode[i];
                        }

                    if(mySub.yNode[i] < ymin)
                        {
                        ymin = mySub.yNode[i];
                        }

                    if(mySub.xNode[i] > xmax)
                        {
                        xmax = mySub.xNode[i];
                        }

                    if(mySub.yNode[i] > ymax)
                        {
                        ymax = mySub.yNode[i];
                        }
                    }

                dx = xmax - xmin;
                dy = ymax - ymin;
                ss = Math.Sqrt(dx * dx + dy * dy);

                if((dx > dy) && (dy < 0.1 * ss))
                    {
                    ymin -= 0.1 * ss;
                    ymax += 0.1 * ss;
                    }

                if((dy > dx) && (dx < 0.1 * ss))
                    {
                    xmin -= 0.1 * ss;
                    xmax += 0.1 * ss;
                    }

                kDop = 1;
                mySub.nameDop[kDop]  = mySub.nameNode[kDop];
                mySub.DopX[kDop]     = mySub.xNode[kDop];
                mySub.DopY[kDop]     = mySub.yNode[kDop];

                for(int i=1; i<=kArchProf; i++)
                    {
                    iCond = 0;
                    for(int k=1; k<=kDop; k++)
                        {
                        dx = mySub.DopX[k] - mySub.xNode[i];
                        dy = mySub.DopY[k] - mySub.yNode[i];
                        ss = Math.Sqrt(dx * dx + dy * dy);

                        if(ss < 0.05)
                            {
                            iCond++; break;
                            }
                        }
                    if(iCond <= 0)
                        {
                        kDop++;
                        mySub.nameDop[kDop] = mySub.nameNode[i];
                        mySub.DopX[kDop]    = mySub.xNode[i];
                        mySub.DopY[kDop]    = mySub.yNode[i];
                        }
                    }
                }

            // The full extent becomes the current view, and CoorWin derives from it every
            // transform field that paint and the mouse handlers use.
            xminCur = xmin; yminCur = ymin; xmaxCur = xmax; ymaxCur = ymax;

            BorderPointMerger.CoorWin(xmin,ymin,xmax,ymax,iWidth,iHeight, out scaleToWin,out scaleToGeo,
                           out xBegX,out yBegY,out xEndX,out yEndY, out xBegWin,
                           out yBegWin,out xEndWin,out yEndWin,out iCond);

            if(iCond < 0)
                {
                iGraphic = 1;
                }
            }

        private void Exit_Click(object sender, System.EventArgs e)
            {
            Close();
            }

        /// <summary>
        /// Draws according to nProcess: well holes, input lines, node pairs as segments and node
        /// markers, plus the red removal chain in mode 130. Later draws land on top of earlier
        /// ones, and every branch stops drawing while iGraphic is set.
        /// </summary>
        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
			Graphics graph = e.Graphics;
            int x1, y1, x2, y2;

			// This local 8 hides the iHeight field and serves as both font size and label offset.
			int iHeight = 8;
            SolidBrush br1 = new SolidBrush(Color.Black);

            // Well mode draws lines first, then the well holes on top.
            if(nProcess == 60)
                {
                if(iGraphic > 0)
                    {
                    return;
                    }

                // The final argument 1 is passed unchanged in every LinesDraw call here.
                if(kLineInput > 0)
                    {
                    mySub.LinesDraw(e, kLineInput, mySub.LineStartIndex, mySub.LineEndIndex, mySub.LineX, mySub.LineY,
                                 scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 1);
                    }

                if(kWell > 0)
                    {
                    BorderPointMerger.WellHoleDraw(e, mySub.fitemProf, kWell, nWellCode,mySub.listWell,mySub.xHole,mySub.yHole, 
                                 scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.ixSqu, mySub.iySqu,mySub.nColor,mySub.brColor);
                    }
                }

            if(nProcess == 500 || nProcess == 700 || nProcess == 750 || nProcess == 900)
                {
                if(iGraphic > 0)
                    {
                    return;
                    }

                if(kWell > 0)
                    {
                    BorderPointMerger.WellHoleDraw(e,mySub.fitemProf,kWell,nWellCode,mySub.listWell,mySub.xHole,mySub.yHole, 
                                 scaleToWin,xBegX,yBegY, xBegWin,yBegWin,mySub.ixSqu,mySub.iySqu,mySub.nColor,mySub.brColor);
                    }

                if(kLineInput > 0)
                    {
                    mySub.LinesDraw(e, kLineInput, mySub.LineStartIndex, mySub.LineEndIndex, mySub.LineX, mySub.LineY,
                                 scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 1);
                    }

                ip = 0;
                // Nodes are joined in pairs (1,2), (3,4)...; with kArchProf = 5 only two segments
                // are drawn and node 5 is left out.
                for(int i=2; i<=kArchProf; i+=2)
                    {
                    BorderPointMerger.XYtoWIN(mySub.xNode[i-1],mySub.yNode[i-1],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                    BorderPointMerger.XYtoWIN(mySub.xNode[i],mySub.yNode[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x2,out y2);
                    using(Pen pen = new Pen(Color.Black,1)) graph.DrawLine(pen, x1,y1,x2,y2);
                    }

                // Each distinct node gets a 4 by 4 pixel square centred on its position.
                for(int i=1; i<=kDop; i++)
                    {
                    BorderPointMerger.XYtoWIN(mySub.DopX[i],mySub.DopY[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                    SolidBrush brDop = new SolidBrush(Color.Black);
                    graph.FillRectangle(brDop,x1-2,y1-2,4,4);
                    }
                }

            if(nProcess == 800)
                {
                String datName = "";

                if(iGraphic > 0)
                    {
                    return;
                    }

                if(kWell > 0)
                    {
                    BorderPointMerger.WellHoleDraw(e,mySub.fitemProf,kWell,nWellCode,mySub.listWell,mySub.xHole,mySub.yHole, 
                                 scaleToWin,xBegX,yBegY,xBegWin,yBegWin,mySub.ixSqu,mySub.iySqu,mySub.nColor,mySub.brColor);
                    }

                if(kLineInput > 0)
                    {
                    mySub.LinesDraw(e, kLineInput, mySub.LineStartIndex, mySub.LineEndIndex, mySub.LineX, mySub.LineY,
                                 scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 1);
                    }

                ip = 0;
                for(int i=2; i<=kArchProf; i+=2)
                    {
                    BorderPointMerger.XYtoWIN(mySub.xNode[i-1],mySub.yNode[i-1],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                    BorderPointMerger.XYtoWIN(mySub.xNode[i],mySub.yNode[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x2,out y2);
                    graph.DrawLine(new Pen(Color.Black,1), x1,y1,x2,y2);
                    }

                // For each net group, the spots nDop1[k]..nDop2[k] are marked and the group number
                // k is written near its first and last spot.
                if(No800 > 0 && kGeoLine > 0)
                    {
                    int fontHeight = 8;
                    for(int k=1; k<=kGeoLine; k++)
                        {
                        int i1 = mySub.nDop1[k];
                        int i2 = mySub.nDop2[k];
                        for(int i=i1; i<=i2; i++)
                            {
                            xCur = mySub.xSpot[i]; yCur = mySub.ySpot[i];
                            BorderPointMerger.XYtoWIN(xCur,yCur,scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                            SolidBrush brDop = mySub.brColor[1];
                            graph.FillRectangle(brDop,x1-2,y1-2,4,4);
                            }
                        xCur = mySub.xSpot[i1]; yCur = mySub.ySpot[i1];
                        BorderPointMerger.XYtoWIN(xCur,yCur,scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);

                        xCur = mySub.xSpot[i2]; yCur = mySub.ySpot[i2];
                        BorderPointMerger.XYtoWIN(xCur,yCur,scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x2,out y2);
                        datName = String.Format("{0}",k);
                        Font fnt = new Font("Arial", fontHeight, FontStyle.Bold);
                        SolidBrush brush = mySub.brColor[1];
                        graph.DrawString(datName,fnt,brush,x1-fontHeight/2,y1);
                        graph.DrawString(datName,fnt,brush,x2-fontHeight/2,y2-2*fontHeight);
                        }
                    }

                // Node markers appear in mode 800 only when some node has nExter 800.
                if(No800 > 0)
                    {
                    for(int i=1; i<=kDop; i++)
                        {
                        BorderPointMerger.XYtoWIN(mySub.DopX[i],mySub.DopY[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                        SolidBrush brDop = new SolidBrush(Color.Black);
                        graph.FillRectangle(brDop,x1-2,y1-2,4,4);
                        }
                    }
                }

            if(nProcess == 160 || nProcess == 180)
                {
                if(iGraphic > 0)
                    {
                    return;
                    }

                if(kLineInput > 0)
                    {
                    mySub.LinesDraw(e, kLineInput, mySub.LineStartIndex, mySub.LineEndIndex,mySub.LineX,mySub.LineY,
                                 scaleToWin, xBegX, yBegY, xBegWin, yBegWin, 1);
                    }

                // ip numbers the segments from 1 in pair order, matching the numbering the line
                // searches use.
                ip = 0;
                for(int i=2; i<=kArchProf; i+=2)
                    {
                    BorderPointMerger.XYtoWIN(mySub.xNode[i-1],mySub.yNode[i-1],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                    BorderPointMerger.XYtoWIN(mySub.xNode[i],mySub.yNode[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x2,out y2);
                    graph.DrawLine(new Pen(Color.Black,1), x1,y1,x2,y2);

                    // The segment number is drawn below its start and above its end so the two
                    // labels do not overlap the line.
                    ip++;
                    datName = String.Format("{0}",ip);
                    using(Font fntSeg = new Font("Bold",iHeight))
                        {
                        graph.DrawString(datName, fntSeg,br1,x1,y1+iHeight/2);
                        graph.DrawString(datName, fntSeg,br1,x2,y2-2*iHeight);
                        }
                    }

                // Node names are drawn up and to the right of each marker.
                for(int i=1; i<=kDop; i++)
                    {
                    BorderPointMerger.XYtoWIN(mySub.DopX[i],mySub.DopY[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                    SolidBrush brDop = new SolidBrush(Color.Black);
                    graph.FillRectangle(brDop,x1-2,y1-2,4,4);
                    graph.DrawString(mySub.nameDop[i],new Font("Bold",iHeight),br1,x1+iHeight/2,y1-iHeight);
                    }

                }


            // Draws the chain built by the removal search in red so the user can see it before
            // confirming; the handler clears kSel afterwards.
            if(nControl == 130 && kSel > 0)
                {
                for(int i=1; i<=kSel; i++)
                    {
                    BorderPointMerger.XYtoWIN(mySub.xAdd[i],mySub.yAdd[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x1,out y1);
                    BorderPointMerger.XYtoWIN(mySub.xPik[i],mySub.yPik[i],scaleToWin,xBegX,yBegY,xBegWin,yBegWin,out x2,out y2);
                    graph.DrawLine(new Pen(Color.Red,1), x1,y1,x2,y2);
                    }
                }
            }

        /// <summary>
        /// Turns a press into an action for the current nControl: starting a box, zooming around
        /// the point, a right-click reset, or recording a pick point for MouseUp.
        /// </summary>
        private void panel7_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            x1Box = e.X; y1Box = e.Y;

			RcDraw.X = e.X; RcDraw.Y = e.Y;
			RcBox.X = e.X;  RcBox.Y = e.Y;

			// The press point in geographic units is the zoom centre and is the point copied into
			// xSelect.
			BorderPointMerger.WINtoXY(x1Box,y1Box,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xCur,out yCur);

            // Box mode keeps the press corner in geographic units, and kDat tells MouseUp that a
            // press happened.
            if(nControl == 10)
                {
                BorderPointMerger.WINtoXY(e.X,e.Y,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xCurMin,out yCurMin);
				
                kDat++;

                if(e.Button == MouseButtons.Left)
                    {
                    isDrag = true;

                    // startPoint is taken in screen coordinates through the panel because the
                    // reversible frame is drawn on the screen.
                    Control ctl = (Control)sender;
                    startPoint = ctl.PointToScreen(new Point(e.X, e.Y));
                    }
                }

            // Zoom in: a new view centred on the click with 0.8 of the current width and height; a
            // 1000-unit-wide view becomes 800 wide.
            if(nControl == 20)            // Zoom In
                {
				kDat = 0;
                double xa = 0, ya = 0, xb = 0, yb = 0;

				xa = xCur - 0.4 * (xEndX - xBegX);
                ya = yCur - 0.4 * (yEndY - yBegY);
                xb = xCur + 0.4 * (xEndX - xBegX);
                yb = yCur + 0.4 * (yEndY - yBegY);

                xminCur = xa; yminCur = ya; xmaxCur = xb; ymaxCur = yb;

                BorderPointMerger.CoorWin(xa,ya,xb,yb,iWidth,iHeight, out scaleToWin,out scaleToGeo, out xBegX,out yBegY,out xEndX,out yEndY,
                               out xBegWin,out yBegWin,out xEndWin,out yEndWin,out iCond);

                if(iCond < 0)
                    {
                    iGraphic = 1;
                    }

                panel7.Invalidate();
                }

            // Zoom out: half-widths of 0.5 + 0.2 = 0.7 of the current size give a view 1.4 times
            // wider, so 1000 units become 1400, centred on the click.
            if(nControl == 30)            // Zoom Out
                {
				kDat = 0;
                double xa = 0, ya = 0, xb = 0, yb = 0;

                xa = xCur - 0.5 * (xEndX - xBegX);
                ya = yCur - 0.5 * (yEndY - yBegY);
                xb = xCur + 0.5 * (xEndX - xBegX);
                yb = yCur + 0.5 * (yEndY - yBegY);

                xa -= 0.2 * (xEndX - xBegX); ya -= 0.2 * (yEndY - yBegY);
                xb += 0.2 * (xEndX - xBegX); yb += 0.2 * (yEndY - yBegY);

                xminCur = xa; yminCur = ya; xmaxCur = xb; ymaxCur = yb;

                BorderPointMerger.CoorWin(xa,ya,xb,yb,iWidth,iHeight, out scaleToWin,out scaleToGeo, out xBegX,out yBegY,out xEndX,out yEndY,
                               out xBegWin,out yBegWin,out xEndWin,out yEndWin,out iCond);

                if(iCond < 0)
                    {
                    iGraphic = 1;
                    }

                panel7.Invalidate();
                }

            // A right-click in the view modes returns to the full extent; in zoom modes this runs
            // after the zoom above, so the reset is what remains.
            if(e.Button == MouseButtons.Right)
                {
                if(nControl == 10 || nControl == 20 || nControl == 30 || nControl == 40)
                    {
                    xminCur = xmin; yminCur = ymin; xmaxCur = xmax; ymaxCur = ymax;

					// A full extent under 0.05 on either axis is not passed to CoorWin, and the
					// handler returns before kDat is cleared.
					dx = xmax - xmin; dy = ymax - ymin;
					if(dx < 0.05 || dy < 0.05)
						{
						return;
						}

                    BorderPointMerger.CoorWin(xminCur,yminCur,xmaxCur,ymaxCur,iWidth,iHeight, out scaleToWin, out scaleToGeo,
                                   out xBegX, out yBegY, out xEndX, out yEndY, out xBegWin, out yBegWin,
                                   out xEndWin, out yEndWin, out iCond);

                    if(iCond < 0)
                        {
                        iGraphic = 1;
                        }

					kDat = 0;
                    panel7.Invalidate();
                    }
                }

            // The pick modes only record the point here; MouseUp runs the search once kDat shows
            // that a press happened.
            if(nControl == 110 || nControl == 120 || nControl == 130)
                {
                kDat++;
				xSelect = xCur;
				ySelect = yCur;
                }
			}

        /// <summary>
        /// Finishes the action that the press started: applies the box zoom, commits a pan, shows a
        /// picked well, sends a picked segment to ArchLayer, or builds, confirms and removes a
        /// chain of connected segments.
        /// </summary>
        private void panel7_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            // Draws the last frame once more to erase it before the view changes.
            if(nControl == 10 && kDat > 0)
                {
                ControlPaint.DrawReversibleFrame(theRectangle, this.BackColor,
                              System.Windows.Forms.FrameStyle.Dashed);

                // The release corner is xCur/yCur from the latest MouseMove, and the two corners
                // are ordered so that Min is never greater than Max.
                if(xCurMin > xCur)
                    {
                    xCurMax = xCurMin;
                    xCurMin = xCur;
                    }

                else
                    {
                    xCurMax = xCur;
                    }

                if(yCurMin > yCur)
                    {
                    yCurMax = yCurMin;
                    yCurMin = yCur;
                    }

                else
                    {
                    yCurMax = yCur;
                    }

                // Only a left press sets isDrag, so a right release in box mode skips the zoom.
                if(isDrag)
                    {
					dx = xCurMax - xCurMin;
					dy = yCurMax - yCurMin;
					// A box under 0.05 on either axis returns early, leaving isDrag set and kDat
					// nonzero.
					if(dx < 0.05 || dy < 0.05)
						{
						return;
						}

					xminCur = xCurMin; yminCur = yCurMin;
					xmaxCur = xCurMax; ymaxCur = yCurMax;

                    BorderPointMerger.CoorWin(xCurMin,yCurMin,xCurMax,yCurMax,iWidth,iHeight, out scaleToWin,out scaleToGeo,
                                   out xBegX,out yBegY,out xEndX,out yEndY,out xBegWin,
                                   out yBegWin,out xEndWin,out yEndWin,out iCond);

                    if(iCond < 0)
                        {
                        iGraphic = 1;
                        return;
                        }
                    }

                // Resets the frame so the next drag does not erase a stale rectangle.
                theRectangle = new Rectangle(0, 0, 0, 0);
                isDrag = false;

                panel7.Invalidate();
                kDat = 0;
                }

            // Commits the pan target built in MouseMove as the new current view.
            if(nControl == 40)            // Move
                {
				kDat = 0;
				xminCur = xaCur;  yminCur = yaCur;
				xmaxCur = xbCur;  ymaxCur = ybCur;
				}
            
            // Finds the well for the click with ArchWellDell mode 1, lists its fields and layers,
            // and enables deletion of that same xSelect point.
            if(nControl == 110)            // Select well
                {
				String datName = "";
                if(kDat == 0)
                    {
                    return;
                    }

                // Fills nameWell through hLayer for the well that ArchWellDell matches to xSelect
                // and ySelect.
                mySub.ArchWellDell(1,mySub.fArchive,mySub.fileAdd,xSelect,ySelect,mySub.nWork,mySub.pWork,ref nRecord, 
                                   out nameWell, out xWell, out yWell, out zWell, out subSoil, out kLayer, mySub.nLayer, mySub.hLayer);
                listBox1.Items.Clear();
				datName = "Well's name = " + nameWell;
                listBox1.Items.Add(datName);
				datName = "X = " + String.Format("{0:F3}",xWell);
                listBox1.Items.Add(datName);
				datName = "Y = " + String.Format("{0:F3}",yWell);
                listBox1.Items.Add(datName);
				datName = "Z = " + String.Format("{0:F3}",zWell);
                listBox1.Items.Add(datName);
				datName = "Water level = " + String.Format("{0:F3}",subSoil);
                listBox1.Items.Add(datName);

                // One list line per layer: its code and its height to three decimals.
                if(kLayer > 0)
                    {
                    for(int i=1; i<=kLayer; i++)
                        {
						datName = "Layer's code   " + String.Format("{0}",mySub.nLayer[i]) + "    Height   " 
													+ String.Format("{0:F3}",mySub.hLayer[i]);
                        listBox1.Items.Add(datName);
                        }
                    }
                button7.Enabled = true;
				}
           
            // Finds the segment closest to the click, stores its code and indices in fileAdd,
            // opens ArchLayer, then stores the code in fileExter so FormLoad reloads in that mode.
            if(nControl == 120)         // Select line
				{
				int nExt = 0;
				// rr starts far above any real distance so the first valid candidate replaces it.
				i1 = i2 = 0;
				rr = 9.9999999E6;

				kDat = 0; ip = 0;

				for(int i=2; i<=kArchProf; i+=2)
					{
					ip++;
					nExt = mySub.nExter[i-1]; 
					x1 = mySub.xNode[i-1]; y1 = mySub.yNode[i-1];
					x2 = mySub.xNode[i];   y2 = mySub.yNode[i];

					// The Br1 checks and the nearest-segment update both write i1 and i2 during
					// the same scan, so whichever write comes last sets them.
					if(i1 == 0 && mySub.nameNode[i-1] == "Br1")
						{
						i1 = ip;
						}

					if(i1 > 0 && mySub.nameNode[i-1] == "Br1")
						{
						i2 = ip;
						}

                    // A segment counts only when DistPnt returns a positive iCond; its distance ss
                    // is then compared with the best so far.
                    BorderPointMerger.DistPnt(xSelect,ySelect,x1,y1,x2,y2,out ss,out iCond, out xCur,out yCur);

					if(iCond > 0 && rr > ss)
						{
						nProc = nExt;
						rr = ss; kDat = ip; i1 = i-1; i2 = i;
                        }
					}

				// fileAdd is recreated with four Int32 values in this order: nProc, kDat, i1, i2.
				// It is written before the modal dialog opens.
				if(File.Exists(mySub.fileAdd) == true)
					{
					File.Delete(mySub.fileAdd);
					}

                FileStream dFile = new FileStream(mySub.fileAdd,FileMode.CreateNew);
                BinaryWriter writer = new BinaryWriter((Stream)dFile);

                writer.Write(nProc);
                writer.Write(kDat);
                writer.Write(i1);
                writer.Write(i2);

                dFile.Close(); writer.Close();

                // ShowDialog blocks, so fileExter and the reload run only after the dialog closes.
                ArchLayer archLayer = new ArchLayer();
                archLayer.ShowDialog(this);

				// The picked segment's code becomes the first Int32 of fileExter, which FormLoad
				// reads next as nProcess.
				if(File.Exists(mySub.fileExter) == true)
					{
					File.Delete(mySub.fileExter);
					}

                FileStream eFile = new FileStream(mySub.fileExter,FileMode.CreateNew);
                BinaryWriter write = new BinaryWriter((Stream)eFile);

                write.Write(nProc);

                eFile.Close(); write.Close();

                // Reloads the data in the mode just written, then repaints.
                FormLoad();
                panel7.Invalidate();
                }

            // Builds the chain of segments joined end to start with the clicked one, shows it in
            // red, asks for confirmation, deletes it through DelArchProf, then rebuilds the
            // net-profile groups and reloads.
            if(nControl == 130)            // Select and remove line
				{
				rr = 9.9999999E6;

				// The nearest segment goes into slot 999 so the backward walk can fill the lower
				// slots before the chain is moved down to start at 1.
				kDat = 0; ip = 0; kSel = 999;

				// Saves the nearest segment's number in indPol and its start and end nodes in the
				// Add and Pik arrays.
				for(int i=2; i<=kArchProf; i+=2)
					{
					ip++;
					x1 = mySub.xNode[i-1]; y1 = mySub.yNode[i-1];
					x2 = mySub.xNode[i];   y2 = mySub.yNode[i];

                    BorderPointMerger.DistPnt(xSelect,ySelect,x1,y1,x2,y2,out ss,out iCond,out xCur,out yCur);

					if(iCond > 0 && rr > ss)
						{
						rr = ss; kDat = ip;
						mySub.indPol[kSel] = ip;
						mySub.nameAdd[kSel] = mySub.nameNode[i-1];
						mySub.xAdd[kSel] = mySub.xNode[i-1];
						mySub.yAdd[kSel] = mySub.yNode[i-1];
						mySub.namePik[kSel] = mySub.nameNode[i];
						mySub.xPik[kSel] = mySub.xNode[i];
						mySub.yPik[kSel] = mySub.yNode[i];
						}
					}

				// With no qualifying segment, the chain is emptied and nothing is removed.
				if(kDat == 0)
					{
					kSel = 0;
					return;
					}

				// Backward walk: a segment whose end node has the chain start's name and lies
				// within 0.003 of it goes into the next lower slot; the walk stops at the first
				// pass that finds none, or after kArchProf passes.
				for(int j=1; j<=kArchProf; j++)
					{
					kDat = 0; ip = 0;
					for(int i=2; i<=kArchProf; i+=2)
						{
						ip++;
						if(mySub.nameNode[i] == mySub.nameAdd[kSel])
							{
							dx = mySub.xNode[i] - mySub.xAdd[kSel];
							dy = mySub.yNode[i] - mySub.yAdd[kSel];
							ss = Math.Sqrt(dx * dx + dy * dy);

							if(ss < 0.003)
								{
								kDat++; kSel--;
								mySub.indPol[kSel] = ip;
								mySub.nameAdd[kSel] = mySub.nameNode[i-1];
								mySub.xAdd[kSel] = mySub.xNode[i-1];
								mySub.yAdd[kSel] = mySub.yNode[i-1];
								mySub.namePik[kSel] = mySub.nameNode[i];
								mySub.xPik[kSel] = mySub.xNode[i];
								mySub.yPik[kSel] = mySub.yNode[i];
								break;
								}
							}
						}
					if(kDat == 0)
						{
						break;
						}
					}

				// Moves slots kSel..999 down to 1..l. For A→B, B→C, C→D with B→C clicked, slot 999
				// holds B→C and slot 998 holds A→B, giving 1 = A→B and 2 = B→C.
				int l = 0;
				for(int i=kSel; i<=999; i++)
					{
					l++;
					mySub.indPol[l] = mySub.indPol[i];

					mySub.nameAdd[l] = mySub.nameAdd[i];
					mySub.xAdd[l] = mySub.xAdd[i];
					mySub.yAdd[l] = mySub.yAdd[i];

					mySub.namePik[l] = mySub.namePik[i];
					mySub.xPik[l] = mySub.xPik[i];
					mySub.yPik[l] = mySub.yPik[i];
					}

				kSel = l;

				// Forward walk: a segment whose start node matches the last entry's end node by
				// name and within 0.003 is appended; in the example C→D becomes entry 3.
				for(int j=1; j<=kArchProf; j++)
					{
					kDat = 0; ip = 0;
					for(int i=2; i<=kArchProf; i+=2)
						{
						ip++;
						if(mySub.nameNode[i-1] == mySub.namePik[kSel])
							{
							dx = mySub.xNode[i-1] - mySub.xPik[kSel];
							dy = mySub.yNode[i-1] - mySub.yPik[kSel];
							ss = Math.Sqrt(dx * dx + dy * dy);

							if(ss < 0.003)
								{
								kDat++; kSel++;
								mySub.indPol[kSel] = ip;
								mySub.nameAdd[kSel] = mySub.nameNode[i-1];
								mySub.xAdd[kSel] = mySub.xNode[i-1];
								mySub.yAdd[kSel] = mySub.yNode[i-1];
								mySub.namePik[kSel] = mySub.nameNode[i];
								mySub.xPik[kSel] = mySub.xNode[i];
								mySub.yPik[kSel] = mySub.yNode[i];
								break;
								}
							}
						}
					if(kDat == 0)
						{
						break;
						}
					}

				// Repaints so the red chain is visible while the question is shown; answering No
				// clears it.
				panel7.Invalidate();
				DialogResult a = MessageBox.Show("Do you really want to remove this line?","Archive update",
												 MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				
				if(a == DialogResult.No)
					{
					kSel = 0; panel7.Invalidate();
					return;
					}

				// Each chain entry's indPol is reset to the segment nearest its midpoint, and
				// keeps its earlier value if no segment qualifies.
				for(int i=1; i<=kSel; i++)
					{	
					xSelect = 0.5 * (mySub.xAdd[i] + mySub.xPik[i]);
					ySelect = 0.5 * (mySub.yAdd[i] + mySub.yPik[i]);

					rr = 9.9999999E6;
					kDat = 0; ip = 0;
					for(int j=2; j<=kArchProf; j+=2)
						{
						ip++;
						x1 = mySub.xNode[j-1]; y1 = mySub.yNode[j-1];
						x2 = mySub.xNode[j];   y2 = mySub.yNode[j];
                        BorderPointMerger.DistPnt(xSelect,ySelect,x1,y1,x2,y2,out ss,out iCond,out xCur,out yCur);
						if(iCond > 0 && rr > ss)
							{
							rr = ss; kDat = ip;
							}
						}
					if(kDat > 0)
						{
						mySub.indPol[i] = kDat;
						}
					}

                // Removes the chain's segments by indPol, then reloads the nodes so the following
                // scan sees the updated data.
                mySub.DelArchProf(mySub.fArchLayer,mySub.fileAdd,kSel,mySub.indPol,mySub.nWork1,mySub.xWork1,mySub.yWork1, 
								  mySub.nDop1,mySub.nDop2,mySub.xWork2,mySub.yWork2);
				
                mySub.LoadArchLayer(mySub.fArchLayer,mySub.nWork1,mySub.xWork1,mySub.yWork1,mySub.nDop1,mySub.nDop2,
									mySub.xWork2,mySub.yWork2,out kArchProf,mySub.nameNode,mySub.xNode,mySub.yNode,mySub.nExter);

                // Each remaining segment that starts at a node named Br1 becomes a two-point
                // group, its names in sWork1/sWork2 and its points in DopX/DopY.
                kGeoLine = 0; l = 0;
                for(int i=2; i<=kArchProf; i+=2)
                    {
                    if(mySub.nameNode[i-1] == "Br1")
                        {
                        l++;
                        mySub.sWork1[l] = mySub.nameNode[i-1];
                        mySub.sWork2[l] = mySub.nameNode[i-1];
                        mySub.DopX[l]   = mySub.xNode[i-1];
                        mySub.DopY[l]   = mySub.yNode[i-1];
                        l++;
                        mySub.sWork1[l] = mySub.nameNode[i];
                        mySub.sWork2[l] = mySub.nameNode[i];
                        mySub.DopX[l]   = mySub.xNode[i];
                        mySub.DopY[l]   = mySub.yNode[i];
                        kGeoLine++;
                        mySub.nDop3[kGeoLine] = 2;
                        }
                    }

                // Ranges are cumulative: nDop1[i] is one past the previous end and nDop2[i] adds
                // nDop3[i]; three groups give (1,2), (3,4), (5,6). With no groups, KeepLoadNet is
                // not called.
                if(kGeoLine > 0)
                    {
                    mySub.nDop1[1] = 1;
                    mySub.nDop2[1] = mySub.nDop3[1];
                    if(kGeoLine > 1)
                        {
                        for(int i=2; i<=kGeoLine; i++)
                            {
                            mySub.nDop1[i] = mySub.nDop2[i-1] + 1;
                            mySub.nDop2[i] = mySub.nDop2[i-1] + mySub.nDop3[i];
                            }
                        }
                    mySub.KeepLoadNet(1,mySub.fNetProfile,ref azLine,ref distLine,ref kGeoLine,mySub.nDop1,mySub.nDop2,
                                      mySub.sWork1,mySub.sWork2,mySub.DopX,mySub.DopY);
                    }

                // FormLoad rebuilds DopX/DopY as node markers, replacing the group points stored
                // just above.
                FormLoad();
                kSel = 0; panel7.Invalidate();
				}
			}
        /// <summary>
        /// Shows the cursor position, updates the box-select frame, and pans the view live while a
        /// Move drag is in progress.
        /// </summary>
        private void panel7_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
            {
			// xCur/yCur are refreshed on every move, and MouseUp relies on them as the release
			// point.
			BorderPointMerger.WINtoXY(e.X,e.Y,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xCur,out yCur);

			// Without an archive file the status bar shows pixel positions; with one it shows
			// geographic coordinates to three decimals.
			if(File.Exists(mySub.fArchive) == false)
				{
				panel2.Text = String.Format("{0}",e.X);
				panel4.Text = String.Format("{0}",e.Y);
				}

			if(File.Exists(mySub.fArchive) == true)
				{   
				panel2.Text = String.Format("{0:F3}",xCur);
				panel4.Text = String.Format("{0:F3}",yCur);
				}

            // Erases the old frame, takes the new end point, then draws the frame again.
            if(nControl == 10 && e.Button == MouseButtons.Left && isDrag == true)
                {
                ControlPaint.DrawReversibleFrame(theRectangle, this.BackColor,
                              System.Windows.Forms.FrameStyle.Dashed);

                endPoint = this.PointToScreen(new Point(e.X, e.Y));

                // The frame changes only while the pointer is more than 15 pixels inside the left
                // and top edges and less than 10 pixels past the panel size; outside those bounds
                // the previous frame is redrawn unchanged.
                if((e.X > 15 && e.X < pixWid + 10) && (e.Y > 15 && e.Y < pixHei + 10))
                    {
                    int iWidth  = endPoint.X - startPoint.X;
                    int iHeight1 = endPoint.Y - startPoint.Y;
                    
                    theRectangle = new Rectangle(startPoint.X, startPoint.Y,iWidth, iHeight1);
                    }
                ControlPaint.DrawReversibleFrame(theRectangle, this.BackColor,
                              System.Windows.Forms.FrameStyle.Dashed);
                }

            // Move drag: converts the press pixel and the current pixel to geographic units and
            // shifts the committed view by their difference.
            if(nControl == 40)            // Move
                {
				kDat = 0;
                if(e.Button == MouseButtons.Left)
                    {
                    double xStart = 0, yStart = 0, xMove = 0, yMove = 0;
                    double dxMove = 0, dyMove = 0;

                    x2Box = e.X;
                    y2Box = e.Y;

                    BorderPointMerger.WINtoXY(x1Box,y1Box,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xStart,out yStart);
                    BorderPointMerger.WINtoXY(x2Box,y2Box,scaleToGeo,xBegX,yBegY,xBegWin,yBegWin,out xMove,out yMove);

                    // The view moves opposite to the drag, so dragging 50 units right lowers xaCur
                    // and xbCur by 50 and the content follows the pointer.
                    dxMove = xMove - xStart;
                    dyMove = yMove - yStart;

                    xaCur = xminCur - dxMove;
                    yaCur = yminCur - dyMove;
                    xbCur = xmaxCur - dxMove;
                    ybCur = ymaxCur - dyMove;

                    // Each move refits the transform and repaints; MouseUp then copies
                    // xaCur..ybCur into the current view.
                    BorderPointMerger.CoorWin(xaCur,yaCur,xbCur,ybCur,iWidth,iHeight,out scaleToWin,out scaleToGeo,out xBegX,out yBegY,out xEndX,out yEndY,
                                   out xBegWin,out yBegWin,out xEndWin,out yEndWin,out iCond);

                    if(iCond < 0)
                        {
                        iGraphic = 1;
                        }

                    panel7.Invalidate();
                    }
                }
			}

        /// <summary>
        /// This button and the next three only set the mode; the actions happen in the mouse
        /// handlers.
        /// </summary>
        private void SelectBox_Click(object sender, System.EventArgs e)
            {
            nControl = 10;
            }

        private void ZoomIn_Click(object sender, System.EventArgs e)
            {
            nControl = 20;
            }

        private void ZoomOut_Click(object sender, System.EventArgs e)
            {
            nControl = 30;
            }

        private void Move_Click(object sender, System.EventArgs e)
            {
            nControl = 40;
            }

        /// <summary>
        /// Starts a new well pick with an empty list and no pending press.
        /// </summary>
        private void WellSelect_Click(object sender, System.EventArgs e)
            {
            nControl = 110;
			kDat = 0;
            listBox1.Items.Clear();
            }

        /// <summary>
        /// After confirmation, removes the well at the last picked xSelect point with ArchWellDell
        /// mode 2, then reloads.
        /// </summary>
        private void WellDelete_Click(object sender, System.EventArgs e)
            {
            DialogResult a = MessageBox.Show("Do you really want to remove this well ?","Archive forming",
                                              MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if(a == DialogResult.No)
                {
                return;
                }

            mySub.ArchWellDell(2,mySub.fArchive,mySub.fileAdd,xSelect,ySelect,mySub.nWork,mySub.pWork,ref nRecord,
                               out nameWell,out xWell,out yWell,
                               out zWell,out subSoil, out kLayer, mySub.nLayer, mySub.hLayer);

			// Sets nProcess to 60 and writes it as the only Int32 in fileAdd; when fileExter
			// exists, FormLoad then replaces nProcess with the value read from it.
			nProcess = 60;
			if(File.Exists(mySub.fileAdd) == true)
				{
				File.Delete(mySub.fileAdd);
				}

            FileStream dFile = new FileStream(mySub.fileAdd,FileMode.CreateNew);
            BinaryWriter writer = new BinaryWriter((Stream)dFile);

            writer.Write(nProcess);

            dFile.Close(); writer.Close();

			// The well count and extent are recomputed, and delete is disabled until another well
			// is picked.
			FormLoad();

			button7.Enabled = false;
            panel7.Invalidate();
            }
        
        /// <summary>
        /// Both line modes clear the pick point and the pending-press counter before the next
        /// click.
        /// </summary>
        private void SelectLine_Click(object sender, System.EventArgs e)
            {
            nControl = 120;
			xSelect = ySelect = 0;
			kDat = 0;
            }

        private void LineDelete_Click(object sender, System.EventArgs e)
            {
            nControl = 130;
			xSelect = ySelect = 0;
			kDat = 0;
            }

	/// <summary>
	/// Writes every archived well to fWell.asc under comPath as plain text, one block per well.
	/// </summary>
	private void CreateFile_Click(object sender, System.EventArgs e)
		{
		int nRec = 0;
		String datString = "";

		datName = "";
		// The first load only supplies the well count and the listWell names used to load each
		// well.
		mySub.ArchiveLoad(mySub.fArchive,datName,out kWell,mySub.listWell,mySub.xHole,mySub.yHole,mySub.zHole,mySub.pWork,
							 out nameWell,out xWell,out yWell,out zWell,out subSoil,
							 out kLayer,mySub.nLayer,mySub.hLayer);
		if(kWell == 0)
			{
			return;
			}

		datString = "";
		// An existing file is deleted first, so the writer opened in append mode starts from an
		// empty file.
		String fileName = mySub.comPath + "fWell.asc";
        String asciiFile = fileName;

		if(File.Exists(asciiFile) == true)
			{
			File.Delete(asciiFile);
			}

        // Encoding.ASCII turns any character outside ASCII, for example in a well name, into a
        // question mark.
        StreamWriter file1 = new StreamWriter(asciiFile,true, Encoding.ASCII);
        
 		// Shows the output path so the user can find the file.
 		label1.Text = asciiFile;

		// Each block is the name with X and Y, then Z with the water level, one line per layer
		// with code and height, and a closing 0; a well with two layers gives five lines. The
		// {0:F3} format uses the current culture's decimal separator.
		for(int i=1; i<=kWell; i++)
			{
			datName = mySub.listWell[i];

			mySub.ArchiveLoad(mySub.fArchive,datName,out nRec,mySub.listWell,mySub.xHole,mySub.yHole,mySub.zHole,mySub.pWork,
							 out nameWell,out xWell,out yWell,out zWell,out subSoil,
							 out kLayer,mySub.nLayer,mySub.hLayer);

			datString = nameWell + "   " + String.Format("{0:F3}",xWell) + "   " + String.Format("{0:F3}",yWell);
            file1.WriteLine(datString);

			datString = String.Format("{0:F3}",zWell) + "   " + String.Format("{0:F3}",subSoil);
			file1.WriteLine(datString);

			for(int k=1; k<=kLayer; k++)
				{
				datString = String.Format("{0}",mySub.nLayer[k]) + "   " + String.Format("{0:F3}",mySub.hLayer[k]);
                file1.WriteLine(datString);
				}

			datString = "0";
            file1.WriteLine(datString);
			}
        // Closing the writer flushes the remaining text to disk.
        file1.Close();
		}
	}
}
