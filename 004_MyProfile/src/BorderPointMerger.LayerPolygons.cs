/*
 * Builds closed layer polygons from border polylines. Companion routines drop lines near marker
 * points, mirror lines in x, load a point list from a text file and compute circular-curve data
 * along a polyline. Lines share one layout: coordinates in a flat 1-based array, per-line start
 * and end indices kept as running sums of point counts, and caller-supplied scratch arrays for
 * compaction. PolyLayerBuild cuts lines into two-point segments and runs them through
 * NodeTopology, LineDivide, RemoveDoubleLine and DangleDelete in that order; it then drops
 * zero-length lines, traces rings, removes the largest-area ring and labels the rest from sign
 * points. Where a routine checks an array limit, an overflow shows a message box and returns
 * early.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        /// <summary>
        /// Returns kPolyLayer rings with nodes in xnd/ynd at ranges nDop1/nDop2, node counts in
        /// nDop3, centroids in xd/yd, areas in zd and a label per ring in nd. kLineSide and the
        /// side arrays are overwritten with the cleaned network, so the caller's input lines do not
        /// survive the call.
        /// </summary>
        public static void PolyLayerBuild(int kPntSide, double[] xPntSide, double[] yPntSide,
                                          ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
                                          int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign,
                                          int[] nNod, double[] xNod, double[] yNod,
                                          out int kPolyLayer, int[] nd,
                                          double[] xd, double[] yd, double[] xnd, double[] ynd, double[] zd, double[] znd,
                                          ref int[] nDop1, ref int[] nDop2, int[] nDop3,
                                          int[] kParc, int[] kParc1, int[] kParc2)
        {
        int kLineNode, kNodes, kParcel;
        // Distance below which two points count as the same node; every coincidence test in this
        // method uses it.
        double eps = 0.003;
        double d, x, y, r;
        // Approximation of pi used to bring Atan2 results into the range 0 to 2·sVal.
        double sVal = 3.1415926;
        double sumX, sumY, xc, yc;
        int k1, k10, k2, k3, k4, k5, kSum, kNoses;
        int kPass, kStep, kBeg, kEnd, kFlag, kFound;
        // k and h hold candidate indices and angles. k is first filled from index 1 with
        // zero-length lines, then reused from index 0 for branch candidates during tracing.
        int[] k = new int[50];
        double[] h = new double[50];

        kPolyLayer = 0;

        // This check runs before any array is written, so an abort leaves every input unchanged
        // and kPolyLayer at 0.
        if (kPntSide == 4 && nPntSign[1] != nPntSign[2] && kLineSide == 4)
        {
            MessageBox.Show("Layers' borders problem", "Poly Layer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // kDim is passed by reference to doubleArray for xnd and ynd, then lowered by 3. The
        // segmentation loop stops with a message once kSum exceeds it.
        int kDim = 999999; doubleArray(xnd, ref kDim); doubleArray(ynd, ref kDim); kDim -= 3;

// Segmentation

        k3 = 0;
        kSum = 0;

        // Every polyline of n points becomes n−1 two-point segments written pairwise into xnd/ynd.
        // Lines of 3 and 2 points give 3 segments occupying entries 1–2, 3–4 and 5–6.
        for (k1 = 1; k1 < kLineSide + 1; k1++)
        {
            k4 = kSide1[k1];
            k5 = kSide2[k1];

            for (k10 = k4 + 1; k10 < k5 + 1; k10++)
            {
                // Checked before the two writes at kSum+1 and kSum+2; the margin of 3 taken off
                // kDim covers both.
                if (kSum > kDim)
                {
                    MessageBox.Show("Index array PolyLayerBuid");
                    return;
                }

                kSum++;
                xnd[kSum] = xSideLine[k10 - 1];
                ynd[kSum] = ySideLine[k10 - 1];

                kSum++;
                xnd[kSum] = xSideLine[k10];
                ynd[kSum] = ySideLine[k10];

                k3++;
                // Every segment holds exactly 2 points; the running sums below depend on this
                // count.
                nDop3[k3] = 2;
            }
        }

        // Ranges are built as running sums of the counts in nDop3, so segment i spans entries 2i−1
        // to 2i.
        nDop1[1] = 1;
        nDop2[1] = nDop3[1];

        for (k1 = 2; k1 < k3 + 1; k1++)
        {
            nDop1[k1] = nDop2[k1 - 1] + 1;
            nDop2[k1] = nDop2[k1 - 1] + nDop3[k1];
        }

        // From here on, each line in the side arrays is a single segment.
        kLineSide = k3;

        for (k1 = 1; k1 < k3 + 1; k1++)
        {
            kSide1[k1] = nDop1[k1];
            kSide2[k1] = nDop2[k1];
        }

        // The copy back runs only after all reads from xSideLine, because the segment points
        // outnumber the original points and writing in place would overwrite unread input.
        for (k1 = 1; k1 < kSum + 1; k1++)
        {
            xSideLine[k1] = xnd[k1];
            ySideLine[k1] = ynd[k1];
        }

        // The four helpers run in this order on the segmented network with the same eps. xnd/ynd,
        // xd/yd and nDop1/nDop2, among others, serve as shared work storage, and the side arrays
        // and kLineSide they leave feed the steps below.
        NodeTopology(eps, kPntSide, ref xPntSide, ref yPntSide,
                     kLineSide, ref kSide1, ref kSide2, ref xSideLine, ref ySideLine,
                     out kNodes, ref xNod, ref yNod, ref nNod,
                     ref xd, ref yd, out kLineNode, ref xnd, ref ynd);

        for (k1 = 1; k1 < kLineSide + 1; k1++)
        {
            zd[k1] = 0;
        }

        LineDivide(kLineSide, ref zd, ref kSide1, ref kSide2, ref xSideLine, ref ySideLine,
                   kNodes, ref xNod, ref yNod, out kParcel, ref znd, ref nDop1, ref nDop2, ref nNod, ref xnd, ref ynd, eps);

        // kParcel from LineDivide is passed on by reference, and the kLineSide this call outputs
        // is replaced by the one DangleDelete returns.
        RemoveDoubleLine(eps, ref kParcel, ref zd, ref nDop1, ref nDop2, ref xnd, ref ynd, out kLineSide,
                         ref znd, ref kSide1, ref kSide2, ref xSideLine, ref ySideLine, ref xd, ref yd, ref kParc, ref kParc1, ref kParc2);

        // Dangles delete

        int bDngl;
        DangleDelete(kParcel, ref zd, ref nDop1, ref nDop2, ref xnd, ref ynd, out kLineSide,
                     ref znd, ref kSide1, ref kSide2, ref xSideLine, ref ySideLine, eps,
                     out bDngl, ref nNod, ref nDop3);

        // Zero length delete

        kNoses = 0;

        // Only the first and last points of each line are compared. A line that returns to its own
        // start is therefore listed here along with truly zero-length lines, and their indices go
        // into k from 1.
        for (k1 = 1; k1 < kLineSide + 1; k1++)
        {
            k4 = kSide1[k1];
            k5 = kSide2[k1];

            sumX = xSideLine[k4] - xSideLine[k5];
            sumY = ySideLine[k4] - ySideLine[k5];
            r = Math.Sqrt(sumX * sumX + sumY * sumY);

            if (r < eps)
            {
                kNoses++;
                k[kNoses] = k1;
            }
        }

        kParcel = 0;

        if (kNoses > 0)
        {
            kSum = 0;
            kParcel = 0;

            // Compaction runs in place: the write index kSum never passes the read index k10,
            // because kept lines are copied toward the front in their original order.
            for (k1 = 1; k1 < kLineSide + 1; k1++)
            {
                k10 = 0;

                for (k5 = 1; k5 < kNoses + 1; k5++)
                {
                    if (k[k5] == k1)
                    {
                        k10++;
                        break;
                    }
                }

                // k10 stays 0 only when line k1 is not in the zero-length list.
                if (k10 <= 0)
                {
                    k4 = kSide1[k1];
                    k5 = kSide2[k1];
                    kNodes = 0;

                    for (k10 = k4; k10 < k5 + 1; k10++)
                    {
                        kSum++;
                        kNodes++;
                        xSideLine[kSum] = xSideLine[k10];
                        ySideLine[kSum] = ySideLine[k10];
                    }

                    kParcel++;
                    nDop3[kParcel] = kNodes;
                }
            }

            // Ranges are rebuilt from the kept counts in the same running-sum form; with no listed
            // lines this whole block is skipped and the arrays stay as DangleDelete left them.
            kLineSide = kParcel;

            kSide1[1] = 1;
            kSide2[1] = nDop3[1];

            if (kLineSide > 1)
            {
                for (k1 = 2; k1 < kLineSide + 1; k1++)
                {
                    kSide1[k1] = kSide2[k1 - 1] + 1;
                    kSide2[k1] = kSide2[k1 - 1] + nDop3[k1];
                }
            }
        }

// Layers contour building

        k2 = k3 = 0;
        kSum = 0;

        // Each line in turn seeds a chain. d is the bearing from the seed's end back to its start,
        // that is, the direction the chain arrived from at its tip.
        for (k1 = 1; k1 < kLineSide + 1; k1++)
        {
            k4 = kSide1[k1];
            k5 = kSide2[k1];

            sumX = xSideLine[k4] - xSideLine[k5];
            sumY = ySideLine[k4] - ySideLine[k5];
            d = Math.Atan2(sumY, sumX);
            // Atan2 gives −pi to pi; adding 2·sVal maps the bearing into 0 to 2·sVal so all
            // compared angles share one range.
            if (d < 0.0) d += (2.0 * sVal);

            kNodes = 2;
            xNod[1] = xSideLine[k4];
            yNod[1] = ySideLine[k4];
            xNod[2] = xSideLine[k5];
            yNod[2] = ySideLine[k5];

            k3 = k1;

            // Each seed gets two passes, and kPass is handed to NearLine for its choice. The chain
            // resets to the seed only after a ring closes, so if pass 1 ends without closing, pass
            // 2 continues from that chain.
            for (kPass = 1; kPass < 3; kPass++)
            {
                // At most kLineSide extensions per pass. If a step finds no touching line, the
                // chain stays as it is and later steps find nothing new.
                for (kStep = 1; kStep < kLineSide + 1; kStep++)
                {
                    // k2 starts at −1, so the first candidate lands at index 0 of h and k and k2
                    // ends as the last used index.
                    k2 = -1;

                    // Every line other than the one just added (k3) with an end within eps of the
                    // tip is a candidate. h gets its bearing leaving the tip, whichever end
                    // touches.
                    for (kLineNode = 1; kLineNode < kLineSide + 1; kLineNode++)
                    {
                        if (k3 != kLineNode)
                        {
                            kBeg = kSide1[kLineNode];
                            kEnd = kSide2[kLineNode];

                            sumX = xNod[kNodes] - xSideLine[kBeg];
                            sumY = yNod[kNodes] - ySideLine[kBeg];
                            r = Math.Sqrt(sumX * sumX + sumY * sumY);

                            if (r < eps)
                            {
                                k2++;
                                sumX = xSideLine[kEnd] - xSideLine[kBeg];
                                sumY = ySideLine[kEnd] - ySideLine[kBeg];
                                x = Math.Atan2(sumY, sumX);
                                if (x < 0.0) x += (2.0 * sVal);
                                h[k2] = x;
                                k[k2] = kLineNode;
                            }
                            else
                            {
                                sumX = xNod[kNodes] - xSideLine[kEnd];
                                sumY = yNod[kNodes] - ySideLine[kEnd];
                                r = Math.Sqrt(sumX * sumX + sumY * sumY);

                                if (r < eps)
                                {
                                    k2++;
                                    sumX = xSideLine[kBeg] - xSideLine[kEnd];
                                    sumY = ySideLine[kBeg] - ySideLine[kEnd];
                                    x = Math.Atan2(sumY, sumX);
                                    if (x < 0.0) x += (2.0 * sVal);
                                    h[k2] = x;
                                    k[k2] = kLineNode;
                                }
                            }
                        }
                    }

                    if (k2 >= 0)
                    {

                        // NearLine chooses k3 among the k2+1 candidates using h, k, the arrival
                        // bearing d and kPass.
                        NearLine(k2, h, k, d, out k3, kPass);

                        kFlag = 0;
                        kBeg = kSide1[k3];
                        kEnd = kSide2[k3];

                        // The chosen line's far end is appended: its end if its start touches the
                        // tip, otherwise its start.
                        sumX = xNod[kNodes] - xSideLine[kBeg];
                        sumY = yNod[kNodes] - ySideLine[kBeg];
                        r = Math.Sqrt(sumX * sumX + sumY * sumY);

                        if (r < eps)
                        {
                            kNodes++;
                            xNod[kNodes] = xSideLine[kEnd];
                            yNod[kNodes] = ySideLine[kEnd];
                            kFlag++;
                        }

                        if (kFlag == 0)
                        {
                            sumX = xNod[kNodes] - xSideLine[kEnd];
                            sumY = yNod[kNodes] - ySideLine[kEnd];
                            r = Math.Sqrt(sumX * sumX + sumY * sumY);

                            if (r < eps)
                            {
                                kNodes++;
                                xNod[kNodes] = xSideLine[kBeg];
                                yNod[kNodes] = ySideLine[kBeg];
                            }
                        }

                        // New arrival bearing, from the new tip back to the previous node.
                        sumX = xNod[kNodes - 1] - xNod[kNodes];
                        sumY = yNod[kNodes - 1] - yNod[kNodes];
                        d = Math.Atan2(sumY, sumX);
                        if (d < 0.0) d += (2.0 * sVal);

                        kFlag = 0;

                        // Nodes within eps of their predecessor are blanked to (0,0) and then
                        // squeezed out. A node lying exactly at (0,0) is dropped by the same test.
                        for (k10 = 2; k10 < kNodes + 1; k10++)
                        {
                            if (xNod[k10] != 0 || yNod[k10] != 0)
                            {
                                sumX = xNod[k10 - 1] - xNod[k10];
                                sumY = yNod[k10 - 1] - yNod[k10];
                                r = Math.Sqrt(sumX * sumX + sumY * sumY);
                                if (r < eps)
                                {
                                    xNod[k10] = 0;
                                    yNod[k10] = 0;
                                }
                            }
                        }

                        for (k10 = 1; k10 < kNodes + 1; k10++)
                        {
                            if (xNod[k10] != 0 || yNod[k10] != 0)
                            {
                                kFlag++;
                                xNod[kFlag] = xNod[k10];
                                yNod[kFlag] = yNod[k10];
                            }
                        }

                        kNodes = kFlag;

                        // A tip back within eps of the first node closes a ring. The last node
                        // repeats the first, so the centroid averages only the first kNodes−1
                        // nodes: (1,1),(5,1),(5,5),(1,1) gives (11/3, 7/3).
                        sumX = xNod[1] - xNod[kNodes];
                        sumY = yNod[1] - yNod[kNodes];
                        r = Math.Sqrt(sumX * sumX + sumY * sumY);

                        if (r < eps)
                        {
                            xc = 0;
                            yc = 0;

                            for (k10 = 1; k10 < kNodes; k10++)
                            {
                                xc += xNod[k10];
                                yc += yNod[k10];
                            }

                            xc /= (kNodes - 1);
                            yc /= (kNodes - 1);
                            kFlag = 0;

                            // A ring is new only if no stored centroid lies within eps of its
                            // centroid. The same ring traced from another seed or in the other
                            // direction has the same distinct nodes, gives the same centroid and
                            // is skipped.
                            if (kPolyLayer > 0)
                            {
                                for (k10 = 1; k10 < kPolyLayer + 1; k10++)
                                {
                                    sumX = xd[k10] - xc;
                                    sumY = yd[k10] - yc;
                                    r = Math.Sqrt(sumX * sumX + sumY * sumY);

                                    if (r < eps)
                                    {
                                        kFlag++;
                                        break;
                                    }
                                }
                            }

                            if (kFlag == 0)
                            {
                                kPolyLayer++;
                                nDop3[kPolyLayer] = kNodes;

                                xd[kPolyLayer] = xc;
                                yd[kPolyLayer] = yc;

                                // PolyArea1 puts the ring's area into r; zd is later scanned to
                                // choose the ring to drop.
                                PolyArea1(kNodes, xNod, yNod, out r);

                                zd[kPolyLayer] = r;

                                for (k10 = 1; k10 < kNodes + 1; k10++)
                                {
                                    kSum++;
                                    xnd[kSum] = xNod[k10];
                                    ynd[kSum] = yNod[k10];
                                }
                            }

                            // The chain is reset to the seed line and its bearing, then break
                            // moves on to the next pass.
                            kNodes = 2;
                            xNod[1] = xSideLine[k4];
                            yNod[1] = ySideLine[k4];
                            xNod[2] = xSideLine[k5];
                            yNod[2] = ySideLine[k5];

                            sumX = xSideLine[k4] - xSideLine[k5];
                            sumY = ySideLine[k4] - ySideLine[k5];
                            d = Math.Atan2(sumY, sumX);
                            if (d < 0.0) d += (2.0 * sVal);

                            k3 = k1;

                            break;
                        }
                    }
                }
            }
        }

        // Ring ranges in xnd/ynd as running sums of node counts; counts 5 and 4 give ranges 1–5
        // and 6–9.
        nDop1[1] = 1;
        nDop2[1] = nDop3[1];

        if (kPolyLayer > 1)
        {
            for (k1 = 2; k1 < kPolyLayer + 1; k1++)
            {
                nDop1[k1] = nDop2[k1 - 1] + 1;
                nDop2[k1] = nDop2[k1 - 1] + nDop3[k1];
            }
        }

// Max area layer select

        if (kPolyLayer > 1)
        {
            // With two or more rings, the ring with the largest zd is removed. With areas 5, 20
            // and 8, ring 2 is dropped and rings 1 and 3 become 1 and 2. If no area is above 0, k3
            // stays 0 and every ring is kept.
            r = 0.0;
            k3 = 0;
            k2 = 0;

            for (k1 = 1; k1 < kPolyLayer + 1; k1++)
            {
                if (zd[k1] > r)
                {
                    r = zd[k1];
                    k3 = k1;
                }
            }

            kSum = 0;

            // Kept ring nodes are gathered into xNod/yNod and copied back to xnd/ynd afterwards.
            // xd, yd, zd and nDop3 are compacted in place, since k2 never exceeds k1.
            for (k1 = 1; k1 < kPolyLayer + 1; k1++)
            {
                if (k1 != k3)
                {
                    k4 = nDop1[k1];
                    k5 = nDop2[k1];
                    kNodes = 0;

                    for (k10 = k4; k10 < k5 + 1; k10++)
                    {
                        kNodes++;
                        kSum++;
                        xNod[kSum] = xnd[k10];
                        yNod[kSum] = ynd[k10];
                    }

                    k2++;
                    xd[k2] = xd[k1];
                    yd[k2] = yd[k1];
                    zd[k2] = zd[k1];
                    nDop3[k2] = kNodes;
                }
            }

            // kPolyLayer drops by exactly one here, except when k3 stayed 0.
            kPolyLayer = k2;

            for (k10 = 1; k10 < kSum + 1; k10++)
            {
                xnd[k10] = xNod[k10];
                ynd[k10] = yNod[k10];
            }

            nDop1[1] = 1;
            nDop2[1] = nDop3[1];

            if (kPolyLayer > 1)
            {
                for (k1 = 2; k1 < kPolyLayer + 1; k1++)
                {
                    nDop1[k1] = nDop2[k1 - 1] + 1;
                    nDop2[k1] = nDop2[k1 - 1] + nDop3[k1];
                }
            }
        }

// Layers match from sign's points

        x = y = 0.0;

        // A ring takes the nPntSign label of the first sign point found on one of its edges,
        // scanning edges in node order; rings with no match get 0.
        for (k1 = 1; k1 < kPolyLayer + 1; k1++)
        {
            k4 = nDop1[k1];
            k5 = nDop2[k1];
            kFound = 0;

            for (k2 = k4 + 1; k2 < k5 + 1; k2++)
            {
                x = 0.5 * (xnd[k2 - 1] + xnd[k2]);
                y = 0.5 * (ynd[k2 - 1] + ynd[k2]);
                k3 = 0;

                for (k10 = 1; k10 < kPntSign + 1; k10++)
                {
                    // Both edge x values must equal the sign's x exactly, so only edges parallel
                    // to the y axis can match. The sign must also lie within eps of the edge
                    // midpoint: edge (10,0)-(10,6) matches a sign at (10,3) but not one at (10,5).
                    if (xnd[k2 - 1] == xPntSign[k10] && xnd[k2] == xPntSign[k10])
                    {
                        sumX = xPntSign[k10] - x;
                        sumY = yPntSign[k10] - y;
                        r = Math.Sqrt(sumX * sumX + sumY * sumY);

                        if (r < eps)
                        {
                            k3 = k10;
                            nd[k1] = nPntSign[k10];
                            break;
                        }
                    }
                }

                if (k3 > 0)
                {
                    kFound++;
                    break;
                }
            }

            if (kFound == 0)  nd[k1] = 0;
        }

// Node array index

        nDop1[1] = 1;
        // Recomputed with the same running sums, so the ranges match nDop3 whichever branch ran
        // above.
        nDop2[1] = nDop3[1];

        if (kPolyLayer > 1)
        {
            for (k1 = 2; k1 < kPolyLayer + 1; k1++)
            {
                nDop1[k1] = nDop2[k1 - 1] + 1;
                nDop2[k1] = nDop2[k1 - 1] + nDop3[k1];
            }
        }

        // Each ring is copied into xNod/yNod from index 1, overwriting the previous copy, so after
        // the loop the arrays start with the last ring's nodes.
        for (k1 = 1; k1 < kPolyLayer + 1; k1++)
        {
            k4 = nDop1[k1];
            k5 = nDop2[k1];
            kNodes = 0;

            for (k10 = k4; k10 < k5 + 1; k10++)
            {
                kNodes++;
                xNod[kNodes] = xnd[k10];
                yNod[kNodes] = ynd[k10];
            }
        }
    }

        /// <summary>
        /// Removes lines that pass within 0.003 of a sign point and compacts the rest into the side
        /// arrays, with xn/yn and kn/kn1/kn2 as scratch. nd is reused as the list of removed line
        /// indices, so its first entries are overwritten.
        /// </summary>
        public static void SidePolyDelete(int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign,
                                          ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
                                          int[] nd, int[] kn, int[] kn1, int[] kn2, double[] xn, double[] yn)
        {
            int k, k1, k2, k3, k4, kn4, k6, k10, kPass, kLine, kFound;
            double x, y, x1, y1;
            double xp, yp, r, dstx, dsty;

            k = 0;

            for (k1 = 1; k1 < kPntSign + 1; k1++)
            {
                xp = xPntSign[k1];
                yp = yPntSign[k1];

                // Two passes per sign point let one point remove up to two lines, such as the two
                // lines of a shared border. Lines already in nd are skipped, so the second pass
                // picks a different line.
                for (kPass = 1; kPass < 3; kPass++)
                {
                    kFound = 0;
                    kLine = 0;

                    for (k2 = 1; k2 < kLineSide + 1; k2++)
                    {
                        k4 = kSide1[k2];
                        kn4 = kSide2[k2];
                        kLine++;

                        // k6 records whether line kLine is already listed in nd[1..k].
                        k6 = 0;

                        if (k > 0)
                        {
                            for (k3 = 1; k3 < k + 1; k3++)
                            {
                                if (nd[k3] == kLine)
                                {
                                    k6++;
                                    break;
                                }
                            }
                        }

                        if (k6 <= 0)
                        {
                            for (k10 = k4 + 1; k10 < kn4 + 1; k10++)
                            {
                                x = xSideLine[k10 - 1];
                                y = ySideLine[k10 - 1];
                                x1 = xSideLine[k10];
                                y1 = ySideLine[k10];

                                // DistPnt returns a distance in dstx and a flag in k6; a segment
                                // qualifies when k6 is positive and dstx is under 0.003. The break
                                // leaves only the segment loop, so a later qualifying line
                                // replaces kFound and the pass records the last one found.
                                DistPnt(xp, yp, x, y, x1, y1, out dstx, out k6, out dsty, out r);

                                if (k6 > 0 && dstx < 0.003)
                                {
                                    kFound = kLine;
                                    break;
                                }
                            }
                        }
                    }

                    if (kFound != 0)
                    {
                        k++;
                        nd[k] = kFound;
                    }
                }
            }

// Remove polygons overlaying the signs' points

            k3 = 0;
            k2 = 0;

            // Lines not listed in nd are copied in order into xn/yn with their point counts in kn.
            // kn1/kn2 then become their running-sum ranges before everything is copied back.
            for (k4 = 1; k4 < kLineSide + 1; k4++)
            {
                k1 = kSide1[k4];
                kn4 = kSide2[k4];
                k6 = 0;

                if (k > 0)
                {
                    for (k10 = 1; k10 < k + 1; k10++)
                    {
                        if (nd[k10] == k4)
                        {
                            k6++;
                            break;
                        }
                    }
                }

                if (k6 <= 0)
                {
                    kLine = 0;

                    for (k10 = k1; k10 < kn4 + 1; k10++)
                    {
                        kLine++;
                        k2++;
                        xn[k2] = xSideLine[k10];
                        yn[k2] = ySideLine[k10];
                    }

                    k3++;
                    kn[k3] = kLine;
                }
            }

            // Set even when no line is kept; kLineSide then becomes 0 and the copy-back loops do
            // nothing.
            kn1[1] = 1;
            kn2[1] = kn[1];

            if (k3 > 1)
            {
                for (k4 = 2; k4 < k3 + 1; k4++)
                {
                    kn1[k4] = kn2[k4 - 1] + 1;
                    kn2[k4] = kn2[k4 - 1] + kn[k4];
                }
            }

            kLineSide = k3;

            for (k4 = 1; k4 < k3 + 1; k4++)
            {
                kSide1[k4] = kn1[k4];
                kSide2[k4] = kn2[k4];
            }

            for (k4 = 1; k4 < k2 + 1; k4++)
            {
                xSideLine[k4] = xn[k4];
                ySideLine[k4] = yn[k4];
            }
        }

        /// <summary>
        /// Mirrors every line about a vertical axis: x becomes xMax − x, where xMax is the largest
        /// x over all lines, and y is unchanged. With xMax = 100, x = 30 becomes 70 and the
        /// rightmost point lands at 0. Point order is kept, so the winding of each closed line
        /// reverses; x and y are scratch arrays.
        /// </summary>
        public static void LayerTurnOver(ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine, double[] x, double[] y)
        {
            int k, k1, k2, k3, kCount;
            double xMax;

            int kDim = 999999;
            doubleArray(x, ref kDim);
            doubleArray(y, ref kDim);
            kDim -= 3;

            // Starts far below any expected coordinate so the first point examined sets xMax.
            xMax = -9.9999999e+06;

            for (k = 1; k < kLineSide + 1; k++)
            {
                k1 = kSide1[k];
                k2 = kSide2[k];

                for (k3 = k1; k3 < k2 + 1; k3++)
                {
                    if (xSideLine[k3] > xMax) xMax = xSideLine[k3];
                }
            }

            for (k = 1; k < kLineSide + 1; k++)
            {
                k1 = kSide1[k];
                k2 = kSide2[k];
                kCount = 0;

                // Each line is written to the scratch arrays from index 1 and then copied back
                // over its own range; kLineSide is not changed.
                for (k3 = k1; k3 < k2 + 1; k3++)
                {
                    if (kCount > kDim)
                    {
                        MessageBox.Show("Index array LayerTurnOver");
                        return;
                    }

                    kCount++;
                    x[kCount] = xMax - xSideLine[k3];
                    y[kCount] = ySideLine[k3];
                }

                kCount = 0;

                for (k3 = k1; k3 < k2 + 1; k3++)
                {
                    kCount++;
                    xSideLine[k3] = x[kCount];
                    ySideLine[k3] = y[kCount];
                }
            }
        }

        /// <summary>
        /// Lets the user pick a text file and reads one point per line: name, x, y, then optional
        /// fields set by iParam. With 1, field 4 is a radius; with 2, field 4 is a level and field
        /// 5 a radius. Rejected lines have their 1-based line numbers appended to sDiag and set
        /// iCond to −99. If the dialog is cancelled, kPnt and iCond stay 0.
        /// </summary>
        public static void TopLine(int iParam, out int kPnt, string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt, double[] rRad, out int iCond, out string sDiag)
        {
            char[] ch = new char[] { ' ', ',', '\t' };
            string[] st = new string[6];

            string line = "";
            string name;
            double xPoint, yPoint, levPoint, pikRad;
            string str = "";

            kPnt = 0;
            iCond = 0;
            // The wait cursor is set here and not reset in this method.
            Cursor.Current = Cursors.WaitCursor;
            sDiag = @"Lines Number with error: ";
            int k, kErr;

            int kDim = 999999;
            stringArray(namePnt, ref kDim);
            doubleArray(xPnt, ref kDim);
            doubleArray(yPnt, ref kDim);
            doubleArray(zPnt, ref kDim);
            doubleArray(rRad, ref kDim);

            kDim -= 3;

            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Input Points File";
            openFileDialog.Filter = "All files (*.*)|*.*";

            string filename = "";

            openFileDialog.FileName = filename;
            openFileDialog.FilterIndex = 2;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Stream fs = openFileDialog.OpenFile();
                if (fs != null)
                {
                    filename = openFileDialog.FileName;

                    StreamReader sr = new StreamReader(fs);

                    kPnt = 0;

                    int i = 0;
                    int n = 50;

                    k = kErr = 0; 

                    using (sr)
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Reset per line so that optional fields absent from a line leave level
                        // and radius at 0.
                        pikRad = 0;
                        levPoint = pikRad;
                        yPoint = pikRad;
                        xPoint = pikRad;
                        levPoint = pikRad;

                        k++;

                        ShareString(line, n, ch, out i, out st);

                        if (i < 3 || !double.TryParse(st[2], out xPoint) || !double.TryParse(st[3], out yPoint))
                        {
                            kErr++;
                            str = Convert.ToString(k);
                            sDiag += str;
                            sDiag += ",";
                        }
                        else if (iParam == 1 && i > 4)
                        {
                            kErr++;
                            str = Convert.ToString(k);
                            sDiag += str;
                            sDiag += ",";
                        }
                        else if (iParam == 2 && i > 5)
                        {
                            kErr++;
                            str = Convert.ToString(k);
                            sDiag += str;
                            sDiag += ",";
                        }
                        else
                        {
                            name = st[1];
                            // x and y are parsed a second time; the TryParse calls above already
                            // showed both strings are valid.
                            xPoint = Convert.ToDouble(st[2]);
                            yPoint = Convert.ToDouble(st[3]);

                            // For iParam values other than 1 or 2, level and radius stay 0
                            // whatever the field count.
                            if (iParam == 1 && i == 4)
                            {
                                levPoint = 0;
                                pikRad = Convert.ToDouble(st[4]);
                            }

                            if (iParam == 2 && i == 4)
                            {
                                levPoint = Convert.ToDouble(st[4]);
                                pikRad = 0;
                            }

                            if (iParam == 2 && i == 5)
                            {
                                levPoint = Convert.ToDouble(st[4]);
                                pikRad = Convert.ToDouble(st[5]);
                            }

                            if (kPnt > kDim)
                            {
                                MessageBox.Show("Index array TopLine");
                                return;
                            }

                            kPnt++;

                            namePnt[kPnt] = name;
                            xPnt[kPnt] = xPoint;
                            yPnt[kPnt] = yPoint;
                            zPnt[kPnt] = levPoint;
                            rRad[kPnt] = pikRad;

                            // This test sits in the branch for accepted lines, so reading stops at
                            // the first good line after more than 10 errors, not at the 11th error
                            // itself.
                            if (kErr > 10)
                            {
                                iCond = -99;
                                break;
                            }
                        }
                    }

                    // Any rejected line sets iCond to −99, including when reading ran to the end
                    // of the file.
                    if (kErr > 0) iCond = -99;
                }
            }
        }

        /// <summary>
        /// Takes a polyline with a radius per vertex. For each interior vertex it computes the
        /// deflection angle, the circular-curve elements, running stations and the tangent points.
        /// It then builds a traced polyline x/y with k points, in which each vertex with a positive
        /// radius is replaced by the points Fillet returns. Arrays are 1-based up to kPnt, and the
        /// first and last vertices get zeros.
        /// </summary>
        public static void CurveData(double pikZero, int kPnt, double[] xPnt, double[] yPnt, double[] rRad, double[] ang, double[] tng,
                                     double[] crv, double[] dmr, double[] bis, double[] pkTop, double[] pkBeg, double[] xBegTop,
                                     double[] yBegTop, double[] pkEnd, double[] xEndTop, double[] yEndTop,
                                     out int k, double[] x, double[] y, double[] xr, double[] yr, double[] xd, double[] yd)
        {
            double eps = 0.1;
            double dx, dy, dst, alfa, beta;
            double al, teta, x1, y1, x2, y2;
            double xc1, yc1, omega;
            int kMax;
            double pi = 3.1415926;
            int kDim = 999999;
            int k1, k2;

            doubleArray(x, ref kDim);
            doubleArray(y, ref kDim);
            kDim -= 5;
            k = 0;

            // pi/10800 radians is one arc minute, the step of the angle search below.
            omega = pi / 10800.0;

            // The deflection is found by search. Starting from the back bearing al (the incoming
            // bearing reversed), al rotates in 21240 steps of omega, about 354°, and teta keeps
            // the rotation at which al comes closest to the outgoing bearing beta. The deflection
            // is |teta − pi|: going straight needs teta = pi and gives 0, while turns of 90° left
            // (270°) and right (90°) both give 90°.
            for (k1 = 2; k1 < kPnt; k1++)
            {
                dx = xPnt[k1] - xPnt[k1 - 1];
                dy = yPnt[k1] - yPnt[k1 - 1];
                alfa = Math.Atan2(dy, dx);
                if (alfa < 0.0) alfa += (2.0 * pi);

                dx = xPnt[k1 + 1] - xPnt[k1];
                dy = yPnt[k1 + 1] - yPnt[k1];
                beta = Math.Atan2(dy, dx);
                if (beta < 0.0) beta += (2.0 * pi);

                al = alfa - pi;
                if (al < 0.0) al += (2.0 * pi);
                alfa = 0;
                dx = 9.9999999e+06;
                teta = 0;

                for (k2 = 1; k2 < 21241; k2++)
                {
                    alfa += omega;
                    al += omega;
                    if (al >= (2.0 * pi)) al -= (2.0 * pi);

                    dy = Math.Abs(beta - al);

                    if (dx > dy)
                    {
                        dx = dy;
                        teta = alfa;
                    }
                }

                if (teta > pi) ang[k1] = teta - pi;
                if (teta < pi) ang[k1] = pi - teta;
            }

            ang[1] = 0;
            tng[1] = 0;
            crv[1] = 0;
            dmr[1] = 0;
            bis[1] = 0;
            pkBeg[1] = 0;
            xBegTop[1] = 0;
            yBegTop[1] = 0;
            pkEnd[1] = 0;
            xEndTop[1] = 0;
            yEndTop[1] = 0;

            // The start station pkTop[1] is kept if it is within 0.1 of pikZero, otherwise it is
            // replaced by pikZero.
            dx = Math.Abs(pkTop[1] - pikZero);
            if (dx > eps) pkTop[1] = pikZero;

            // Circular-curve elements for radius R and deflection α: tng = R·tan(α/2), crv = R·α,
            // dmr = 2·tng − crv, bis = R(1 − cos(α/2))/cos(α/2). For R = 100 and α = π/2: tng =
            // 100, crv ≈ 157.08, dmr ≈ 42.92, bis ≈ 41.42.
            for (k1 = 2; k1 < kPnt; k1++)
            {
                alfa = ang[k1];

                al = rRad[k1] * Math.Tan(0.5 * alfa);
                tng[k1] = al;

                teta = rRad[k1] * alfa;
                crv[k1] = teta;

                dx = 2.0 * al - teta;
                dmr[k1] = dx;

                dx = rRad[k1] * (1.0 - Math.Cos(0.5 * alfa)) / Math.Cos(0.5 * alfa);
                bis[k1] = dx;

                dx = xPnt[k1] - xPnt[k1 - 1];
                dy = yPnt[k1] - yPnt[k1 - 1];

                dst = Math.Sqrt(dx * dx + dy * dy);
                // The vertex station is the previous station plus the straight distance, less the
                // previous vertex's dmr, since the route through a curve is shorter than its two
                // tangents by that amount. pkBeg lies tng before the vertex, and pkEnd lies crv
                // after pkBeg.
                pkTop[k1] = pkTop[k1 - 1] + dst - dmr[k1 - 1];

                pkBeg[k1] = pkTop[k1] - tng[k1];

                alfa = Math.Atan2(dy, dx);
                if (alfa < 0.0) alfa += (2.0 * pi);

                // The curve start lies tng back from the vertex along the incoming bearing; the
                // curve end below lies tng ahead along the outgoing bearing.
                xBegTop[k1] = xPnt[k1] - tng[k1] * Math.Cos(alfa);
                yBegTop[k1] = yPnt[k1] - tng[k1] * Math.Sin(alfa);

                pkEnd[k1] = pkBeg[k1] + crv[k1];

                dx = xPnt[k1 + 1] - xPnt[k1];
                dy = yPnt[k1 + 1] - yPnt[k1];

                alfa = Math.Atan2(dy, dx);
                if (alfa < 0.0) alfa += (2.0 * pi);

                xEndTop[k1] = xPnt[k1] + tng[k1] * Math.Cos(alfa);
                yEndTop[k1] = yPnt[k1] + tng[k1] * Math.Sin(alfa);

                // With zero radius, the stations and curve points are set to 0 instead of being
                // left at the vertex position.
                if (rRad[k1] == 0.0)
                {
                    pkBeg[k1] = 0;
                    xBegTop[k1] = 0;
                    yBegTop[k1] = 0;
                    pkEnd[k1] = 0;
                    xEndTop[k1] = 0;
                    yEndTop[k1] = 0;
                }
            }

            ang[kPnt] = 0;
            tng[kPnt] = 0;
            crv[kPnt] = 0;
            dmr[kPnt] = 0;

            dx = xPnt[kPnt] - xPnt[kPnt - 1];
            dy = yPnt[kPnt] - yPnt[kPnt - 1];

            dst = Math.Sqrt(dx * dx + dy * dy);
            // The last station uses the same rule as the interior ones, subtracting the dmr of the
            // last interior vertex.
            pkTop[kPnt] = pkTop[kPnt - 1] + dst - dmr[kPnt - 1];

            pkBeg[kPnt] = 0;
            xBegTop[kPnt] = 0;
            yBegTop[kPnt] = 0;
            pkEnd[kPnt] = 0;
            xEndTop[kPnt] = 0;
            yEndTop[kPnt] = 0;

            // The traced polyline starts with the first point. Each interior vertex then adds
            // either itself (radius 0) or Fillet's points xr/yr[1..kMax], and the last point ends
            // the trace. dx and dy carry the next vertex into Fillet and are then overwritten by
            // its outputs.
            if (kPnt > 2)
            {
                k++;
                x[k] = xPnt[1];
                y[k] = yPnt[1];

                for (k1 = 2; k1 < kPnt; k1++)
                {
                    x1 = xPnt[k1 - 1];
                    y1 = yPnt[k1 - 1];
                    x2 = xPnt[k1];
                    y2 = yPnt[k1];
                    xc1 = xPnt[k1];
                    yc1 = yPnt[k1];
                    dx = xPnt[k1 + 1];
                    dy = yPnt[k1 + 1];
                    dst = rRad[k1];

                    if (dst == 0)
                    {
                        k++;
                        x[k] = xPnt[k1];
                        y[k] = yPnt[k1];
                    }

                    if (dst > 0)
                    {
                        Fillet(1, x1, y1, x2, y2, xc1, yc1, dx, dy, 0, dst, out dx, out dy, out alfa, out kMax, ref xr, ref yr, ref xd, ref yd);

                        for (k2 = 1; k2 < kMax + 1; k2++)
                        {
                            if (k > kDim)
                            {
                                MessageBox.Show("Index array CurveData");
                                return;
                            }

                            k++;
                            x[k] = xr[k2];
                            y[k] = yr[k2];
                        }
                    }
                }

                k++;
                x[k] = xPnt[kPnt];
                y[k] = yPnt[kPnt];
            }

            // With exactly two points, the trace is just that segment and no curve is built.
            if (kPnt == 2)
            {
                if (k > kDim)
                {
                    MessageBox.Show("Index array CurveData");
                    return;
                }

                k++;
                x[k] = xPnt[1];
                y[k] = yPnt[1];
                k++;
                x[k] = xPnt[2];
                y[k] = yPnt[2];
            }
        }
    }
}
