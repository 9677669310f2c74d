/*
 * Builds stereo model coordinates, chains the models of each strip together, compares the result
 * with control, averages the discrepancies and copies camera files, all through binary files whose
 * layouts must match between writer and reader. ModelPhoto reads the strip table and the relative
 * orientation records, passes each model to BorderPointMerger.Ftmod and writes model points to
 * fotoAero. ModelsJoin reads fotoAero back, chains each strip's models through same-named points,
 * writes strip results to fotoStrip and per-model block coordinates to fileAdd, then copies
 * fileAdd over fotoAero. DifControl writes control discrepancies to difControl, which LoadControl
 * with iParam 2 averages. All methods share the class's one-based arrays, so ModelPhoto must run
 * before ModelsJoin and DifControl before LoadControl reads difControl.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Reads one relative orientation record per model and writes one model record to fotoAero.
        /// iCond is set to 0 and no path here changes it, so callers cannot tell a successful run
        /// from an early return.
        /// </summary>
        public void ModelPhoto(out int iCond)
        {
            iCond = 0;
            int i, j, k;
            int kStrip = 0;
            int kBlock, kFot, kPnt;
            // k0 indexes the photo arrays filled by BaseDefine; it restarts at k1Photo[j] for each
            // strip and is incremented before use, so a strip's first model pairs entries
            // k1Photo[j]+1 and k1Photo[j].
            int k0 = 0;
            double a12 = 0.0, b12 = 0.0, c12 = 0.0, dist12 = 0.0;

            // Strip table layout: Int32 strip count, then for each strip an Int32 model count and
            // an Int64 camera number, stored from index 1.
            if (File.Exists(aeroStrip))
            {
                FileStream fsStrip = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                BinaryReader fstripRead = new BinaryReader(fsStrip);
                // A read failure is caught and only logged, so a truncated file leaves kStrip and
                // the arrays holding whatever was read before the failure.
                try { kStrip = fstripRead.ReadInt32(); for (i = 1; i <= kStrip; i++) { kModelStrip[i] = fstripRead.ReadInt32(); numCamera[i] = fstripRead.ReadInt64(); } } catch (Exception) { Console.WriteLine("The Read operation failed as expected."); } finally { fstripRead.Close(); fsStrip.Close(); }
            }
            kBlock = 0; int kModBase = 0;
            if (File.Exists(aeroBlock))
            {
                FileStream fsBlock = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
                BinaryReader fmodRead = new BinaryReader(fsBlock);
                // Six leading doubles are read and discarded only to reach the point count;
                // removing any of these reads shifts every later field.
                try { fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble();
                    kBlock = fmodRead.ReadInt32();
                    for (i = 1; i <= kBlock; i++) { blockName[i] = fmodRead.ReadString(); xBlock[i] = fmodRead.ReadDouble(); yBlock[i] = fmodRead.ReadDouble(); zBlock[i] = fmodRead.ReadDouble(); }
                } catch (Exception) { Console.WriteLine("The Read operation failed as expected."); } finally { fmodRead.Close(); fsBlock.Close(); }
            }
            // BaseDefine runs only with at least two block points; with 0 or 1 point kModBase
            // stays 0, no base distances are computed and every model uses the default distance of
            // 1000.
            if (kBlock > 1)
            {
                BorderPointMerger.BaseDefine(kBlock, blockName, xBlock, yBlock, zBlock, out kModBase, ref ktPhoto, ref k1Photo, ref k2Photo, ref namePhoto, ref e1Photo, ref e2Photo, ref e3Photo);
                // No base models found: the method stops before fotoAero is deleted, so the
                // previous file stays in place.
                if (kModBase == 0) return;
            }
            kFot = 0; double dist; double e1p1, e2p1, e3p1, e1p2, e2p2, e3p2;
            double xc1, yc1, xc2, hf1, BB, e1t, e2t, e3t, AA;
            double zb11, zb21;
            // Each record in frelOrient holds an Int64 model number, two Int32 image numbers, ten
            // doubles, an Int32 point count and, per point, a name with left and right image
            // coordinates.
            if (File.Exists(frelOrient))
            {
                FileStream fsFot = new FileStream(frelOrient, FileMode.Open, FileAccess.Read);
                BinaryReader fotRead = new BinaryReader(fsFot);
                // CreateNew fails on an existing file, so the old fotoAero is deleted first and
                // every run rewrites it completely.
                if (File.Exists(fotoAero)) File.Delete(fotoAero);
                FileStream fsFotout = new FileStream(fotoAero, FileMode.CreateNew);
                BinaryWriter wFot = new BinaryWriter(fsFotout);
                try
                {
                    // The input has no strip markers; records are read one after another, so the
                    // per-strip model counts from the strip table must match the number and order
                    // of records in frelOrient.
                    for (j = 1; j <= kStrip; j++)
                    {
                        if (kModBase > 0) { k0 = k1Photo[j]; }
                        kFot = kModelStrip[j];
                        for (i = 1; i <= kFot; i++)
                        {
                            dist12 = 0.0;
                            if (kModBase > 0)
                            {
                                // dist12 is the straight-line distance between consecutive photo
                                // positions, e.g. positions (0,0,0) and (600,800,0) give
                                // sqrt(600²+800²) = 1000.
                                k0 = k0 + 1; e1p1 = e1Photo[k0]; e2p1 = e2Photo[k0]; e3p1 = e3Photo[k0];
                                e1p2 = e1Photo[k0 - 1]; e2p2 = e2Photo[k0 - 1]; e3p2 = e3Photo[k0 - 1];
                                a12 = e1p1 - e1p2; b12 = e2p1 - e2p2; c12 = e3p1 - e3p2;
                                dist12 = Math.Sqrt(a12 * a12 + b12 * b12 + c12 * c12);
                            }
                            numModel[i] = fotRead.ReadInt64();
                            modLeft[i] = fotRead.ReadInt32();
                            modRight[i] = fotRead.ReadInt32();
                            xc1 = fotRead.ReadDouble();
                            yc1 = fotRead.ReadDouble();
                            hf1 = fotRead.ReadDouble();
                            BB = fotRead.ReadDouble();
                            e1t = fotRead.ReadDouble();
                            e2t = fotRead.ReadDouble();
                            e3t = fotRead.ReadDouble();
                            AA = fotRead.ReadDouble();
                            zb11 = fotRead.ReadDouble();
                            zb21 = fotRead.ReadDouble();
                            kPnt = fotRead.ReadInt32();
                            for (k = 1; k <= kPnt; k++)
                            {
                                pntName[k] = fotRead.ReadString();
                                xLeft[k] = fotRead.ReadDouble(); yLeft[k] = fotRead.ReadDouble();
                                xRight[k] = fotRead.ReadDouble(); yRight[k] = fotRead.ReadDouble();
                            }
                            // The computed distance replaces 1000 only when it is positive, i.e.
                            // when base positions were available for this model.
                            dist = 1000.0;
                            if (dist12 > 0.0) { dist = dist12; }
                            xc2 = 0.0;
                            // Ftmod gets the model index i; its results come back through the ref
                            // arrays, the model's base position at index i and the point
                            // coordinates at indexes 1..kPnt, which are written out next.
                            BorderPointMerger.Ftmod(i, AA, dist, xc1, xc2, yc1, hf1, BB, e1t, kPnt, xLeft, yLeft, xRight, yRight,
                                        ref xBase, ref yBase, ref zBase, ref xFoto, ref yFoto, ref zFoto, ref factCos);
                            // Output layout: Int32 strip index, Int64 model number, Int32 point
                            // count, three base coordinates, then per point a name and three
                            // coordinates; ModelsJoin reads exactly this sequence.
                            wFot.Write(j); wFot.Write(numModel[i]); wFot.Write(kPnt);
                            wFot.Write(xBase[i]); wFot.Write(yBase[i]); wFot.Write(zBase[i]);
                            for (k = 1; k <= kPnt; k++)
                            {
                                wFot.Write(pntName[k]); wFot.Write(xFoto[k]); wFot.Write(yFoto[k]); wFot.Write(zFoto[k]);
                            }
                        }
                    }

                } catch (Exception) { Console.WriteLine("The Read operation failed as expected."); } finally { fsFot.Close(); fotRead.Close(); }
                fsFotout.Close(); wFot.Close();
            }
        }

        /// <summary>
        /// Chains the models of each strip into one coordinate system, scaling and shifting each
        /// model from the one before it through their common point names. iCond becomes -1 when
        /// two neighbouring models share no point name or fotoAero cannot be read in full; the
        /// returns after a zero Basis result leave it at 0.
        /// </summary>
        public void ModelsJoin(out int iCond)
        {
            int ik, i, j, k, n;
            int kt0, kt1, kt2, kStrip, kMod, kPnt, kPck = 0;
            int k0, k1, k2, kk1, kk2, kkf, modStr, photModStr;
            double xb11, yb11, zb11, zk111;
            double xt12x, yt12x, zt12x, scale12x = 0.0, xs12, ys12, zs12;
            double sc0, a12, b12, c12, maxx;
            double xf, yf, zf;
            double health = 0.0;
            string namej, namek, namet = "", picName;
            string tr11;

            iCond = 0;
            kStrip = 0;
            kMod = 0; kPck = 0;
            FileStream fsStrip;
            BinaryReader fstripRead;
            if (File.Exists(aeroStrip))
            {
                // Get model parameters
                fsStrip = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
                fstripRead = new BinaryReader(fsStrip);
                try
                {
                    kStrip = fstripRead.ReadInt32();
                    for (i = 1; i <= kStrip; i++) { kModelStrip[i] = fstripRead.ReadInt32(); numCamera[i] = fstripRead.ReadInt64(); }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
                finally { fstripRead.Close(); fsStrip.Close(); }
            }

            // kkf counts renamed points over all strips; nameTmp1 holds each temporary name and
            // nameTmp2 the original name.
            kkf = 0;
            FileStream fsPhoto;
            BinaryReader fotRead;
            if (File.Exists(fotoAero))
            {
                fsPhoto = new FileStream(fotoAero, FileMode.Open, FileAccess.Read);
                fotRead = new BinaryReader(fsPhoto);
                // Both outputs are recreated with CreateNew, so existing copies are deleted first.
                if (File.Exists(fotoStrip)) File.Delete(fotoStrip);
                FileStream fsFotout = new FileStream(fotoStrip, FileMode.CreateNew);
                BinaryWriter wFot = new BinaryWriter(fsFotout);
                if (File.Exists(fileAdd)) File.Delete(fileAdd);
                FileStream fsmodout = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter wtmod = new BinaryWriter(fsmodout);

                try
                {
                    // Model join process
                    // Loading models from Photos-file                    // Save pass data
                    wFot.Write(kStrip);
                    for (ik = 1; ik <= kStrip; ik++)
                    {
                        kPck = 0;
                        kMod = kModelStrip[ik];
                        // Points of all models in the strip are stacked into one run of arrays
                        // from index 1; nFotoModel keeps the owning model number of each point.
                        for (i = 1; i <= kMod; i++)
                        {
                            j = fotRead.ReadInt32();   // variable j is not used
                            numModel[i] = fotRead.ReadInt64();
                            kPnt = fotRead.ReadInt32();
                            xBase[i] = fotRead.ReadDouble(); yBase[i] = fotRead.ReadDouble(); zBase[i] = fotRead.ReadDouble();
                            for (k = 1; k <= kPnt; k++)
                            {
                                namek = fotRead.ReadString();
                                xf = fotRead.ReadDouble(); yf = fotRead.ReadDouble(); zf = fotRead.ReadDouble();

                                kPck++;
                                nFotoModel[kPck] = numModel[i];
                                fotoName[kPck] = namek;
                                xFoto[kPck] = xf; yFoto[kPck] = yf; zFoto[kPck] = zf;
                            }
                            // Positions in massives with point names and object coodinates
                            if (i == 1) { kp1Foto[i] = 1; kp2Foto[i] = kPnt; }
                            // kp1Foto/kp2Foto give each model's range in the stacked arrays, e.g.
                            // models with 5, 4 and 6 points get ranges 1-5, 6-9 and 10-15.
                            if (i > 1) { kp1Foto[i] = kp2Foto[i - 1] + 1; kp2Foto[i] = kp2Foto[i - 1] + kPnt; }
                        }

                        // Up to 10 passes: a pass that renames an outlier point restarts the
                        // chaining from the first model so the renamed point no longer matches,
                        // and a pass with no renaming ends the loop.
                        for (kt0 = 1; kt0 <= 10; kt0++)
                        {
                            // k0 counts renames in this pass; kPck restarts because the photo
                            // position lists are rebuilt in every pass.
                            k0 = 0;
                            health = 0.0;
                            kPck = 0;
                            // Transformation by photos, section no. 1-2
                            // Define transformation parameters for strip section no.2:
                            for (i = 1; i <= kMod; i++)
                            {
                                // The first model is the reference: zero shift and scale 1, so its
                                // points are placed in block coordinates only from its own base
                                // position.
                                if (i == 1)
                                {
                                    k1 = kp1Foto[i]; k2 = kp2Foto[i];
                                    xt12x = 0.0; yt12x = 0.0; zt12x = 0.0; scale12x = 1.0;
                                    xb11 = xBase[i]; yb11 = yBase[i]; zb11 = zBase[i];

                                    BorderPointMerger.Basis(xt12x, yt12x, zt12x, out xs12, out ys12, out zs12,
                                                        xb11, yb11, zb11, scale12x, k1, k2,
                                                        xFoto, yFoto, zFoto, ref xBlock, ref yBlock, ref zBlock);

                                    // An all-zero Basis result ends the method without writing
                                    // this strip.
                                    if (xs12 == 0.0 && ys12 == 0.0 && zs12 == 0.0) return;
                                    kPck++;
                                    // The model number packs two photo numbers, e.g. 120034 gives
                                    // modStr 12 and photModStr 34; they are stored negated and
                                    // turned back with Math.Abs when the strip header is written.
                                    modStr = Convert.ToInt32(numModel[i] / 10000L);
                                    numPhoto[kPck] = -modStr;
                                    // The first photo entry holds the zero shift, the second the
                                    // photo position returned by Basis.
                                    xsPhoto[kPck] = xt12x; ysPhoto[kPck] = yt12x; zsPhoto[kPck] = zt12x;
                                    scaleFoto[i] = scale12x;
                                    kPck++;
                                    photModStr = Convert.ToInt32(numModel[i] - modStr * 10000L);
                                    numPhoto[kPck] = -photModStr;
                                    xsPhoto[kPck] = xs12; ysPhoto[kPck] = ys12; zsPhoto[kPck] = zs12;
                                }

                                if (i > 1)
                                {
                                    // kk1..kk2 are the previous model's points and kt1..kt2 the
                                    // current model's points in the stacked arrays.
                                    kk1 = kp1Foto[i - 1]; kk2 = kp2Foto[i - 1]; kt1 = kp1Foto[i]; kt2 = kp2Foto[i];
                                    health = 0.0;
                                    scaleFoto[i] = 0.0;
                                    for (j = kk1; j <= kk2; j++)
                                    {
                                        // The break stops at the first match, so each point of the
                                        // previous model counts at most once.
                                        for (k = kt1; k <= kt2; k++)
                                        {
                                            if (fotoName[j] == fotoName[k])
                                            {
                                                health = health + 1.0;
                                                zk111 = zFoto[j] - zBase[i - 1];
                                                // Each common point adds (zFoto[j] - zBase[i-1]) *
                                                // scale[i-1] / zFoto[k]; e.g. 900 and 100 with
                                                // previous scale 1 and 800 in this model add 1.0,
                                                // and the sum is averaged over the matches below.
                                                scaleFoto[i] = scaleFoto[i] + (zk111 * scaleFoto[i - 1]) / zFoto[k];
                                                break;
                                            }
                                        }
                                    }
                                    // Without common points the chain cannot continue: a warning
                                    // is shown, iCond becomes -1 and nothing of this strip is
                                    // written.
                                    if (health == 0.0)
                                    {
                                        namej = Convert.ToString(numModel[i - 1]);
                                        namek = Convert.ToString(numModel[i]);
                                        namet = "Models: " + namej + "-" + namek + "  Common points are absent";
                                        MessageBox.Show(namet, "Models' Join", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        iCond = -1;
                                        return;
                                    }

                                    scaleFoto[i] = scaleFoto[i] / health;
                                    scale12x = scaleFoto[i];
                                    xb11 = xBase[i]; yb11 = yBase[i]; zb11 = zBase[i];
                                    // The shift for model i is the last photo entry stored so far,
                                    // the position returned for the previous model, so positions
                                    // accumulate along the strip.
                                    xt12x = xsPhoto[kPck]; yt12x = ysPhoto[kPck]; zt12x = zsPhoto[kPck];
                                    BorderPointMerger.Basis(xt12x, yt12x, zt12x, out xs12, out ys12, out zs12,
                                                        xb11, yb11, zb11, scale12x, kt1, kt2,
                                                        xFoto, yFoto, zFoto, ref xBlock, ref yBlock, ref zBlock);

                                    if (xs12 == 0.0 && ys12 == 0.0 && zs12 == 0.0) return;
                                    kPck++;
                                    modStr = Convert.ToInt32(numModel[i] / 10000);
                                    photModStr = Convert.ToInt32(numModel[i] - modStr * 10000L);
                                    numPhoto[kPck] = -photModStr;
                                    xsPhoto[kPck] = xs12; ysPhoto[kPck] = ys12; zsPhoto[kPck] = zs12;
                                    // With more than two common points ModelPrecise recomputes the
                                    // photo position from all common point pairs and overwrites
                                    // the entry just stored.
                                    if (health > 2.0)
                                    {
                                        // transformation parameters by all common points of photo models
                                        BorderPointMerger.ModelPrecise(kk1, kk2, kt1, kt2, ref fotoName,
                                                        ref xBlock, ref yBlock, ref zBlock,
                                                        ref xs12, ref ys12, ref zs12);
                                        xsPhoto[kPck] = xs12; ysPhoto[kPck] = ys12; zsPhoto[kPck] = zs12;
                                    } // Соединение по всем точкам

                                    // Transformation by photos, section no. 3
                                    // Define coordinate discrepancies of the common points of the 2nd section
                                    n = 0;
                                    // pBlock collects, for each common name, the distance between
                                    // its block coordinates in the previous and the current model.
                                    for (j = kk1; j <= kk2; j++)
                                    {
                                        for (k = kt1; k <= kt2; k++)
                                        {
                                            if (fotoName[j] == fotoName[k])
                                            {
                                                a12 = xBlock[k] - xBlock[j];
                                                b12 = yBlock[k] - yBlock[j];
                                                c12 = zBlock[k] - zBlock[j];
                                                n = n + 1;
                                                pBlock[n] = Math.Sqrt(a12 * a12 + b12 * b12 + c12 * c12);
                                                pntName[n] = fotoName[k];
                                                break;
                                            }
                                        }
                                    }
                                    // With more than three common points the mean and maximum
                                    // distance are taken; e.g. distances 0.1, 0.1, 0.1 and 0.9
                                    // give a mean of 0.3, and 0.9 exceeds 0.6, so a point is
                                    // flagged.
                                    if (n > 3)
                                    {
                                        sc0 = 0.0; maxx = 0.0;
                                        for (j = 1; j <= n; j++)
                                        {
                                            // namet takes the common point name at the position
                                            // of the largest distance.
                                            if (pBlock[j] > maxx) { maxx = pBlock[j]; namet = pntName[j]; }
                                            sc0 = sc0 + pBlock[j];
                                        }
                                        sc0 = sc0 / n;
                                        if (maxx > 2.0 * sc0)
                                        {
                                            for (k = kt1; k <= kt2; k++)
                                            {
                                                if (namet == fotoName[k])
                                                {
                                                    k0++;
                                                    tr11 = Convert.ToString(i);
                                                    picName = tr11 + "_" + namet;
                                                    kkf++;
                                                    nameTmp1[kkf] = fotoName[k] + picName;
                                                    nameTmp2[kkf] = fotoName[k];
                                                    // Appending the model index and name makes the point
                                                    // unique, e.g. point P7 in model 3 becomes P73_P7,
                                                    // so it no longer matches in the next pass.
                                                    fotoName[k] = fotoName[k] + picName;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // After a rename the remaining models are skipped, since the
                                    // whole strip is chained again in the next pass.
                                    if (k0 > 0) break;
                                }
                            }
                            if (k0 == 0) break;
                        }

                        // Per-model block coordinates go to fileAdd in the fotoAero layout, but
                        // with the model index in place of the strip index.
                        for (i = 1; i <= kMod; i++)
                        {
                            kk1 = kp1Foto[i]; kk2 = kp2Foto[i];
                            // Save result of this strip tranformations
                            wtmod.Write(i); wtmod.Write(numModel[i]); kPnt = kk2 - kk1 + 1;
                            wtmod.Write(kPnt); wtmod.Write(xBase[i]); wtmod.Write(yBase[i]); wtmod.Write(zBase[i]);
                            // Save this transformation
                            for (j = kk1; j <= kk2; j++)
                            {
                                wtmod.Write(fotoName[j]); wtmod.Write(xBlock[j]);
                                wtmod.Write(yBlock[j]); wtmod.Write(zBlock[j]);
                            }
                        }
                        // The photo positions are appended after the last point, under their
                        // negated photo numbers converted to strings as names.
                        j = kp2Foto[kMod];
                        for (i = 1; i <= kPck; i++)
                        {
                            namePhoto[i] = Convert.ToString(numPhoto[i]);
                            j = j + 1;
                            fotoName[j] = namePhoto[i]; xBlock[j] = xsPhoto[i]; yBlock[j] = ysPhoto[i]; zBlock[j] = zsPhoto[i];
                        }
                        modStr = Math.Abs(numPhoto[1]); photModStr = Math.Abs(numPhoto[kPck]);
                        // Strip record: strip index, first and last photo number, total entry
                        // count j, then j name and coordinate records.
                        wFot.Write(ik); wFot.Write(modStr); wFot.Write(photModStr); wFot.Write(j);
                        for (i = 1; i <= j; i++)
                        {
                            // Each name is compared with the stored temporary names and replaced
                            // by the matching original before it is written.
                            if (kkf > 0)
                            {
                                for (k = 1; k <= kkf; k++)
                                {
                                    if (nameTmp1[k] == fotoName[i]) { fotoName[i] = nameTmp2[k]; }
                                }
                            }
                            wFot.Write(fotoName[i]); wFot.Write(xBlock[i]);
                            wFot.Write(yBlock[i]); wFot.Write(zBlock[i]);
                        }
                    }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); iCond = -1; }
                finally { wFot.Close(); fsFotout.Close(); fotRead.Close(); fsPhoto.Close(); wtmod.Close(); fsmodout.Close(); }
                // The input and fileAdd are closed in the finally block.
            } // Object models are created in all strips

            // After a complete join, fileAdd is copied record by record over fotoAero, so fotoAero
            // afterwards holds block coordinates instead of model coordinates in the same layout.
            if (iCond == 0 && File.Exists(fileAdd))
            {
                fsPhoto = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                fotRead = new BinaryReader(fsPhoto);
                if (File.Exists(fotoAero)) File.Delete(fotoAero);
                FileStream fsmodout = new FileStream(fotoAero, FileMode.CreateNew);
                BinaryWriter wtmod = new BinaryWriter(fsmodout);

                try
                {
                    for (ik = 1; ik <= kStrip; ik++)
                    {
                        kMod = kModelStrip[ik];
                        for (i = 1; i <= kMod; i++)
                        {
                            // Here j is the model index written to fileAdd, not the strip index
                            // that ModelPhoto wrote.
                            j = fotRead.ReadInt32();
                            numModel[i] = fotRead.ReadInt64();
                            kPnt = fotRead.ReadInt32();
                            xBase[i] = fotRead.ReadDouble(); yBase[i] = fotRead.ReadDouble(); zBase[i] = fotRead.ReadDouble();
                            wtmod.Write(j); wtmod.Write(numModel[i]); wtmod.Write(kPnt);
                            wtmod.Write(xBase[i]); wtmod.Write(yBase[i]); wtmod.Write(zBase[i]);
                            for (k = 1; k <= kPnt; k++)
                            {
                                namek = fotRead.ReadString();
                                xf = fotRead.ReadDouble();
                                yf = fotRead.ReadDouble();
                                zf = fotRead.ReadDouble();
                                wtmod.Write(namek); wtmod.Write(xf); wtmod.Write(yf); wtmod.Write(zf);
                            }
                        }
                    }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); } finally { fsPhoto.Close(); fotRead.Close(); }
                fsmodout.Close(); wtmod.Close();
            }
        }

        /// <summary>
        /// Reads the block points and the control points; DifCoord matches them and returns the
        /// count and its results through nameCheck and xBase..zBase, which are written to
        /// difControl.
        /// </summary>
        public void DifControl()
        {
            int k, kControl, kCheck;
            int kperCheck = 0;
            kControl = 0;
            FileStream fsBlock, fsContr, fsDif;
            BinaryReader fmodRead, fcontrRead;
            if (File.Exists(aeroBlock))
            {
                fsBlock = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
                fmodRead = new BinaryReader(fsBlock);
                // The same six leading doubles as in ModelPhoto are skipped to reach the point
                // count.
                try { fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble(); fmodRead.ReadDouble();
kControl = fmodRead.ReadInt32();
for (k = 1; k <= kControl; k++) { blockName[k] = fmodRead.ReadString(); xBlock[k] = fmodRead.ReadDouble(); yBlock[k] = fmodRead.ReadDouble(); zBlock[k] = fmodRead.ReadDouble(); }
                } catch (Exception) { Console.WriteLine("The Read operation failed as expected."); } finally { fmodRead.Close(); fsBlock.Close(); }
            }
            if (File.Exists(curControl))
            {
                fsContr = new FileStream(curControl, FileMode.Open, FileAccess.Read);
                fcontrRead = new BinaryReader(fsContr);
                try
                {
                    // Control file layout: Int32 count, then per point a name and three
                    // coordinates.
                    kperCheck = fcontrRead.ReadInt32();
                    for (k = 1; k <= kperCheck; k++)
                    {
                        nameContr[k] = fcontrRead.ReadString();
                        xContr[k] = fcontrRead.ReadDouble(); yContr[k] = fcontrRead.ReadDouble(); zContr[k] = fcontrRead.ReadDouble();
                    }
                }
                catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
                finally { fcontrRead.Close(); fsContr.Close(); }
                BorderPointMerger.DifCoord(kperCheck, nameContr, xContr, yContr, zContr,
                            kControl, blockName, xBlock, yBlock, zBlock,
                            out kCheck, ref nameCheck, ref xBase, ref yBase, ref zBase, ref zCheck);

                // With no matched points the method returns before difControl is touched, so an
                // older file stays in place.
                if (kCheck == 0) return;
                if (File.Exists(difControl)) { File.Delete(difControl); }
                fsDif = new FileStream(difControl, FileMode.CreateNew);
                BinaryWriter difWrite = new BinaryWriter(fsDif);
                // difControl layout: Int32 count, then per point a name and three values;
                // LoadControl reads it in this order.
                difWrite.Write(kCheck);
                for (k = 1; k <= kCheck; k++)
                {
                    difWrite.Write(nameCheck[k]); difWrite.Write(xBase[k]); difWrite.Write(yBase[k]); difWrite.Write(zBase[k]);
                }
                difWrite.Close(); fsDif.Close();
            }
        }

        /// <summary>
        /// iParam 1 reads difTarget and 2 reads difControl; any other value leaves all outputs at
        /// 0. The xBase, yBase and zBase parameters hide the class fields of the same name, so the
        /// caller's arrays are filled, not the fields.
        /// </summary>
        public void LoadControl(int iParam, out int kControl, string[] tmpName,
                            double[] xBase, double[] yBase, double[] zBase,
                            out double dx, out double dy, out double dz)
        {
            FileStream fsControl;
            BinaryReader ctrlRead;
            int kctrl = 0;
            int dxn = 0, dzn = 0;
            kControl = 0; dx = 0.0; dy = 0.0; dz = 0.0;
            if (iParam == 1)
            {
                if (File.Exists(difTarget))
                {
                    fsControl = new FileStream(difTarget, FileMode.Open, FileAccess.Read);
                    ctrlRead = new BinaryReader(fsControl);
                    try
                    {
                        kctrl = ctrlRead.ReadInt32();
                        if (kctrl > 0)
                        {
                            for (int k = 1; k <= kctrl; k++)
                            {
                                tmpName[k] = ctrlRead.ReadString();
                                xBase[k] = ctrlRead.ReadDouble();
                                yBase[k] = ctrlRead.ReadDouble();
                                zBase[k] = ctrlRead.ReadDouble();
                                // Records with all three values nonzero count for both the plan
                                // and the height means.
                                if (xBase[k] != 0.0 && yBase[k] != 0.0 && zBase[k] != 0.0)
                                {
                                    dx = dx + Math.Abs(xBase[k]);
                                    dy = dy + Math.Abs(yBase[k]);
                                    dz = dz + Math.Abs(zBase[k]);
                                    dxn++;
                                    dzn++;
                                }
                                // Records with z exactly 0 count only for the plan means.
                                if (xBase[k] != 0.0 && yBase[k] != 0.0 && zBase[k] == 0.0)
                                {
                                    dx = dx + Math.Abs(xBase[k]);
                                    dy = dy + Math.Abs(yBase[k]);
                                    dxn++;
                                }
                                // Records with x and y exactly 0 count only for the height mean;
                                // other mixes, such as x nonzero with y zero, are read but not
                                // averaged.
                                if (xBase[k] == 0.0 && yBase[k] == 0.0 && zBase[k] != 0.0)
                                {
                                    dz = dz + Math.Abs(zBase[k]);
                                    dzn++;
                                }
                            }
                        }
                    }
                    catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
                    finally { ctrlRead.Close(); fsControl.Close(); }
                    // The results are means of absolute values, e.g. (0.2,-0.4,0.1), (0.6,0.2,0)
                    // and (0,0,-0.3) give dx 0.4, dy 0.3 and dz 0.2.
                    if (dxn > 0) { dx = dx / dxn; dy = dy / dxn; }
                    if (dzn > 0) { dz = dz / dzn; }
                }
                // kControl reports every record read, including those left out of the means, and 0
                // when the file is missing.
                kControl = kctrl;
            }

            if (iParam == 2)
            {
                if (File.Exists(difControl))
                {
                    fsControl = new FileStream(difControl, FileMode.Open, FileAccess.Read);
                    ctrlRead = new BinaryReader(fsControl);
                    try
                    {
                        kctrl = ctrlRead.ReadInt32();
                        if (kctrl > 0)
                        {
                            for (int k = 1; k <= kctrl; k++)
                            {
                                tmpName[k] = ctrlRead.ReadString();
                                xBase[k] = ctrlRead.ReadDouble();
                                yBase[k] = ctrlRead.ReadDouble();
                                zBase[k] = ctrlRead.ReadDouble();
                                if (xBase[k] != 0.0 && yBase[k] != 0.0 && zBase[k] != 0.0)
                                {
                                    dx = dx + Math.Abs(xBase[k]);
                                    dy = dy + Math.Abs(yBase[k]);
                                    dz = dz + Math.Abs(zBase[k]);
                                    dxn++;
                                    dzn++;
                                }
                                if (xBase[k] != 0.0 && yBase[k] != 0.0 && zBase[k] == 0.0)
                                {
                                    dx = dx + Math.Abs(xBase[k]);
                                    dy = dy + Math.Abs(yBase[k]);
                                    dxn++;
                                }
                                if (xBase[k] == 0.0 && yBase[k] == 0.0 && zBase[k] != 0.0)
                                {
                                    dz = dz + Math.Abs(zBase[k]);
                                    dzn++;
                                }
                            }
                        }
                    }
                    catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
                    finally { ctrlRead.Close(); fsControl.Close(); }
                    if (dxn > 0) { dx = dx / dxn; dy = dy / dxn; }
                    if (dzn > 0) { dz = dz / dzn; }
                }
                kControl = kctrl;
            }
        }
        /// <summary>
        /// Copies a camera file whose values are all strings: a camera count, then per camera seven
        /// strings, of which the sixth and seventh give how many three-string and two-string
        /// records follow, e.g. "3" and "2" mean three triples and two pairs. Nothing happens when
        /// the source is missing.
        /// </summary>
        public void CameraCopy(string sCamera1, string sCamera2)
        {
            if (!File.Exists(sCamera1)) return;
            if (File.Exists(sCamera2)) { File.Delete(sCamera2); }
            string namef, namet1, namet2, namet3, namett1, namett3, namett4, tr11;
            FileStream fsCamera2 = new FileStream(sCamera2, FileMode.CreateNew);
            BinaryWriter cCameraWrite = new BinaryWriter(fsCamera2);
            // Camera data saving process
            FileStream fsCamera1 = new FileStream(sCamera1, FileMode.Open, FileAccess.Read);
            BinaryReader cCameraRead = new BinaryReader(fsCamera1);
            int kx1 = 0, ky1 = 0;
            try
            {
                tr11 = cCameraRead.ReadString();
                // kCamera is the shared camera count; a non-numeric count string throws and is
                // caught below, leaving the destination with only what was written before.
                kCamera = Convert.ToInt32(tr11);
                cCameraWrite.Write(tr11);
                for (int k = 1; k <= kCamera; k++)
                {
                    namef = cCameraRead.ReadString(); namet1 = cCameraRead.ReadString(); namet2 = cCameraRead.ReadString();
                    namet3 = cCameraRead.ReadString(); namett1 = cCameraRead.ReadString();
                    namett3 = cCameraRead.ReadString(); namett4 = cCameraRead.ReadString();
                    cCameraWrite.Write(namef); cCameraWrite.Write(namet1); cCameraWrite.Write(namet2);
                    cCameraWrite.Write(namet3); cCameraWrite.Write(namett1);
                    cCameraWrite.Write(namett3); cCameraWrite.Write(namett4);
                    // The counts are parsed after writing, so the seven strings of a camera are
                    // copied even if parsing them fails.
                    kx1 = Convert.ToInt32(namett3); ky1 = Convert.ToInt32(namett4);
                    if (kx1 > 0)
                    {
                        for (int kx = 1; kx <= kx1; kx++)
                        {
                            namef = cCameraRead.ReadString(); namet1 = cCameraRead.ReadString();
                            namet2 = cCameraRead.ReadString();
                            cCameraWrite.Write(namef); cCameraWrite.Write(namet1); cCameraWrite.Write(namet2);
                        }
                    }
                    if (ky1 > 0)
                    {
                        for (int kx = 1; kx <= ky1; kx++)
                        {
                            namef = cCameraRead.ReadString(); namet1 = cCameraRead.ReadString();
                            cCameraWrite.Write(namef); cCameraWrite.Write(namet1);
                        }
                    }
                }
            }
            catch (Exception) { Console.WriteLine("The Read operation failed as expected."); }
            finally { fsCamera1.Close(); cCameraRead.Close(); }
            // The writer is closed after the try block, so a copy stopped by a read failure keeps
            // the records written up to that point.
            cCameraWrite.Close(); fsCamera2.Close();
        }
    }
}
