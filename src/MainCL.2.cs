/*
 * Writes tool-path records out as feature blocks, drives the progress dialog, and manages the
 * temporary files that each feature's lines go into. writeLineS2Pjo_Clf turns one space-separated
 * record into a BEGIN/Index/END block and keeps a running counter through its ref Index.
 * ActWithProgress sets the bar's range once, and showProgress is then called repeatedly to step
 * the bar and wrap it, so the bar keeps moving on long files. openNewFeatFile creates a feature
 * file holding its first line, writeLineS2FeatFile later appends the buffered lines to it, and
 * ori_HeaderOfNcl writes the buffered header lines to a separate file.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace LibraryCL
{
    public partial class MainCL
    {

        /// <summary>
        /// These three fields are static, so every caller and every dialog in the process shares
        /// them, and they keep their values from one load to the next unless code resets them.
        /// </summary>
        public static StreamWriter swOutTmpNCL = null;
        public static string sOutTmpNCL = "-1";
        public static int[] IndexControls = new int[3] { -1, -1, 0 };

        /// <summary>
        /// Writes one feature block for a record and updates the caller's running counter. The
        /// counter goes up by one for each of the listed record codes. It is reset to 0 for a code
        /// starting with 142 and left alone for any other code. In that last case the block shows
        /// -1. The method always returns true, so callers learn nothing about failure from the
        /// result.
        /// </summary>
        public static bool writeLineS2Pjo_Clf(
        StreamWriter sw, ref int Index, string sLine)
        {
            bool bFlag = true;
            // Works on a local copy so that an unknown code can print -1 without disturbing the
            // caller's counter, which is written back only in the counting and reset branches.
            int Tcon = Index;
            string[] sVar = new string[20];
            // The line is trimmed and split on single spaces into at most 20 slots; slot 1 holds
            // the record code that every branch below tests. Slots past the last token stay null,
            // and a line with one token leaves slot 1 null, which falls through to the -1 case.
            Utils.parseLine(sLine.Trim(), ' ', sVar);

            // Each of these codes advances the counter in the same way, so adding a code means
            // adding one more branch with the same two assignments. Example: Index is 4 and the
            // line's code is 61, so Tcon and Index both become 5 and the block shows "Index = 5".
            if (sVar[1] == "1") // 1 UNITS 0 NA 1 IN 2 MM
            {
                Tcon++; Index = Tcon;
            }
            else
                if (sVar[1] == "2") // 2 SETPAR
                {
                    Tcon++; Index = Tcon;
                }
                else
                    if (sVar[1] == "61") // Goto 
                    {
                        Tcon++; Index = Tcon;
                    }
                    else
                        if (sVar[1] == "62") // Rapid
                        {
                            Tcon++; Index = Tcon;
                        }
                        else
                            if (sVar[1] == "87") // Rapid
                            {
                                Tcon++; Index = Tcon;
                            }
                            else
                                if (sVar[1] == "93") // QUEDART
                                {
                                    Tcon++; Index = Tcon;
                                }
                                else
                                    if (sVar[1] == "94") // 94 FEDRAT
                                    {
                                        Tcon++; Index = Tcon;
                                    }
                                    else
                                        if (sVar[1] == "97") // 97 LFL & THETAP
                                        {
                                            Tcon++; Index = Tcon;
                                        }
                                        else
                                            if (sVar[1] == "161") // 161 cutter
                                            {
                                                Tcon++; Index = Tcon;
                                            }
                                            else
                                                if (sVar[1] == "162") // 162 loadtool
                                                {
                                                    Tcon++; Index = Tcon;
                                                }
                                                else
                                                    if (sVar[1] != null && sVar[1].StartsWith("142")) // 142 PARTNO
                                                    {
                                                        Tcon = 0; Index = Tcon;
                                                    }
                                                    else
                                                    {
                                                        // For any other code the caller's Index is kept.
                                                        // Example: Index is 5 and the code is 300, so the
                                                        // block shows "Index = -1" and the next counted
                                                        // record gets 6.
                                                        Tcon = -1;
                                                    }

            // The header line's layout depends on the code. Code 92 prints two value tokens, code
            // 67 prints three, and all others print one. A missing token is null, and
            // String.Format prints null as empty text, so short lines still produce a header.
            if (sVar[1] == "92") // 92 MACHIN
            {
                sw.WriteLine("{0} BEGIN_FEATURE = {1} {2}", sVar[1],
                                (object)sVar[2], (object)sVar[3]);
            }
            else
                if (sVar[1] == "67") // 67 FINI
                {
                    sw.WriteLine("{0} BEGIN_FEATURE = {1} {2} {3}", sVar[1],
                sVar[2], sVar[3], sVar[4]);
                }
                else
                {
                    sw.WriteLine("{0} BEGIN_FEATURE = {1}",
                    sVar[1], sVar[2]);
                }

            // The printed number is the local Tcon, which is -1 for codes that are not counted,
            // not the caller's Index.
            sw.WriteLine(
                "Index = {0}", (object)Tcon.ToString());
            // The END line always repeats only slot 2, even for the codes whose header shows more
            // tokens. A blank line follows so blocks stay separated in the output.
            sw.WriteLine("{0} END_FEATURE = {1}", sVar[1], sVar[2]);            
            sw.WriteLine("");

            return bFlag;
        } // end def

        /// <summary>
        /// Prepares the bar before any showProgress call. It sets the range to 1..iMax, puts the
        /// bar at 1 and makes each PerformStep advance it by iStep. ReadInputFile calls it with
        /// step 1 and maximum 100.
        /// </summary>
        public static void ActWithProgress(
            formProgressBar frm, string fileName, int iStep, int iMax)
        {
            frm.progressBarCLFile.Minimum = (int)(1);
            frm.progressBarCLFile.Maximum = iMax;
            frm.progressBarCLFile.Value = (int)(1);
            frm.progressBarCLFile.Step = iStep;
        } // end Sub

        /// <summary>
        /// Advances the bar one step for each call and refreshes the window title only now and
        /// then. lLen is the size that picks how far the bar must move before the title changes.
        /// iLast belongs to the caller and remembers the bar value last shown in the title, so it
        /// must persist across calls.
        /// </summary>
        public static void showProgress(formProgressBar frm, int lLen, ref int iLast)
        {
            // lStep starts at 10 and is replaced by a larger threshold for each size band below.
            // Example: lLen = 500000 falls in the 320000..1000000 band, so lStep becomes 10000.
            // Every band test uses strict comparisons.
            int lStep = (int)(10);
            if (lLen > 10000 && lLen < 320000)
            {
                lStep = (int)(1000);
            }
            else
                if (lLen > 320000 && lLen < 1000000)
                {
                    lStep = (int)(10000);
                }
                else
                    if (lLen > 1000000 && lLen < 2000000)
                    {
                        lStep = (int)(100);
                    }
                    else
                        if (lLen > 2000000 && lLen < 3000000)
                        {
                            lStep = (int)(200);
                        }
                        else
                            if (lLen > 3000000 && lLen < 4000000)
                            {
                                lStep = (int)(300);
                            }
                            else
                                if (lLen > 5000000 && lLen < 6000000)
                                {
                                    lStep = (int)(400);
                                }
                                else
                                    if (lLen > 6000000 && lLen < 7000000)
                                    {
                                        lStep = (int)(500);
                                    }
                                    else
                                        if (lLen > 7000000 && lLen < 8000000)
                                        {
                                            lStep = (int)(600);
                                        }
                                        else
                                            if (lLen > 8000000 && lLen < 9000000)
                                            {
                                                lStep = (int)(700);
                                            }
                                            else
                                                if (lLen > 9000000 && lLen < 10000000)
                                                {
                                                    lStep = (int)(800);
                                                }
                                                else
                                                    if (lLen > 10000000 && lLen < 11000000)
                                                    {
                                                        lStep = (int)(900);
                                                    }
                                                    else
                                                        if (lLen > 11000000 && lLen < 12000000)
                                                        {
                                                            lStep = (int)(1000);
                                                        }
                                                        else
                                                            if (lLen > 12000000 && lLen < 13000000)
                                                            {
                                                                lStep = (int)(2000);
                                                            }
                                                            else
                                                                if (lLen > 13000000 && lLen < 14000000)
                                                                {
                                                                    lStep = (int)(3000);
                                                                }
                                                                else
                                                                    if (lLen > 14000000 && lLen < 15000000)
                                                                    {
                                                                        lStep = (int)(4000);
                                                                    }
                                                                    else
                                                                        if (lLen > 15000000 && lLen < 16000000)
                                                                        {
                                                                            lStep = (int)(5000);
                                                                        }
                                                                        else
                                                                            if (lLen > 16000000 && lLen < 17000000)
                                                                            {
                                                                                lStep = (int)(6000);
                                                                            }
                                                                            else
                                                                                if (lLen > 17000000 && lLen < 18000000)
                                                                                {
                                                                                    lStep = (int)(7000);
                                                                                }
                                                                                else
                                                                                    if (lLen > 18000000 && lLen < 19000000)
                                                                                    {
                                                                                        lStep = (int)(8000);
                                                                                    }
                                                                                    else
                                                                                        if (lLen > 19000000 && lLen < 20000000)
                                                                                        {
                                                                                            lStep = (int)(9000);
                                                                                        }
                                                                                        else
                                                                                            if (lLen > 20000000 && lLen < 21000000)
                                                                                            {
                                                                                                lStep = (int)(10000);
                                                                                            }
                                                                                            else
                                                                                                if (lLen > 21000000 && lLen < 22000000)
                                                                                                {
                                                                                                    lStep = (int)(20000);
                                                                                                }
                                                                                                else
                                                                                                    if (lLen > 22000000 && lLen < 23000000)
                                                                                                    {
                                                                                                        lStep = (int)(30000);
                                                                                                    }
                                                                                                    else
                                                                                                        if (lLen > 23000000 && lLen < 24000000)
                                                                                                        {
                                                                                                            lStep = (int)(40000);
                                                                                                        }
                                                                                                        else
                                                                                                            if (lLen > 24000000 && lLen < 25000000)
                                                                                                            {
                                                                                                                lStep = (int)(50000);
                                                                                                            }
                                                                                                            else
                                                                                                                if (lLen > 25000000 && lLen < 26000000)
                                                                                                                {
                                                                                                                    lStep = (int)(60000);
                                                                                                                }
                                                                                                                else
                                                                                                                    if (lLen > 26000000 && lLen < 27000000)
                                                                                                                    {
                                                                                                                        lStep = (int)(70000);
                                                                                                                    }
                                                                                                                    else
                                                                                                                        if (lLen > 27000000 && lLen < 28000000)
                                                                                                                        {
                                                                                                                            lStep = (int)(80000);
                                                                                                                        }
                                                                                                                        else
                                                                                                                            if (lLen > 28000000 && lLen < 29000000)
                                                                                                                            {
                                                                                                                                lStep = (int)(90000);
                                                                                                                            }
                                                                                                                            else
                                                                                                                                if (lLen > 29000000 && lLen < 30000000)
                                                                                                                                {
                                                                                                                                    lStep = (int)(100000);
                                                                                                                                }
                                                                                                                                else
                                                                                                                                    if (lLen > 30000000 && lLen < 31000000)
                                                                                                                                    {
                                                                                                                                        lStep = (int)(110000);
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                        if (lLen > 31000000 && lLen < 32000000)
                                                                                                                                        {
                                                                                                                                            lStep = (int)(120000);
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                            if (lLen > 32000000)
                                                                                                                                            {
                                                                                                                                                lStep = (int)(150000);
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                            {
                                                                                                                                                lLen = (int)(10);
                                                                                                                                            }

            // The bar is not meant to reach its end. Once the value passes Maximum - 2, it returns
            // to 1 and iLast returns to 0, so the bar cycles for as long as lines keep coming.
            // With the 1..100 range and step 1, the value 99 triggers the wrap.
            frm.progressBarCLFile.PerformStep();
            if (frm.progressBarCLFile.Value > frm.progressBarCLFile.Maximum - 2)
            {
                iLast = 0;
                frm.progressBarCLFile.Value = (int)(1);
            }

            // The title is rewritten only after the bar has moved more than lStep past iLast. This
            // limits how often the window is redrawn. Example with lStep 10 and iLast 0: the title
            // first changes at value 11, then iLast is 11 and the next change comes at 22.
            if (frm.progressBarCLFile.Value - iLast > lStep)
            {
                frm.Text = "Tool path loading.... " + frm.progressBarCLFile.Value.ToString() + " [#lines]";
                iLast = frm.progressBarCLFile.Value;
            }
        } // end Function

        /// <summary>
        /// Creates the feature file, or overwrites it if it already exists, with the given line as
        /// its only content. It returns true on success. On any exception it shows a message box
        /// and returns false instead of throwing, so a caller continues even when the file could
        /// not be created.
        /// </summary>
        public static bool openNewFeatFile(string LogFileName, string sLine)
        {
            bool bFlag = false;
            try
            {
                // The StreamWriter(path) constructor truncates an existing file, so a second call
                // with the same name discards everything written there earlier.
                using (StreamWriter sw = new StreamWriter(LogFileName))
                {
                    sw.WriteLine(sLine);
                    sw.Close();

                    bFlag = true;
                }

            }
            catch (Exception e)
            {
                // The error is reported modally here and then swallowed, so the method's return
                // value is the only way a caller can tell that the file is missing.
                MessageBox.Show(e.Message + "Can't Save the File " + LogFileName,
                "File FeatNo Error!",
                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return bFlag;

        } //  end Sub 

        public static bool writeLineS2FeatFile(string LogFileName, int Index, string[] sLines)
        {
            // This text is always added, making the file longer over time
            // if it is not deleted.
            bool bFg = true;

            // File.AppendText creates the file if it does not exist, so this succeeds even when
            // openNewFeatFile failed earlier.
            using (StreamWriter sw = File.AppendText(LogFileName))
            {
                // The loop bound is inclusive, so Index must be the position of the last filled
                // slot, not a count. Example: Index 41 writes sLines[0] through sLines[41], which
                // is 42 lines.
                for (int iModLen = 0; iModLen <= Index; iModLen++)
                {
                    sw.WriteLine(sLines[iModLen]);
                }

                sw.Close();
            }
            return bFg;
        } // writeLineS2FeatFile

        /// <summary>
        /// Writes the buffered header lines to a fixed file in the temp folder, overwriting any
        /// earlier copy. It clears bHeadFile only after the file is written, so the caller can tell
        /// the header has been saved. It returns false, and leaves bHeadFile unchanged, when
        /// nothing is written or the write fails.
        /// </summary>
        public static bool ori_HeaderOfNcl(ref bool bHeadFile, 
            string sTempFolder, int Index, string[] sLines)
        {
            bool bFg = false;
            // The name is fixed, so every call in the same temp folder replaces the same file.
            string LogFileName = sTempFolder + "\\Head_Program_Ori.txt";
            // A header of only one buffered line (Index 0), or an empty buffer (-1), is skipped
            // entirely, and the method returns false.
            if (Index > 0)
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(LogFileName))
                    {
                        // Two comment lines, a credit line and the current local date and time,
                        // come before the buffered lines.
                        sw.WriteLine("$$  Done By : BellaVo Inc. URL = www.bellavo-site.example");
                        sw.WriteLine("$$  Date = {0}", DateTime.Now);
                        for (int iModLen = 0; iModLen <= Index; iModLen++)
                        {
                            sw.WriteLine(sLines[iModLen]);
                        }

                        sw.Close();
                        // bHeadFile is cleared inside the using block, after all lines are
                        // written, so a failed write leaves it true and the header can be tried
                        // again.
                        bHeadFile = false;
                        bFg = true;
                    }
                }
                catch (Exception e)
                {
                    // A failure is shown to the user and not rethrown. bFg stays false, which is
                    // how the caller learns of it.
                    MessageBox.Show(e.Message + "Can't Save the File " + LogFileName,
                    "File FeatNo Error!",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }

            return bFg;
        }
    }// end MainCL

}
