using System;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using ClassVar;



namespace LibraryCL
{
    public class SaveCustomPost
    {

        public static bool SaveFileGcode(string sFileOut, int iLinesHead, string[,] sHeadInfo, int iLinesFooter, string[,] sFooterInfo, clTools globTools, clFeatNo globFeatNo, FeatElments[] globFeatElm)
        {
            bool bRes = true;
            int I = -1;

            // The backup is taken before the StreamWriter truncates the target, and any older .bak
            // is overwritten because Copy is called with overwrite true.
            string sFileOutSave = sFileOut + ".bak";



            // bRes doubles as a flag: false here means the target exists and must be copied to the
            // backup before it is reopened.
            if (File.Exists(sFileOut)) bRes = false;
            if (bRes || !bRes)
            {
                // Numbers are written with a "." whatever the system culture, as "," separates
                // the values.
                CultureInfo ciOld = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                try
                {
                    if (!bRes)
                    {
                        File.Copy(sFileOut, sFileOutSave, true);
                    }

                    using (StreamWriter Sw = new StreamWriter(sFileOut))
                    {
                        I = 1;
                        SaveHEAD(iLinesHead, sHeadInfo, Sw);
                        I = 2;
                        SaveTOTAL_G(globTools, globFeatNo, globFeatElm, Sw);
                        I = 3;
                        SaveFOOTER(iLinesFooter, sFooterInfo, Sw);
                        I = 4;
                        Sw.Close();
                        I = 5;
                    }
                }
                catch (Exception err)
                {
                    string sTemp1 = err.Message + "\nSaving File Out = " + sFileOut + "\nIndexError = " + I.ToString() + " FileProp Entry Error!";
                    bRes = false;
                }
                finally
                {
                    // Done in finally so the calling thread gets its own culture back even when
                    // writing fails.
                    Thread.CurrentThread.CurrentCulture = ciOld;
                }
            }
            // bRes was set false when an older file existed, so a close that completes restores
            // true.
            if (I == 5) { bRes = true; };

            return bRes;

        }

        /// <summary>
        /// Writes rows 0 through iLinesHead inclusive, so sHeadInfo needs iLinesHead + 1 rows of
        /// name, value and comment. A row with a value becomes "name=value ; comment", and one
        /// whose value is null or empty becomes "name ; comment". With iLinesHead of 0 or less
        /// nothing is written, not even row 0, and the result is false.
        /// </summary>
        public static bool SaveHEAD(int iLinesHead, string[,] sHeadInfo, StreamWriter sw)
        {
            bool bRes = false;

            if (iLinesHead > 0)
            {
                bRes = true;

                for (int I = 0; I <= iLinesHead; I++)
                {
                    if (sHeadInfo[I, 1] != "" && sHeadInfo[I, 1] != null) sw.WriteLine("{0}={1} ; {2}", sHeadInfo[I, 0], sHeadInfo[I, 1], sHeadInfo[I, 2]);
                    else sw.WriteLine("{0} ; {1}", sHeadInfo[I, 0], sHeadInfo[I, 2]);
                }

            }
            return bRes;
        }

        /// <summary>
        /// Writes one line per element from index 0 through globFeatElm[0].Index, so element 0
        /// holds the index of the last element. Each line has 18 comma-separated fields: the fixed
        /// "CL = 1", the coordinates, the feed, spindle and other strings, A, B and the tool
        /// number. The result is true once any element has been visited, whether or not its title
        /// matched.
        /// </summary>
        public static bool SaveTOTAL_G(clTools globTools, clFeatNo globFeatNo, FeatElments[] globFeatElm, StreamWriter sw)
        {
            string sTemp1 = "CL = 1";

            int iTool;
            bool bRes = false;
            // Up to four decimals with trailing zeros dropped: 12.345678 prints as 12.3457 and 5.0
            // as 5. The "." relies on the invariant culture set by the caller.
            string sCoord = "#0.####";


            for (int I = 0; I <= globFeatElm[0].Index; I++)
            {
                string sTemp = "Index = " + I + globFeatElm[I].sTitle;

                // The tool number is found in two steps: the element's feature number picks a tool
                // slot from indexTool_Curr, and that slot picks the number in globTools.iToolNum.
                iTool = globFeatNo.indexTool_Curr[globFeatElm[I].iFetNum];
                bRes = true;


                // All four titles produce identical lines, and an element with any other title
                // gets no line.
                switch (globFeatElm[I].sTitle)
                {
                    case "GOTO_RAPID":

                        sw.WriteLine("{0},{1:" + sCoord + "},{2:" + sCoord + "},{3:" + sCoord + "},{4:" + sCoord + "},{5:" + sCoord + "},{6:" + sCoord + "},{7},{8},{9},{10},{11:" + sCoord + "},{12:" + sCoord + "},{13},{14},{15},{16},{17}", sTemp1, globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK, globFeatElm[I].sFeed, globFeatElm[I].sSpin, globFeatElm[I].s_PowerSensor, globFeatElm[I].s_Pressure, globFeatElm[I].dbA, globFeatElm[I].dbB, globFeatElm[I].s_Leutor, globFeatElm[I].s_ToolDef, globTools.iToolNum[iTool].ToString(), globFeatElm[I].s_Truing, globFeatElm[I].s_Dressing);
                        break;

                    case "GOTO_FEED":
                        sw.WriteLine("{0},{1:" + sCoord + "},{2:" + sCoord + "},{3:" + sCoord + "},{4:" + sCoord + "},{5:" + sCoord + "},{6:" + sCoord + "},{7},{8},{9},{10},{11:" + sCoord + "},{12:" + sCoord + "},{13},{14},{15},{16},{17}", sTemp1, globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK, globFeatElm[I].sFeed, globFeatElm[I].sSpin, globFeatElm[I].s_PowerSensor, globFeatElm[I].s_Pressure, globFeatElm[I].dbA, globFeatElm[I].dbB, globFeatElm[I].s_Leutor, globFeatElm[I].s_ToolDef, globTools.iToolNum[iTool].ToString(), globFeatElm[I].s_Truing, globFeatElm[I].s_Dressing);
                        break;

                    case "GOTO":
                        sw.WriteLine("{0},{1:" + sCoord + "},{2:" + sCoord + "},{3:" + sCoord + "},{4:" + sCoord + "},{5:" + sCoord + "},{6:" + sCoord + "},{7},{8},{9},{10},{11:" + sCoord + "},{12:" + sCoord + "},{13},{14},{15},{16},{17}", sTemp1, globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK, globFeatElm[I].sFeed, globFeatElm[I].sSpin, globFeatElm[I].s_PowerSensor, globFeatElm[I].s_Pressure, globFeatElm[I].dbA, globFeatElm[I].dbB, globFeatElm[I].s_Leutor, globFeatElm[I].s_ToolDef, globTools.iToolNum[iTool].ToString(), globFeatElm[I].s_Truing, globFeatElm[I].s_Dressing);
                        break;
                    case "CYCLE_DRILL":

                        sw.WriteLine("{0},{1:" + sCoord + "},{2:" + sCoord + "},{3:" + sCoord + "},{4:" + sCoord + "},{5:" + sCoord + "},{6:" + sCoord + "},{7},{8},{9},{10},{11:" + sCoord + "},{12:" + sCoord + "},{13},{14},{15},{16},{17}", sTemp1, globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK, globFeatElm[I].sFeed, globFeatElm[I].sSpin, globFeatElm[I].s_PowerSensor, globFeatElm[I].s_Pressure, globFeatElm[I].dbA, globFeatElm[I].dbB, globFeatElm[I].s_Leutor, globFeatElm[I].s_ToolDef, globTools.iToolNum[iTool].ToString(), globFeatElm[I].s_Truing, globFeatElm[I].s_Dressing);
                        break;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Uses the same row format and inclusive bound as SaveHEAD, applied to the footer table;
        /// it writes nothing and returns false when iLinesFooter is 0 or less.
        /// </summary>
        public static bool SaveFOOTER(int iLinesFooter, string[,] sFooterInfo, StreamWriter sw)
        {
            bool bRes = false;

            if (iLinesFooter > 0)
            {
                bRes = true;

                for (int I = 0; I <= iLinesFooter; I++)
                {
                    if (sFooterInfo[I, 1] != "" && sFooterInfo[I, 1] != null) sw.WriteLine("{0}={1} ; {2}", sFooterInfo[I, 0], sFooterInfo[I, 1], sFooterInfo[I, 2]);
                    else sw.WriteLine("{0} ; {1}", sFooterInfo[I, 0], sFooterInfo[I, 2]);
                }

            }
            return bRes;
        }

    }
}
