/*
 * A dialog that shows one archived geological section. The constructor lays out the controls and
 * status bar and then runs FormLoad. FormLoad reads the section number kDat from mySub.fileAdd and
 * has SelArchProf load that section into mySub's work arrays. It lists the wells and layer codes
 * in the list box, then fits the section's extent into the panel with CoorWin. The panel's Paint
 * handler draws from the same mySub arrays and the scale and origin kept in fields. MouseMove
 * turns the cursor position back into section coordinates for the status bar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;


namespace MyProfile
{
    // One archived section, picked in Archives ("Select line"): Archives writes fileAdd
    // (Int32 nProc, kDat, i1, i2) and opens this form, which shows section kDat of fArchLayer.
    public class ArchLayer : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.ListBox listBox1;

        /// <summary>
        /// Window size in pixels handed to CoorWin; set once from panel7's size and not updated
        /// when the form changes.
        /// </summary>
        private int iWidth, iHeight;
        private int pixWid, pixHei;

        /// <summary>
        /// Bounding box of the section's points in section units, found in FormLoad.
        /// </summary>
        private double xmin, ymin, xmax, ymax;
        private double xBegX, yBegY, xEndX, yEndY;
        /// <summary>
        /// scaleToWin maps section units to pixels for drawing; scaleToGeo maps pixels back for the
        /// mouse readout.
        /// </summary>
        private double scaleToWin, scaleToGeo;
        private int xBegWin, yBegWin, xEndWin, yEndWin;

        /// <summary>
        /// iGraphic stays 0 unless CoorWin reports a negative iCond; any positive value makes Paint
        /// draw nothing.
        /// </summary>
        private int iCond, iGraphic;

        int nProc, kDat, i1, i2;
        int kPoly, nProcess, kProfSymb, hSymbProf;
        string sWell1, sWell2;
        double xWell1, yWell1, zWell1, wWell1, xWell2, yWell2, zWell2, wWell2;
        double xCur, yCur;

        private StatusBar statusBar1 = new StatusBar();
        private StatusBarPanel panel1 = new StatusBarPanel();
        private StatusBarPanel panel2 = new StatusBarPanel();
        private StatusBarPanel panel3 = new StatusBarPanel();

        /// <summary>
        /// Shared state: SelArchProf fills this object's work arrays in FormLoad, and panel7_Paint
        /// later reads the same arrays, so they must not be changed in between.
        /// </summary>
        MyClass mySub = new MyClass();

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
            this.panel7 = new System.Windows.Forms.Panel();
            this.listBox1 = new System.Windows.Forms.ListBox();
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
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(703, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(304, 251);
            this.listBox1.TabIndex = 2;
            // 
            // ArchLayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(1019, 697);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArchLayer";
            this.Text = "Archived section";
            this.ResumeLayout(false);
            }

        public ArchLayer()
            {
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;

            // Read after InitializeComponent, which gives panel7 its 680 x 641 size.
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
            BorderPointMerger.SetColour(mySub.brColor, mySub.pnColor);

            mySub.ProfSymbolLoad(ref kProfSymb, mySub.fsymbProf, out hSymbProf);

            // With no fileAdd, kPoly stays 0, so the list stays empty and Paint returns at once.
            if (File.Exists(mySub.fileAdd) == false)
                {
                return;
                }

            FileStream dFile = new FileStream(mySub.fileAdd, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(dFile);

            // The four Int32 values must be read in the order Archives writes them; only kDat is
            // used to pick the section.
            nProc = reader.ReadInt32();
            kDat = reader.ReadInt32();
            i1 = reader.ReadInt32();
            i2 = reader.ReadInt32();

            dFile.Close(); reader.Close();

            // Fills kPoly and the work arrays, and returns both wells' names, coordinates, heights
            // and water levels for the list below.
            mySub.SelArchProf(mySub.fArchLayer, kDat, mySub.nWork1, mySub.xWork1, mySub.yWork1, mySub.nDop1, mySub.nDop2,
                              mySub.xWork2, mySub.yWork2, out kPoly, out sWell1, out xWell1, out yWell1, out zWell1, out wWell1,
                              out sWell2, out xWell2, out yWell2, out zWell2, out wWell2, out nProcess);

            listBox1.Items.Clear();
            listBox1.Items.Add("Section " + String.Format("{0}", kDat) + "   task " + String.Format("{0}", nProcess));
            listBox1.Items.Add("Well 1: " + sWell1 + "  X = " + String.Format("{0:F3}", xWell1) + "  Y = " + String.Format("{0:F3}", yWell1));
            listBox1.Items.Add("         Z = " + String.Format("{0:F3}", zWell1) + "  Water level = " + String.Format("{0:F3}", wWell1));
            listBox1.Items.Add("Well 2: " + sWell2 + "  X = " + String.Format("{0:F3}", xWell2) + "  Y = " + String.Format("{0:F3}", yWell2));
            listBox1.Items.Add("         Z = " + String.Format("{0:F3}", zWell2) + "  Water level = " + String.Format("{0:F3}", wWell2));
            listBox1.Items.Add("Layers = " + String.Format("{0}", kPoly));
            for (int i = 1; i <= kPoly; i++)
                {
                listBox1.Items.Add("Layer's code   " + String.Format("{0}", mySub.nWork1[i]));
                }

            panel1.Text = sWell1 + " - " + sWell2;

            // With no layers the text list is still shown, but there is nothing to scale or draw.
            if (kPoly == 0)
                {
                return;
                }

            // These start values are replaced by the first point that lies inside plus or minus
            // 9.9999999E6.
            xmin = 9.9999999E6;
            ymin = 9.9999999E6;
            xmax = -9.9999999E6;
            ymax = -9.9999999E6;

            // Scans every point from the first index of layer 1 (nDop1[1]) to the last index of
            // layer kPoly (nDop2[kPoly]) in xWork2/yWork2.
            for (int i = mySub.nDop1[1]; i <= mySub.nDop2[kPoly]; i++)
                {
                if (mySub.xWork2[i] < xmin) xmin = mySub.xWork2[i];
                if (mySub.yWork2[i] < ymin) ymin = mySub.yWork2[i];
                if (mySub.xWork2[i] > xmax) xmax = mySub.xWork2[i];
                if (mySub.yWork2[i] > ymax) ymax = mySub.yWork2[i];
                }

            // Fits the bounding box into the panel and returns both scales and the origin pairs
            // that Paint and MouseMove use.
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

        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            // This also covers the case where FormLoad returned early, since kPoly is then still
            // 0.
            if (kPoly == 0 || iGraphic > 0)
                {
                return;
                }

            mySub.DrawProfilGeo(e, 2, kPoly, mySub.nWork1, mySub.xWork1, mySub.yWork1, mySub.nDop1, mySub.nDop2,
                                mySub.xWork2, mySub.yWork2, kProfSymb, mySub.sProfSymb, mySub.nprSign2, mySub.nprItem,
                                mySub.nprBackCol, scaleToWin, xBegX, yBegY, xBegWin, yBegWin, mySub.brColor, mySub.pnColor,
                                mySub.xAdd, mySub.yAdd);
            }

        private void panel7_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
            {
            // Uses the origin and scaleToGeo from CoorWin. If FormLoad stopped before CoorWin,
            // these are all 0 and the readout shows 0.000.
            BorderPointMerger.WINtoXY(e.X, e.Y, scaleToGeo, xBegX, yBegY, xBegWin, yBegWin, out xCur, out yCur);
            panel2.Text = String.Format("{0:F3}", xCur);
            panel3.Text = String.Format("{0:F3}", yCur);
            }
    }
}
