/*
 * Print_DrawText draws a string on a printed page in bold Arial of size hText, with the brush
 * brColor[mColor].
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
		public static void Print_DrawText(System.Drawing.Printing.PrintPageEventArgs e, string sText, int hText, int ixh, int iyh, int mColor, System.Drawing.SolidBrush[] brColor)
		{
			if (sText == "")
			{
				return;
			}
			// Colour index 0 becomes 1. Empty text or a size below 5 prints nothing.
			if (mColor == 0)
			{
				mColor = 1;
			}
			if (hText < 5)
			{
				return;
			}
			System.Drawing.Graphics graphics = e.Graphics;
			System.Drawing.Font font = new System.Drawing.Font("Arial", (float)hText, System.Drawing.FontStyle.Bold);
			System.Drawing.SolidBrush brush = brColor[mColor];
			graphics.DrawString(sText, font, brush, (float)ixh, (float)iyh);
			font.Dispose();
		}

    }
}
