/*
 * Writes an APT-style cutter location file. It starts with a head copied from a template with the
 * first tool's data filled in, followed by the motion statements of the feature elements and a
 * fixed closing block. SaveClFile uses the same backup, invariant-culture and step-counter pattern
 * as SaveFileGcode, calling SaveHEAD, SaveTOTAL_CL and SaveFOOTER on one writer in that order.
 * Inside SaveTOTAL_CL, LoadTool inserts a tool-change block whenever the tool slot changes.
 * outPPRINT and outCUTCOMP emit the optional print and cutter-compensation statements ahead of
 * each motion.
 */
using System;
using System.Windows.Forms;

using System.IO;
using System.Globalization;
using System.Threading;
using ClassVar;

using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace LibraryCL
{
    public class Save_CL_File
    {


        public static bool SaveClFile(string sTempFolder, string sFileOut, int iLinesHead, string[,] sHeadInfo, int iLinesFooter, string[,] sFooterInfo, clTools globTools, clFeatNo globFeatNo, FeatElments[] globFeatElm, FeatElmentsExtra globFeatElmExtra)
        {
            bool bRes = true;
            int I = -1;

            string sFileOutSave = sFileOut + ".bak";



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

                    // Encoding.Default is also the encoding SaveHEAD reads the head template with,
                    // so the template lines are read and written in one encoding.
                    using (StreamWriter Sw = new StreamWriter(sFileOut, false, System.Text.Encoding.Default))
                    {

                        I = 1;
                        SaveHEAD(globTools, sTempFolder, Sw);
                        I = 2;
                        SaveTOTAL_CL(globTools, globFeatNo, globFeatElm, globFeatElmExtra, Sw);

                        I = 3;

                        SaveFOOTER(Sw);

                        I = 4;
                        Sw.Close();
                        I = 5;
                    }
                }
                catch (System.Exception err)
                {
                    string sTemp1 = err.Message + "\nSaving File Out = " + sFileOut + "\nIndexError = " + I.ToString() + " FileProp Entry Error!";
                    bRes = false;

                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = ciOld;
                }
            }
            if (I == 5) { bRes = true; };

            return bRes;

        }



        /// <summary>
        /// Copies Head_Program_Ori.txt from sTempFolder line by line, replacing tool-specific lines
        /// with data from tool slot 0. If the template is absent, nothing is written and the result
        /// is false, while SaveClFile goes on with the body anyway.
        /// </summary>
        public static bool SaveHEAD(clTools globTools, string sTempFolder, StreamWriter sw)
        {
            bool bRes = false;

            string sName = sTempFolder + "\\Head_Program_Ori.txt";
			string StrTag = "";
			string[] sTemp2 = { "LOADTL", "$$-> CUTTER", "SET / OFSETL", "SPINDL", "TURRET", "" };
			string sTemp3 = "CLW";

			if (File.Exists(sName))
			{
				bRes = true;

				using (StreamReader FileIn = new StreamReader(sName, System.Text.Encoding.Default, false))
				{
					while ((StrTag = FileIn.ReadLine()) != null)
					{
						// The prefixes are tested in order and the first match wins. A line
						// starting with LOADTL or TURRET becomes a LOADTL statement for slot 0, so
						// a TURRET line turns into LOADTL too. Lines matching no prefix are copied
						// unchanged.
						if (StrTag.StartsWith(sTemp2[0]) || StrTag.StartsWith(sTemp2[4]))
						{
							StrTag = "LOADTL / " + globTools.iToolNum[0].ToString() + ",  OSETNO,  " + globTools.iOffsetLen[0].ToString() + " $$-> " + globTools.sComment[0] ;
						}
						else if (StrTag.StartsWith(sTemp2[1]))
						{
							StrTag = "$$-> CUTTER / " + globTools.fDiameter[0].ToString();
						}
						else if (StrTag.StartsWith(sTemp2[2]))
						{
							StrTag = "SET / OFSETL, " + globTools.iOffsetFix[0].ToString();
						}
						else if (StrTag.StartsWith(sTemp2[3]))
						{
							// The RPM value is replaced by fSpindle[0], and the text
							// Utils.DivideStr returns for the original line is appended after it.
							sTemp3 = Utils.DivideStr(StrTag, true, false, true, ',');
							StrTag = "SPINDL / RPM, " + globTools.fSpindle[0].ToString() + sTemp3;
						}
						sw.WriteLine("{0}", StrTag);
					}
					FileIn.Close();
				}
			}


            return bRes;
        }

        /// <summary>
        /// Walks elements 0 through globFeatElm[0].Index. Before an element whose tool slot differs
        /// from the last one loaded, it inserts a tool-change block, then writes the element's
        /// statements by title. Elements flagged bDel get no statements, but a tool change found on
        /// them is still written. Untreated titles are skipped, and the result is true once any
        /// element is visited.
        /// </summary>
        public static bool SaveTOTAL_CL(clTools globTools, clFeatNo globFeatNo, FeatElments[] globFeatElm, FeatElmentsExtra globFeatElmExtra, StreamWriter sw)
        {
            string sTemp1 = "";

            int iTool;
            bool bRes = false;
			// At least one and at most seven decimals: 5 prints as 5.0 and 1.23456789 as
			// 1.2345679.
			string sCoord = "#0.0######";

            // Starts at slot 0 because SaveHEAD already loads slot 0. For example, slots 0, 0, 2,
            // 2, 0 call LoadTool at the third element (slot 2) and at the fifth (back to 0), but
            // not at the first.
            int iToolIndex1 = 0;

            for (int I = 0; I <= globFeatElm[0].Index; I++)
            {



                if (I > 0 && globFeatElm[I].IndexOri == globFeatElm[I - 1].IndexOri)
                {
                    sTemp1 = "Index[" + (I - 1) + "]= " + globFeatElm[I - 1].IndexOri + "Index[" + I + "]= " + globFeatElm[I].IndexOri;
                }

                iTool = globFeatNo.indexTool_Curr[globFeatElm[I].iFetNum];



                // Slot -1, or a tool number of -1, writes no change block and keeps the last
                // loaded slot current.
                if (iTool > -1 && globTools.iToolNum[iTool] > -1 && iToolIndex1 != iTool)
                {
                    sTemp1 = "Tool[" + iTool + "]= " + globTools.iToolNum[iTool].ToString();
                    iToolIndex1 = iTool;
                    LoadTool(iTool, globTools, globFeatElm[I], sw);
                }

                bRes = true;

                if (globFeatElm[I].dbX > 730 && globFeatElm[I].dbX < 731) sTemp1 = sTemp1 + " X= " + globFeatElm[I].dbX + " Y=" + globFeatElm[I].dbY + " Z=" + globFeatElm[I].dbZ;

                if (!globFeatElm[I].bDel)
                {

                    switch (globFeatElm[I].sTitle)
                    {
                        case "GOTO_RAPID":
                            outPPRINT(globFeatElm[I], sw);
                            // RAPID comes before the GOTO so the rapid mode covers this move; no
                            // other title writes it.
                            sw.WriteLine("RAPID ");
                            outCUTCOMP(globFeatElm[I], sw);
                            sw.WriteLine("GOTO / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}", globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK);
                            break;

                        case "GOTO_ROTATE":
                            outPPRINT(globFeatElm[I], sw);
                            outCUTCOMP(globFeatElm[I], sw);
                            // A prepared feed line is written verbatim when it is non-empty and
                            // does not start with "<None>"; otherwise FEDRAT is built from the
                            // feed value and its unit.
                            if (globFeatElm[I].sFeedLine.Length > 0 && !globFeatElm[I].sFeedLine.StartsWith("<None>"))
                            {
                                sw.WriteLine("{0}", globFeatElm[I].sFeedLine);
                            }
                            else
                            {
                                sw.WriteLine("FEDRAT / {0},  {1}", globFeatElm[I].sFeed, globFeatElm[I].sFeedUnit);
                            }

                            // A, B and C are each written as incremental counter-clockwise
                            // rotations, even when the angle is 0, before the linear GOTO.
                            sw.WriteLine("ROTATE / AAXIS, INCR, {0:" + sCoord + "}, CCW", globFeatElm[I].dbA);
                            sw.WriteLine("ROTATE / BAXIS, INCR, {0:" + sCoord + "}, CCW", globFeatElm[I].dbB);
                            sw.WriteLine("ROTATE / CAXIS, INCR, {0:" + sCoord + "}, CCW", globFeatElm[I].dbC);
                            sw.WriteLine("GOTO / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}", globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK);
                            break;

                        case "GOTO_FEED":
                            outPPRINT(globFeatElm[I], sw);
                            outCUTCOMP(globFeatElm[I], sw);
                            if (globFeatElm[I].sFeedLine.Length > 0 && !globFeatElm[I].sFeedLine.StartsWith("<None>"))
                            {

                                sw.WriteLine("{0}", globFeatElm[I].sFeedLine);
                            }
                            else
                            {
                                sw.WriteLine("FEDRAT / {0},  {1}", globFeatElm[I].sFeed, globFeatElm[I].sFeedUnit);
                            }
                            sw.WriteLine("GOTO / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}", globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK);
                            break;

                        case "GOTO":
							outPPRINT(globFeatElm[I], sw);
							outCUTCOMP(globFeatElm[I], sw);
                            sw.WriteLine("GOTO / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}", globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK);
							if (globFeatElm[I].sTag == "CYCLE_OFF") sw.WriteLine("CYCLE / OFF");
							break;

                        case "CIRCLE":
                            outPPRINT(globFeatElm[I], sw);
                            outCUTCOMP(globFeatElm[I], sw);
                           
                            // The feed line is written only when the feed differs from the
                            // previous element's. Reading element I - 1 relies on a CIRCLE never
                            // being element 0, and unlike GOTO_FEED there is no FEDRAT fallback.
                            if (globFeatElm[I].sFeed != globFeatElm[I - 1].sFeed && globFeatElm[I].sFeedLine != "<None>")
                            {
                                sw.WriteLine("{0}", globFeatElm[I].sFeedLine);
                            }
                            // CIRCLE gives the centre, axis vector and radius; the GOTO after it
                            // goes to the arc end point dbXe, dbYe, dbZe with the element's I, J,
                            // K.
                            sw.WriteLine("CIRCLE / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}, {6:" + sCoord + "}", globFeatElm[I].dbCx, globFeatElm[I].dbCy, globFeatElm[I].dbCz, globFeatElm[I].dbCi, globFeatElm[I].dbCj, globFeatElm[I].dbCk, globFeatElm[I].dbR);
                            sw.WriteLine("GOTO / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}", globFeatElm[I].dbXe, globFeatElm[I].dbYe, globFeatElm[I].dbZe, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK);
                            break;

                        case "CYCLE_DRILL":
                            outPPRINT(globFeatElm[I], sw);
                            // The cycle statement is taken from sCycLine as stored, and no CUTCOM
                            // is written for drilling.
                            sw.WriteLine("{0}",globFeatElm[I].sCycLine );
                            sw.WriteLine("GOTO / {0:" + sCoord + "}, {1:" + sCoord + "}, {2:" + sCoord + "}, {3:" + sCoord + "}, {4:" + sCoord + "}, {5:" + sCoord + "}", globFeatElm[I].dbX, globFeatElm[I].dbY, globFeatElm[I].dbZ, globFeatElm[I].dbI, globFeatElm[I].dbJ, globFeatElm[I].dbK);
                            if (globFeatElm[I].sTag == "CYCLE_OFF") sw.WriteLine("CYCLE / OFF");

                            break;
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// Writes a tool-change block for slot Ix. It switches off coolant, length offset and
        /// spindle, ends the previous section and labels the feature. It then loads the tool with
        /// its offset and comment, sets the cutter and offset, and writes an identity CSYS over
        /// three continued lines. Finally it starts the spindle in the element's direction, sets
        /// coolant and switches to RAPID. Always returns true.
        /// </summary>
        public static bool LoadTool(int Ix, clTools globTools, FeatElments globFeatElm, StreamWriter sw)
        {
            bool bRet = false;



            string[] sTemp;
            int index;
            int iLine, I;

            string[] sBuild1 = { "COOLNT / OFF",
                                  "SET / OFSETL,  OFF",
                                  "SPINDL / OFF",
                                  "$$-> END /  ",
                                  globFeatElm.sFetNum,
                                  "PPRINT / START PROCEEDER # " + globFeatElm.iFetNum,
                                  "LOADTL / " + globTools.iToolNum[Ix].ToString() + ",  OSETNO,  " + globTools.iOffsetLen[Ix].ToString() + " $$-> " + globTools.sComment[Ix],
                                  "$$-> CUTTER / " + globTools.fDiameter[Ix].ToString(),
                                  "SET / OFSETL, " + globTools.iOffsetFix[Ix].ToString(),
                                 "$$-> CSYS / 1.0000000000, 0.0000000000, 0.0000000000, 0.0000000000,  $",
                                  "            0.0000000000, 1.0000000000, 0.0000000000, 0.0000000000,  $",
                                  "            0.0000000000, 0.0000000000, 1.0000000000, 0.0000000000",
                                  "SPINDL / RPM, " + globTools.fSpindle[Ix].ToString() + ",  " + globFeatElm.sSpinDirc,
                                  "COOLNT / " + globFeatElm.sCool,
                                  "RAPID ",
                                  " " };

            sTemp = sBuild1;

            index = sBuild1.Length - 1;

            bRet = true;

            iLine = (index);

            // The loop stops before the last entry, so of the 16 entries the trailing " " is never
            // written and the block ends with RAPID.
            for (I = 0; I < iLine; I++)
            {
                sw.WriteLine("{0}", sTemp[I]);
            }


            return bRet;

        }

        /// <summary>
        /// Closes the program by resetting the translation, turning off coolant, offset and
        /// spindle, ending the section and writing FINI. The same Length - 1 bound as LoadTool
        /// leaves out the final " ", so 6 of the 7 lines are written.
        /// </summary>
        public static bool SaveFOOTER(StreamWriter sw)
        {
            bool bRet = false;



            string[] sTemp;
            int index;
            int iLine, I;

            string[] sBuild1 = {
								"$$-> TRANS / 0.0000000000, 0.0000000000, 0.0000000000",
                                  "COOLNT / OFF",
                                  "SET / OFSETL,  OFF",
                                  "SPINDL / OFF",
                                  "$$-> END / ","FINI ", " "};

            sTemp = sBuild1;
            index = sBuild1.Length -1;

            bRet = true;

            iLine = (index);

            for (I = 0; I < iLine; I++)
            {
                sw.WriteLine("{0}", sTemp[I]);
            }


            return bRet;

        }

        public static bool outPPRINT(FeatElments globFeatElm, StreamWriter sw)
        {
            bool bRet = false;

            bRet = true;

            // Null, empty and "<None>" entries are skipped, and the rest are written in array
            // order; always returns true.
            foreach (string s in globFeatElm.sPPrint)
            {
                if (s != null && s != "<None>" && s.Length > 0) sw.WriteLine(s);
            }

            return bRet;
        }

        public static bool outCUTCOMP(FeatElments globFeatElm, StreamWriter sw)
        {
            bool bRet = false;

            // Nothing is written and false is returned when the direction is null or "<None>".
            // "OFF" writes a bare "CUTCOM / OFF", and any other direction is followed by
            // sOffsetDia.
            if (globFeatElm.sCutComDirc != "<None>" && globFeatElm.sCutComDirc != null)
            {
                bRet = true;
                if (globFeatElm.sCutComDirc != "OFF") sw.WriteLine("CUTCOM / {0},  {1}", globFeatElm.sCutComDirc, globFeatElm.sOffsetDia);
                else sw.WriteLine("CUTCOM / {0}", globFeatElm.sCutComDirc);
            }

                return bRet;
        }

    }

}
