/*
 * A dialog that shows the section symbol library as a grid of numbered cells, each with its
 * background swatch and fill pattern. The constructor loads the library from fsymbProf into its
 * own MyClass instance; the description button replaces it with the built-in codes and repaints,
 * and the keep button writes it back to fsymbProf. On every paint panel7 rebuilds the cell layout
 * with RectProfSign and draws it with SymbProfDraw, using this form's kProfSymb and hSymbProf.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;


namespace MyProfile
{
    // The section symbol library (fsymbProf, brsymb.crs): shown, made from the description, kept.
    public class ProfSymbols : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Panel panel7;

        internal int kProfSymb, hSymbProf;

        internal MyClass mySub = new MyClass();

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
            this.panel7 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Black;
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(400, 430);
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
            this.button2.Location = new System.Drawing.Point(12, 430);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(140, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "Default description";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.Description_Click);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Location = new System.Drawing.Point(160, 430);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(120, 23);
            this.button3.TabIndex = 2;
            this.button3.Text = "Keep library";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new System.EventHandler(this.Keep_Click);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel7.Location = new System.Drawing.Point(12, 12);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(475, 405);
            this.panel7.TabIndex = 3;
            this.panel7.Paint += new System.Windows.Forms.PaintEventHandler(this.panel7_Paint);
            // 
            // ProfSymbols
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(500, 465);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfSymbols";
            this.Text = "Section symbols";
            this.ResumeLayout(false);
            }

        public ProfSymbols()
            {
            InitializeComponent();

            mySub.FilePath();
            BorderPointMerger.SetColour(mySub.brColor, mySub.pnColor);

            // ProfSymbolLoad sets kProfSymb and hSymbProf from fsymbProf; coordinates are adjusted
            // only when at least one symbol was read.
            mySub.ProfSymbolLoad(ref kProfSymb, mySub.fsymbProf, out hSymbProf);
            if (kProfSymb > 0)
                {
                mySub.ChangeProfCoord(hSymbProf, hSymbProf, kProfSymb, ref mySub.xprSign1, ref mySub.yprSign1, ref mySub.xprSymb,
                                      ref mySub.yprSymb, ref mySub.xprItem, ref mySub.yprItem, ref mySub.xprDescr,
                                      ref mySub.yprDescr, ref mySub.xprSign2, ref mySub.yprSign2);
                }
            }

        private void Exit_Click(object sender, System.EventArgs e)
            {
            Close();
            }

        // the five water codes 95-99 that the code knows, placed one under the other
        internal void Description()
            {
            hSymbProf = 20;
            mySub.ProfDescription(out kProfSymb, mySub.sProfSymb, mySub.nprSign1, mySub.nprItem, mySub.nprSign2, mySub.nprBackCol,
                                  mySub.nprTxtCol, mySub.hprFont, mySub.sprInscr, mySub.kOneProf);
            mySub.ProfSymbCoord(hSymbProf, hSymbProf, kProfSymb, ref mySub.xprSign1, ref mySub.yprSign1, ref mySub.xprSymb,
                                ref mySub.yprSymb, ref mySub.xprItem, ref mySub.yprItem, ref mySub.xprDescr,
                                ref mySub.yprDescr, ref mySub.xprSign2, ref mySub.yprSign2);
            }

        private void Description_Click(object sender, System.EventArgs e)
            {
            Description();
            panel7.Invalidate();
            }

        private void Keep_Click(object sender, System.EventArgs e)
            {
            // Nothing is written when the library is empty or pathSymbol is blank; after a write
            // the title names the file used.
            if (kProfSymb == 0 || mySub.pathSymbol == "")
                {
                return;
                }
            mySub.ProfSymbolKeep(kProfSymb, mySub.fsymbProf, hSymbProf);
            Text = "Section symbols - " + mySub.fsymbProf;
            }

        // the library as a legend: cells of RectProfSign drawn by SymbProfDraw (number-code, background colour, item)
        private void panel7_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
            {
            // With no symbols nothing is drawn, which also keeps RectProfSign from running with a
            // count of 0.
            if (kProfSymb == 0)
                {
                return;
                }
            int kRect, idx, idy;
            // Room for 399 cells and 9609 pattern points at 1-based indices, so kProfSymb must
            // stay below 400.
            int[] nRect = new int[400], ixp = new int[9610], iyp = new int[9610], nColItem = new int[9610];
            double[] xRect = new double[400], yRect = new double[400];
            mySub.RectProfSign(panel7.Width, panel7.Height, kProfSymb, hSymbProf, out kRect, nRect, xRect, yRect, out idx, out idy);
            mySub.SymbProfDraw(e, mySub.fitemProf, kRect, nRect, xRect, yRect, idx, idy, kProfSymb, mySub.nprSign2,
                               mySub.nprBackCol, mySub.nprItem, mySub.kOneProf, ixp, iyp, nColItem, mySub.brColor, mySub.pnColor);
            }
    }
}
