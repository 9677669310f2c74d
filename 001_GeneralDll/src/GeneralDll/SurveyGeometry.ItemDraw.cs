/*
 * Renders survey plan items and point labels onto a WinForms paint surface, asks the user for a
 * radius or distance through a small modal dialog, and builds a regular grid of points over a set
 * of vertices with optional heights. The drawing methods share one pattern: world coordinates go
 * through XYtoWIN into window pixels, and a result of (0,0) means the item is skipped. Symbol
 * directions are measured in window space by projecting two probe points and taking Atan2 of their
 * pixel difference. Every method that walks arrays first passes them through the intArray,
 * doubleArray or stringArray helpers with a shared iDim counter starting at 999999, and stops with
 * a message box when the requested count exceeds it. Brushes and pens come from caller-owned
 * arrays indexed by colour code, and AllItemDraw changes the Width of those shared pens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Draws kitDraw symbols, one per loop index i starting at 1. The symbol type (nitLine),
        /// anchor mode (itLoc), colour index (itColor) and text (scrLine) are looked up through j =
        /// indexLine[i], while position and azimuth are read directly at i from xit, yit and azim,
        /// so the two groups of arrays are addressed differently. Each symbol type has its own if
        /// block; the blocks test distinct values, so at most one runs per item, and types outside
        /// 1..11 draw nothing.
        /// </summary>
        public static void AllItemDraw(PaintEventArgs e, int kitDraw, ref int[] indexLine,
        ref double[] xit, ref double[] yit, ref double[] azim, int[] nitLine, int[] itLoc,
        int[] itColor, string[] scrLine, double scaleWin, double xBegX, double yBegY,
        int xBegWin, int yBegWin, SolidBrush[] brColor, Pen[] pnColor)
        {
            Graphics g = e.Graphics;
            int j = 0;
            int iLine, iCode, hx, x, y, X2, Y2, xNew, yNew;
            int nLine, hp, xx, yy, xx2, yy2, cd, uu, ww;
            // k = 22 replaces hx as the probe length for types 8 and 9, and is the arrow size
            // passed to DrawArrow for types 9 and 10.
            int k = 22;
            double Phi = 0, Phi2 = 0;
            double x1, y1, x2, y2;
            string str = "";
            // pi is the truncated 3.1415926 rather than Math.PI, and every wrap test against 2*pi
            // below uses this value.
            double pi = 3.1415926;

            xNew = yNew = nLine = hp = xx = yy = xx2 = yy2 = x = y = 0;

            Phi = Phi2 = x2 = x1 = y2 = y1 = 0;
            double dx, dy;

            // iDim starts high and is handed by ref through every array helper below; the value it
            // ends with is the limit kitDraw is checked against.
            int iDim = 999999;

            intArray(indexLine, ref iDim);

            doubleArray(xit, ref iDim);
            doubleArray(yit, ref iDim);
            doubleArray(azim, ref iDim);

            intArray(nitLine, ref iDim);
            intArray(itLoc, ref iDim);
            intArray(itColor, ref iDim);

            stringArray(scrLine, ref iDim);
            // When more items are requested than that limit, nothing is drawn and only a message
            // box is shown.
            if (kitDraw > iDim)
            {
                MessageBox.Show("Index array AllItemDraw");
                return;
            }

            for (int i = 1; i <= kitDraw; i++)
            {
                j = indexLine[i];

                iLine = nitLine[j];
                iCode = itLoc[j];
                cd = itColor[j];
                str = scrLine[j];

                // Symbol size in pixels per type: 8 for types 1, 3, 4, 6 and 7, 7 for type 2, 5
                // for type 11, and 10 for every other type, which covers 5, 8, 9 and 10.
                hx = 10;

                if (iLine == 1 || iLine == 3)
                    hx = 8;

                if (iLine == 4 || iLine == 6 || iLine == 7)
                    hx = 8;

                if (iLine == 2)
                    hx = 7;

                if (iLine == 11)

                    hx = 5;

                // cd indexes both colour arrays, so every itColor value must be a valid index into
                // brColor and pnColor.
                SolidBrush brLine = brColor[cd];
                Pen pnLine = pnColor[cd];

                // Anchor pixel of the item; a (0,0) result from XYtoWIN is treated as not drawable
                // and the whole item is skipped.
                XYtoWIN(xit[i], yit[i], scaleWin, xBegX, yBegY, xBegWin, yBegWin, out x, out y);
                if (x == 0 && y == 0)
                    continue;

                // Anchor modes 1 and 3 shift the anchor sideways from the item's azimuth before
                // any symbol is drawn; all other modes keep the anchor on the point itself.
                if (iCode == 1 || iCode == 3)
                {
                    Phi = azim[i] + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;
                    // Two probe points 0.5*hx either side of the point in world units; only their
                    // direction on screen is used, so whatever scaling and axis orientation
                    // XYtoWIN applies is folded into the angle.
                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);

                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);


                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;
                    // Screen angle of the perpendicular, normalised to [0, 2pi). If both probes
                    // round to the same pixel, Atan2(0,0) returns 0 and the shift falls along the
                    // positive window x axis.
                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;

                    // Both candidate anchors lie 0.6*hx pixels from the original one; for hx = 8
                    // and Phi = 0 the offset is 4.8, which Convert.ToInt32 rounds to 5, so X2 = x
                    // + 5 and xx2 = x - 5.
                    X2 = x + Convert.ToInt32(0.6 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.6 * hx * Math.Sin(Phi));
                    xx2 = x - Convert.ToInt32(0.6 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.6 * hx * Math.Sin(Phi));

                    // Mode 1 takes the side toward the first probe, mode 3 the opposite side; x
                    // and y are replaced, so every symbol drawn below uses the shifted anchor.
                    if (iCode == 1)
                    {
                        x = X2;
                        y = Y2;
                    }

                    if (iCode == 3)
                    {
                        x = xx2;
                        y = yy2;
                    }
                }

                if (iLine == 1)
                {
                    // Type 1 is text: the angle from RadGrad is mirrored to 360 - a before RotText
                    // draws str at the anchor with size hx.
                    int a = RadGrad(azim[i]);
                    a = 360 - a;
                    RotText(e, str, x, y, hx, a, brLine, 1);
                }

                if (iLine == 2)
                {
                    // Type 2 is a filled circle of diameter hx. Phi = 5pi/4 has cos and sin of
                    // about -0.707, giving the ellipse's top-left corner; for hx = 7 the offset is
                    // 5 * -0.707 = -3.54, rounded to -4, so the box spans x-4 to x+3.
                    Phi = pi + 0.25 * pi;

                    xNew = x + Convert.ToInt32((hx - 2) * Math.Cos(Phi));
                    yNew = y + Convert.ToInt32((hx - 2) * Math.Sin(Phi));

                    g.FillEllipse(brLine, xNew, yNew, hx, hx);
                }

                // Type 3 is an X-shaped cross of two hx-long lines, turned 45 degrees from the
                // azimuth.
                if (iLine == 3)
                {
                    // Width is set on the shared pen taken from pnColor and stays changed after
                    // this call, both for later items and for the caller.
                    pnLine.Width = 1;
                    Phi = azim[i] + 0.25 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;
                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);

                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);


                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;
                    // First arm: endpoints 0.5*hx pixels either side of the anchor along the
                    // screen angle, which is 4 pixels each way for hx = 8.
                    X2 = x + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx2 = x - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    g.DrawLine(pnLine, X2, Y2, xx2, yy2);

                    // Second arm at a right angle to the first, with the same half length.
                    Phi = Phi + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;
                    X2 = x + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx2 = x - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    g.DrawLine(pnLine, X2, Y2, xx2, yy2);

                }
                // Type 4 places a short tick across each end of an undrawn bar of length hx that
                // lies perpendicular to the azimuth, then joins the tick ends with one diagonal.
                if (iLine == 4)
                {
                    pnLine.Width = 1;
                    Phi = azim[i] + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;
                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);
                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);
                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;
                    X2 = x + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx2 = x - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    // Ticks run along Phi2, a quarter turn from the bar, 0.25*hx either side of
                    // each bar end; hx = 8 gives 2 pixels each way.
                    Phi2 = Phi + 0.5 * pi;
                    if (Phi2 >= 2 * pi)
                        Phi2 = Phi2 - 2 * pi;
                    xNew = X2 + Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    yNew = Y2 + Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    xx = X2 - Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    yy = Y2 - Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    g.DrawLine(pnLine, xNew, yNew, xx, yy);

                    // nLine and hp are reused here as coordinate scratch for the plus end of the
                    // second tick.
                    nLine = xx2 + Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    hp = yy2 + Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    xx = xx2 - Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    yy = yy2 - Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    g.DrawLine(pnLine, xx, yy, nLine, hp);

                    // xx and yy now hold the minus end of the second tick, so this line runs
                    // diagonally from the plus end of the first tick to the minus end of the
                    // second; the bar between X2,Y2 and xx2,yy2 itself is never drawn.
                    g.DrawLine(pnLine, xNew, yNew, xx, yy);

                }
                // Type 5 is one 3-pixel-wide bar of length hx (10), perpendicular to the azimuth
                // and centred on the anchor.
                if (iLine == 5)
                {
                    pnLine.Width = 3;
                    Phi = azim[i] + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;

                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);
                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);
                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;
                    X2 = x + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));
                    xx2 = x - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));
                    g.DrawLine(pnLine, X2, Y2, xx2, yy2);

                }
                // Type 6 is two parallel bars of length hx laid across the azimuth; Phi is used
                // only in cos and sin here, so it is not wrapped.
                if (iLine == 6)
                {
                    pnLine.Width = 1;
                    Phi = azim[i];

                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);
                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);
                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi2 = Math.Atan2(dy, dx);
                    if (Phi2 < 0)
                        Phi2 = Phi2 + 2 * pi;
                    // The bar centres sit 0.2*hx either side of the anchor along the azimuth's
                    // screen direction; hx = 8 gives 1.6, rounded to 2 pixels.
                    X2 = x + Convert.ToInt32(0.2 * hx * Math.Cos(Phi2));
                    Y2 = y + Convert.ToInt32(0.2 * hx * Math.Sin(Phi2));

                    xx2 = x - Convert.ToInt32(0.2 * hx * Math.Cos(Phi2));
                    yy2 = y - Convert.ToInt32(0.2 * hx * Math.Sin(Phi2));

                    // Each bar runs a quarter turn from that direction, 0.5*hx either way from its
                    // centre.
                    Phi = Phi2 + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;

                    xNew = X2 + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yNew = Y2 + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx = X2 - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy = Y2 - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    g.DrawLine(pnLine, xNew, yNew, xx, yy);

                    xNew = xx2 + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yNew = yy2 + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx = xx2 - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy = yy2 - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    g.DrawLine(pnLine, xNew, yNew, xx, yy);
                }
                // Type 7 uses the same end ticks as type 4 but joins them with two crossing
                // diagonals instead of one.
                if (iLine == 7)
                {
                    pnLine.Width = 1;
                    Phi = azim[i] + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;
                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);
                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);
                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;
                    X2 = x + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx2 = x - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    Phi2 = Phi + 0.5 * pi;
                    if (Phi2 >= 2 * pi)
                        Phi2 = Phi2 - 2 * pi;
                    xNew = X2 + Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    yNew = Y2 + Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    xx = X2 - Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    yy = Y2 - Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    g.DrawLine(pnLine, xNew, yNew, xx, yy);

                    // uu and ww keep the minus end of the first tick before xx and yy are
                    // overwritten for the second tick.
                    uu = xx;
                    ww = yy;

                    nLine = xx2 + Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    hp = yy2 + Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    xx = xx2 - Convert.ToInt32(0.25 * hx * Math.Cos(Phi2));
                    yy = yy2 - Convert.ToInt32(0.25 * hx * Math.Sin(Phi2));

                    g.DrawLine(pnLine, xx, yy, nLine, hp);

                    // The two diagonals cross: first-tick plus end to second-tick minus end, and
                    // second-tick plus end to first-tick minus end.
                    g.DrawLine(pnLine, xNew, yNew, xx, yy);
                    g.DrawLine(pnLine, nLine, hp, uu, ww);
                }
                // Type 8 is a 4-pixel-wide line along the azimuth rather than across it.
                if (iLine == 8)
                {
                    pnLine.Width = 4;
                    Phi = azim[i];

                    // Probes use k (22) for the world offset, but the drawn line uses hx (10), so
                    // it is 10 pixels long, 5 on each side of the anchor.
                    x1 = xit[i] + 0.5 * k * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * k * Math.Sin(Phi);
                    x2 = xit[i] - 0.5 * k * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * k * Math.Sin(Phi);
                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;

                    X2 = x + Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    xx2 = x - Convert.ToInt32(0.5 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.5 * hx * Math.Sin(Phi));

                    g.DrawLine(pnLine, X2, Y2, xx2, yy2);
                }
                if (iLine == 9)
                {
                    pnLine.Width = 1;
                    Phi = azim[i];

                    x1 = xit[i] + 0.5 * k * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * k * Math.Sin(Phi);
                    x2 = xit[i] - 0.5 * k * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * k * Math.Sin(Phi);
                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;
                    // Type 9 is a single arrow along the azimuth; its start is pulled back 0.5*k =
                    // 11 pixels against the screen direction before DrawArrow gets the anchor,
                    // size k and angle Phi.
                    x = x - Convert.ToInt32(0.5 * k * Math.Cos(Phi));
                    y = y - Convert.ToInt32(0.5 * k * Math.Sin(Phi));
                    DrawArrow(e, x, y, k, Phi, brLine, pnLine);
                }
                // Type 10 draws two arrows side by side, pointing in opposite directions.
                if (iLine == 10)
                {
                    pnLine.Width = 1;
                    Phi = azim[i] + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;
                    x1 = xit[i] + 0.5 * hx * Math.Cos(Phi);
                    y1 = yit[i] + 0.5 * hx * Math.Sin(Phi);

                    x2 = xit[i] - 0.5 * hx * Math.Cos(Phi);
                    y2 = yit[i] - 0.5 * hx * Math.Sin(Phi);

                    XYtoWIN(x1, y1, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx, out yy);
                    if (xx == 0 && yy == 0)
                        continue;
                    XYtoWIN(x2, y2, scaleWin, xBegX, yBegY, xBegWin, yBegWin, out xx2, out yy2);
                    if (xx2 == 0 && yy2 == 0)
                        continue;
                    x1 = xx;
                    y1 = yy;
                    x2 = xx2;
                    y2 = yy2;
                    dx = x2 - x1;
                    dy = y2 - y1;

                    Phi = Math.Atan2(dy, dx);
                    if (Phi < 0)
                        Phi = Phi + 2 * pi;
                    // The arrow bases sit 0.35*hx either side of the anchor across the azimuth; hx
                    // = 10 gives 3.5, which Convert.ToInt32 rounds to the even value 4.
                    X2 = x + Convert.ToInt32(0.35 * hx * Math.Cos(Phi));
                    Y2 = y + Convert.ToInt32(0.35 * hx * Math.Sin(Phi));

                    xx2 = x - Convert.ToInt32(0.35 * hx * Math.Cos(Phi));
                    yy2 = y - Convert.ToInt32(0.35 * hx * Math.Sin(Phi));

                    // Arrow direction is a quarter turn from that offset, so along the azimuth on
                    // screen, and each base is moved back 0.4*k = 8.8, rounded to 9 pixels,
                    // against its own arrow's direction.
                    Phi = Phi + 0.5 * pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;

                    xNew = X2 - Convert.ToInt32(0.4 * k * Math.Cos(Phi));
                    yNew = Y2 - Convert.ToInt32(0.4 * k * Math.Sin(Phi));

                    DrawArrow(e, xNew, yNew, k, Phi, brLine, pnLine);

                    // The second arrow is reversed by a half turn and starts from the opposite
                    // base point.
                    Phi = Phi + pi;
                    if (Phi >= 2 * pi)
                        Phi = Phi - 2 * pi;

                    uu = xx2 - Convert.ToInt32(0.4 * k * Math.Cos(Phi));
                    ww = yy2 - Convert.ToInt32(0.4 * k * Math.Sin(Phi));

                    DrawArrow(e, uu, ww, k, Phi, brLine, pnLine);

                }
                // Type 11 is a 3-pixel-wide circle outline of diameter hx (5); the offset (hx - 2)
                // = 3 along 5pi/4 gives 3 * -0.707 = -2.12, rounded to -2, so the box starts at
                // x-2, y-2.
                if (iLine == 11)
                {
                    pnLine.Width = 3;
                    Phi = pi + 0.25 * pi;

                    xNew = x + Convert.ToInt32((hx - 2) * Math.Cos(Phi));
                    yNew = y + Convert.ToInt32((hx - 2) * Math.Sin(Phi));

                    g.DrawEllipse(pnLine, xNew, yNew, hx, hx);
                }
            }
        }

        /// <summary>
        /// Draws kPol labelled points: for each j from 1 it maps (xLab[j], yLab[j]) into the
        /// window, writes namePol[j] horizontally or rotated, then marks the point. iParam picks
        /// both the brush from brColor and the marker style.
        /// </summary>
        public static void LabelDraw(PaintEventArgs e, int kPol, string[] namePol,
        double[] xLab, double[] yLab, int[] iHorVer, double scaleWin, double xBeg, double yBeg,
        int xWin, int yWin, SolidBrush[] brColor, int iParam)
        {
            Graphics g = e.Graphics;
            // k is the marker square's side; h is both the font size and the text offset in
            // pixels.
            int k = 4, h = 7, x = 0, y = 0;
            SolidBrush brLine = brColor[iParam];

            int iDim = 999999;

            stringArray(namePol, ref iDim);

            intArray(iHorVer, ref iDim);

            doubleArray(xLab, ref iDim);
            doubleArray(yLab, ref iDim);

            if (kPol > iDim)
            {
                MessageBox.Show("Index array LabelDraw");
                return;
            }
            for (int j = 1; j <= kPol; j++)
            {
                XYtoWIN(xLab[j], yLab[j], scaleWin, xBeg, yBeg, xWin,
                yWin, out x, out y);

                if (x == 0 && y == 0)
                    continue;

                // iHorVer 0 gives horizontal text starting h/2 = 3 pixels right (integer division)
                // and 7 pixels above the point; a font is created and disposed for each label.
                if (iHorVer[j] == 0)
                    using (Font fLab = new Font("Bold", h))
                        g.DrawString(namePol[j], fLab, brLine,
                        x + h / 2, y - h);

                // Positive iHorVer gives text turned 270 degrees by RotText, shifted up 3 pixels;
                // negative values draw no text, but the marker is still drawn.
                if (iHorVer[j] > 0)
                    RotText(e, namePol[j], x, y - h / 2, h, 270, brLine, 0);

                // Marker is a filled k-by-k square centred on the point: 4 pixels wide with its
                // corner at (x-2, y-2).
                if (iParam != 3)
                    g.FillRectangle(brLine, x - k / 2, y - k / 2, k, k);

                // iParam 3 replaces the square with a dark green X whose arms reach 3 pixels
                // diagonally from the point, drawn with its own 2-pixel pens whatever brColor
                // holds.
                if (iParam == 3)
                {
                    Point[] p1 = new Point[2];
                    p1[0].X = x - 3;
                    p1[0].Y = y - 3;
                    p1[1].X = x + 3;
                    p1[1].Y = y + 3;
                    using (Pen pCross1 = new Pen(Color.DarkGreen, 2))
                        g.DrawLines(pCross1, p1);

                    Point[] p2 = new Point[2];
                    p2[0].X = x + 3;
                    p2[0].Y = y - 3;
                    p2[1].X = x - 3;
                    p2[1].Y = y + 3;
                    using (Pen pCross2 = new Pen(Color.DarkGreen, 2))
                        g.DrawLines(pCross2, p2);

                }
            }
        }


        /// <summary>
        /// Shows a modal dialog that asks for a radius or distance and returns the entries through
        /// out parameters. iParam selects the layout: 2 adds Left/Right radio buttons, 3 adds a
        /// second field for a transient radius, and 4 to 6 relabel the field as a distance. sTmp1
        /// is the distance text shown in the header; sTmp2 is a value parameter used only as
        /// scratch for that header, so the caller never sees the change. On Cancel, or when the
        /// window is closed, every output comes back as 0 or empty.
        /// </summary>
        public static void FormCreate(int iParam, out int iRadio, out double rRad,
        out double pRad, out string sForm, out string pForm, string sTmp1, string sTmp2)
        {

            // Outputs are set up front because out parameters must be assigned on every return
            // path.
            iRadio = 0;
            rRad = pRad = 0;
            sForm = pForm = "";

            Form f = new Form();
            TextBox tbRad = new TextBox();
            tbRad.Left = 110;
            tbRad.Top = 45;
            tbRad.Text = "0";
            tbRad.Width = 70;

            f.Size = new Size(230, 200);
            f.StartPosition = FormStartPosition.CenterScreen;
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.Text = "Input Data";
            f.MaximizeBox = false;
            f.MinimizeBox = false;
            f.Controls.Add(tbRad);
            f.BackColor = Color.Gold;

            Button b1 = new Button();
            b1.Text = "Confirm";
            b1.Font = new Font("Arial", 10, FontStyle.Bold);
            b1.Size = new System.Drawing.Size(80, 24);
            b1.Location = new Point(15, 120);
            b1.BackColor = Color.Silver;
            b1.Visible = true;
            b1.DialogResult = DialogResult.OK;
            f.Controls.Add(b1);

            Button b2 = new Button();
            b2.Text = "Cancel";
            b2.Font = new Font("Arial", 10, FontStyle.Bold);
            b2.Size = new System.Drawing.Size(80, 24);
            b2.Location = new Point(125, 120);
            b2.BackColor = Color.Silver;
            b2.Visible = true;
            b2.DialogResult = DialogResult.Cancel;
            f.Controls.Add(b2);


            Label l1 = new Label();
            l1.Left = 0;
            l1.Top = 0;
            l1.BackColor = Color.Yellow;
            l1.Width = 225;
            l1.Height = 15;
            // Header text defaults to the selected-points distance; iParam 1, 4 and 5 clear it,
            // and 6 swaps in the preceding-vertex wording.
            sTmp2 = "Distance between selected points = " + sTmp1 + " m";

            if (iParam == 1 || iParam == 4 || iParam == 5)
                sTmp2 = "";

            if (iParam == 6)
                sTmp2 = "Preceding distance between vertexes = " + sTmp1 + " m";

            l1.Text = sTmp2;
            f.Controls.Add(l1);


            Label l2 = new Label();
            l2.Left = 15;
            l2.Top = 25;
            l2.BackColor = Color.Yellow;
            l2.Width = 190;
            l2.Height = 15;
            l2.Text = "Radius must be > then half of Distance";
            if (iParam == 1 || iParam == 4 || iParam == 5 || iParam == 6)
                l2.Text = "";
            f.Controls.Add(l2);


            Label l3 = new Label();
            l3.Left = 45;
            l3.Top = 47;
            l3.BackColor = Color.Yellow;
            l3.Width = 60;
            l3.Height = 15;
            l3.Text = "Radius,m =";
            if (iParam == 4 || iParam == 5 || iParam == 6)
                l3.Text = "Dist.,m =";

            f.Controls.Add(l3);


            // Both radio buttons are created for every iParam but only added to the form for 2;
            // for any other value neither is checked, so iRadio stays 0.
            iRadio = 0;
            RadioButton rb1 = new RadioButton();
            RadioButton rb2 = new RadioButton();

            if (iParam == 2)
            {
                l1.Text = "Set up Distance of new line from selected line";
                l2.Text = "and position of new line: Left or Right ";
                l3.Text = "Dist.,m =";

                rb1.Top = 70;
                rb1.Left = 45;
                rb1.Width = 60;
                rb1.Height = 15;
                rb1.BackColor = Color.LightGray;
                rb1.Text = "Left";
                rb1.Visible = true;
                // Left is preselected, so pressing OK without changing it returns iRadio 1.
                rb1.Checked = true;
                f.Controls.Add(rb1);

                rb2.Top = 70;
                rb2.Left = 120;
                rb2.Width = 60;
                rb2.Height = 15;
                rb2.BackColor = Color.LightGray;
                rb2.Text = "Right";
                rb2.Visible = true;

                f.Controls.Add(rb2);
            }
            // tbRadPor is likewise always created but is only shown and read for iParam 3.
            TextBox tbRadPor = new TextBox();
            Label l4 = new Label();
            if (iParam == 3)
            {
                l3.Text = "Radius,m =";

                l4.Left = 15;
                l4.Top = 90;
                l4.BackColor = Color.Yellow;
                l4.Width = 110;
                l4.Height = 15;
                l4.Text = "Transient Radius,m =";
                f.Controls.Add(l4);

                tbRadPor.Left = 130;
                tbRadPor.Top = 88;
                tbRadPor.Text = "0";
                tbRadPor.Width = 70;
                f.Controls.Add(tbRadPor);

            }

            // ShowDialog blocks until a button or the window close ends the dialog; the controls
            // keep their text afterwards, so they are read below before Dispose.
            f.ShowDialog();

            if (tbRad.Text == "")
                tbRad.Text = "0";

            // A non-numeric entry leaves rRad at 0 while sForm still returns the raw text; parsing
            // follows the current culture's number format.
            double.TryParse(tbRad.Text, out rRad);
            sForm = tbRad.Text;

            if (iParam == 3)
            {
                // Only an emptied transient field gets a default, half of rRad with two decimals;
                // rRad 100 gives "50.00", which is then parsed back into pRad.
                if (tbRadPor.Text == "")
                    tbRadPor.Text = String.Format("{0:F2}", 0.5 * rRad);
                double.TryParse(tbRadPor.Text, out pRad);
                pForm = tbRadPor.Text;
            }

            if (rb1.Checked)
                iRadio = 1;

            if (rb2.Checked)
                iRadio = 2;


            // Values are read before this test, so any non-OK result must wipe them all again.
            if (f.DialogResult == DialogResult.OK)
            {
                f.Dispose();
                return;
            }
            else
            {

                iRadio = 0;
                rRad = 0;
                pRad = 0;
                sForm = "";
                pForm = "";
                f.Dispose();
                return;
            }
        }


        /// <summary>
        /// Fills xLat and yLat with a regular grid of step shag covering the bounding box of the
        /// xTre, yTre points, numbered row by row from 1, and returns the point count, the points
        /// per row and the row count. With iParam 0 every grid height is 0. Otherwise each grid
        /// point takes its height through Treyg from the first group of four consecutive input
        /// points that in_out reports as containing it, and stays 0 if no group does.
        /// </summary>
        public static void Lattice(double shag, int kTre, double[] xTre, double[] yTre,
        double[] zTre, out int kLat, out int kx, out int ky, double[] xLat, double[] yLat,
        double[] zLat, int iParam)
        {

            int i, ix, k4, NП, NK;
            double xmin, ymin, xmax, ymax;
            double[] xtrC = new double[5];
            double[] ytrC = new double[5];
            double[] ztrC = new double[5];

            kLat = kx = ky = 0;
            xmin = 9.9999999e6;
            ymin = 9.9999999e6;
            xmax = -9.9999999e6;
            ymax = -9.9999999e6;
            double xdop, ys;

            xdop = ys = 0;
            int n = 0;

            // With iParam > 0 the bounding-box scan starts at index 1; with iParam 0 entry 0 is
            // also included.
            if (iParam > 0)
                n = 1;

            int iDim = 999999;

            doubleArray(xTre, ref iDim);
            doubleArray(yTre, ref iDim);
            doubleArray(zTre, ref iDim);

            if (kTre > iDim)
            {
                MessageBox.Show("Index array Lattice");
                return;
            }
            // iDim is reset so the output arrays get their own limit, which kLat is checked
            // against as points are added.
            iDim = 999999;
            doubleArray(xLat, ref iDim);
            doubleArray(yLat, ref iDim);
            doubleArray(zLat, ref iDim);

            for (i = n; i <= kTre; i++)
            {
                if (xTre[i] < xmin)
                    xmin = xTre[i];

                if (yTre[i] < ymin)
                    ymin = yTre[i];

                if (xTre[i] > xmax)
                    xmax = xTre[i];

                if (yTre[i] > ymax)
                    ymax = yTre[i];
            }

            // Starting 1.1*shag below ymin, the first increment puts row 1 at ymin - 0.1*shag, and
            // rows continue until one reaches ymax or beyond. Example: ymin 0, ymax 10 and shag 5
            // give rows at -0.5, 4.5, 9.5 and 14.5, so ky = 4. shag must be positive, or ys never
            // reaches ymax.
            ys = ymin - shag - 0.1 * shag;
            ky = 0;

            // Both loops are do-while, so at least one grid point is made even when every input
            // coincides, or when no point is scanned and the min/max sentinels are never replaced.
            do
            {
                ys = ys + shag;
                ky = ky + 1;
                // Columns follow the same rule in x, so every row has the same count, and kx ends
                // holding that count.
                xdop = xmin - shag - 0.1 * shag;
                kx = 0;

                do
                {
                    xdop = xdop + shag;
                    kx = kx + 1;
                    kLat = kLat + 1;
                    // On overflow kLat is reset to 0, but kx and ky keep their partial counts.
                    if (kLat > iDim)
                    {
                        MessageBox.Show("Index array Lattice");
                        kLat = 0;
                        return;
                    }
                    xLat[kLat] = xdop;
                    yLat[kLat] = ys;
                    zLat[kLat] = 0;
                }
                while (xdop < xmax);
            } while (ys < ymax);

            if (iParam == 0)
                return;

            // Integer division: kTre = 10 gives NП = 2, so input points 1 to 4 and 5 to 8 are used
            // and 9 and 10 are ignored.
            NП = kTre / 4;


            for (i = 1; i <= kLat; i++)
            {
                // ix starts at -3 so the first +4 lands on index 1; groups then start at 1, 5, 9
                // and so on.
                ix = -3;
                for (int k = 1; k <= NП; k++)
                {
                    ix = ix + 4;
                    xtrC[0] = xTre[ix];
                    ytrC[0] = yTre[ix];
                    ztrC[0] = zTre[ix];
                    xtrC[1] = xTre[ix + 1];
                    ytrC[1] = yTre[ix + 1];
                    ztrC[1] = zTre[ix + 1];
                    xtrC[2] = xTre[ix + 2];
                    ytrC[2] = yTre[ix + 2];
                    ztrC[2] = zTre[ix + 2];
                    xtrC[3] = xTre[ix + 3];
                    ytrC[3] = yTre[ix + 3];
                    ztrC[3] = zTre[ix + 3];
                    k4 = 3;
                    // in_out receives the four-point group together with k4 = 3; a positive result
                    // counts as a hit, and the break means the first matching group sets the
                    // height.
                    NK = in_out(k4, ref xtrC, ref ytrC, xLat[i], yLat[i]);
                    if (NK > 0)
                    {
                        Treyg(xtrC, ytrC, ztrC, xLat[i], yLat[i], out zLat[i]);
                        break;
                    }
                }
            }
        }

    }
}
