/*
 * Turns parsed tool-path records into entries in the shared tool and feature tables, and supplies
 * helpers for units, feed rate, cutter size, transformation matrices, encodings and line reading.
 * def_PARTNO and def_FEATNO decide whether a record starts a new feature. If it does, they call
 * the matching Begin_ method to claim a slot and name its file, then create that file with the
 * triggering line and reset the caller's line buffer. Lines then build up in sLines until def_END
 * appends the whole buffer to the current slot's file and closes the feature. globFeatNo.Index and
 * globTools.Index mark the current slots and are advanced before each new entry is written.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace LibraryCL
{
    public partial class MainCL
    {
        /// <summary>
        /// Records one LOADTOOL in the next tool slot and returns true if the record had any
        /// tokens. Token 0 must be an integer, because int.Parse throws otherwise.
        /// </summary>
        private static bool LoadToolUpdateVar(ClassCL.cl_LOADTOOL_34_1 CL_LoadTool,
        ClassVar.clTools globTools)
        {
            bool bTypeLOADTOOL = false;

            // iVar is the index of the record's last token, so -1 means there are no tokens and
            // nothing is changed.
            if (CL_LoadTool.iVar > -1)
            {
                bTypeLOADTOOL = true;
                globTools.Index++;
                // The tool index is advanced first, so every field below is written to the new
                // slot.
                globTools.iToolNum[globTools.Index] = int.Parse(CL_LoadTool.sVar[0]);

                // With three or more tokens, the offset comes from the OSETNO pair and the comment
                // comes from the last token. If those markers are absent, those slots keep
                // whatever they already held.
                if (CL_LoadTool.iVar > 1)
                {
                    // The offset number is expected two tokens after OSETNO. It is parsed only
                    // when that token exists.
                    if (CL_LoadTool.sVar[1].StartsWith("OSETNO"))
                    {
                        if (CL_LoadTool.sVar[2] != null)
                        {
                            globTools.iOffsetLen[globTools.Index] = int.Parse(CL_LoadTool.sVar[2]);
                        }
                    }

                    // Only a last token beginning with $$-> is treated as the tool's comment.
                    if (CL_LoadTool.sVar[CL_LoadTool.iVar].StartsWith("$$->"))
                    {
                        globTools.sComment[globTools.Index] =
                        Utils.DivideStr(CL_LoadTool.sVar[CL_LoadTool.iVar], false, false, false, ' ');
                    }
                }
                else
                {
                    // A short LOADTOOL uses the tool number as its own offset and stores the text
                    // "None" as its comment.
                    globTools.iOffsetLen[globTools.Index] = globTools.iToolNum[globTools.Index];
                    globTools.sComment[globTools.Index] = "None";
                }
            }

            return bTypeLOADTOOL;
        } // LoadToolUpdateVar()

        /// <summary>
        /// Opens a feature slot for a PARTNO record under the fixed feature number 1001 and names
        /// the file its lines will go to. When bFlag1stProg is set, every PARTNO after the first
        /// goes back to the previous slot and gives it a new numbered header file name, so the
        /// header is written in parts rather than using up slots.
        /// </summary>
        private static bool Begin_PartNoUpdateVarCL(bool bFlag1stProg,
        string sTempFolder, int Tools_Index,
        ClassCL.cl_PARTNO_77_4 CL_Partno,
        ClassVar.clFeatNo globFeatNo)
        {
            bool bTypePartNo = false;
            if (CL_Partno.iVar > -1)
            {
                bTypePartNo = true;

                // The slot is claimed before the flag is checked. In the header case, the number
                // 1001 is written to the new slot before the index may be moved back.
                globFeatNo.Index++;
                globFeatNo.indexFeatno[globFeatNo.Index] = 1001;
                if (bFlag1stProg)
                {
                    // Moving the index back to the previous slot gives it the next numbered header
                    // file. Example: Index 0 advances to 1 and then returns to 0, IndexFiles goes
                    // from 1 to 2, and slot 0 is renamed Head_Program2.txt.
                    if (globFeatNo.Index > 0)
                    {
                        globFeatNo.Index--;
                        globFeatNo.IndexFiles++;
                        globFeatNo.sFeatnoFileName[globFeatNo.Index] =
                        sTempFolder + "\\Head_Program" + globFeatNo.IndexFiles + ".txt";
                    }
                    else
                    {
                        // The very first header slot gets the name without a number and starts the
                        // file counter at 1, which the branch above then increases.
                        globFeatNo.IndexFiles = 1;
                        globFeatNo.sFeatnoFileName[globFeatNo.Index] =
                        sTempFolder + "\\Head_Program.txt";

                    }
                }
                else
                {
                    // Otherwise the slot gets its own file, as in Begin_FeatNoUpdateVarCL: the
                    // first slot gives Feat_1001_0.txt.
                    globFeatNo.sFeatnoFileName[globFeatNo.Index] =
                    sTempFolder + "\\Feat_" +
                    globFeatNo.indexFeatno[globFeatNo.Index].ToString() +
                    "_" + globFeatNo.Index.ToString() + ".txt";
                }
                // The new slot starts with no counted lines. def_END later sets the real count.
                globFeatNo.indexLines[globFeatNo.Index] = 0;
                // A negative tool index means no tool has been loaded yet. It is stored as -1 so
                // every slot uses one "no tool" value.
                if (Tools_Index < 0)
                {
                    globFeatNo.indexTool_Curr[globFeatNo.Index] = -1;
                }
                else
                {
                    globFeatNo.indexTool_Curr[globFeatNo.Index] = Tools_Index;
                }
                // The title joins the record's control word, divider and first value with single
                // spaces.
                globFeatNo.sFeatnoTitle[globFeatNo.Index] = CL_Partno.sControl + " " +
                CL_Partno.sDivid + " " + CL_Partno.sVar[0];
            }
            return bTypePartNo;
        } // Begin_PartNoUpdateVarCL()

        /// <summary>
        /// Same as Begin_PartNoUpdateVarCL, but the feature number comes from the record's first
        /// token, which must be an integer. Example: token "5" while Index becomes 3 names the slot
        /// Feat_5_3.txt, so repeated feature numbers still get separate files.
        /// </summary>
        private static bool Begin_FeatNoUpdateVarCL(bool bFlag1stProg,
        string sTempFolder, int Tools_Index,
        ClassCL.cl_FEATNO_77_3 CL_Featno,
        ClassVar.clFeatNo globFeatNo)
        {
            bool bTypeFeatNo = false;
            if (CL_Featno.iVar > -1)
            {
                bTypeFeatNo = true;

                globFeatNo.Index++;
                // The number is stored in the new slot even when the header branch below moves the
                // index back, so in that case it stays in the slot after the current one.
                globFeatNo.indexFeatno[globFeatNo.Index] = int.Parse(CL_Featno.sVar[0]);
                if (!bFlag1stProg)
                {
                    globFeatNo.sFeatnoFileName[globFeatNo.Index] =
                    sTempFolder + "\\Feat_" +
                    globFeatNo.indexFeatno[globFeatNo.Index].ToString() +
                    "_" + globFeatNo.Index.ToString() + ".txt";
                }
                else
                {                    
                    // As in the PARTNO case, every feature after the first goes back to the
                    // previous slot and gives it the next numbered header file name instead of
                    // claiming a new slot.
                    if (globFeatNo.Index > 0)
                    {
                        globFeatNo.Index--;
                        globFeatNo.IndexFiles++;
                        globFeatNo.sFeatnoFileName[globFeatNo.Index] =
                        sTempFolder + "\\Head_Program" + globFeatNo.IndexFiles + ".txt";
                    }
                    else
                    {
                        globFeatNo.IndexFiles = 1;                        
                        globFeatNo.sFeatnoFileName[globFeatNo.Index] =
                        sTempFolder + "\\Head_Program.txt";
                    }
                }

                globFeatNo.indexLines[globFeatNo.Index] = 0;
                if (Tools_Index < 0)
                {
                    globFeatNo.indexTool_Curr[globFeatNo.Index] = -1;
                }
                else
                {
                    globFeatNo.indexTool_Curr[globFeatNo.Index] = Tools_Index;
                }
                globFeatNo.sFeatnoTitle[globFeatNo.Index] = 
                CL_Featno.sControl + " " +
                CL_Featno.sDivid + " " + CL_Featno.sVar[0];
            }
            return bTypeFeatNo;
        } // Begin_FeatNoUpdateVarCL()
        

        /// <summary>
        /// Handles a PARTNO record while the header is still being collected. Only the first such
        /// record, while bFeat1st is true, opens a feature. It returns true when the record was
        /// taken, even if no slot could be opened; bFeatOnOf reports whether a feature is now open.
        /// </summary>
        internal static bool def_PARTNO(
        bool bFlag1stProg, string sTempFolder, 
        int globTools_Index, ClassCL.cl_PARTNO_77_4 CL_Partno,
        ClassVar.clFeatNo globFeatNo, string lineBuffer, 
        int iMax, ref int iLines, ref string[] sLines, 
        int iVar, string[] sVar,
        ref bool bHeadFile, ref bool bFeat1st, ref bool bFeatOnOf)
        {
            bool bTypePARTNO = false;

            if (iVar > -1)
            {
                // A first value beginning with OFF does not start a feature.
                if (!CL_Partno.sVar[0].StartsWith("OFF"))
                {
                    // Outside the header phase (bHeadFile false) a PARTNO is ignored here, unlike
                    // def_FEATNO, which opens a feature in that phase too.
                    if (bHeadFile)
                    {
                        if (bFeat1st)
                        {
                            bTypePARTNO = true;

                            // bFeat1st is cleared before the slot is opened, so a later PARTNO or
                            // FEATNO in the header phase cannot open a second one, whatever the
                            // outcome here.
                            bFeat1st = false;
                            bFeatOnOf = Begin_PartNoUpdateVarCL(bFlag1stProg, sTempFolder,
                            globTools_Index, CL_Partno, globFeatNo);
                            // The file gets the raw record line as its first line. The buffer is
                            // then replaced and iLines set to -1, so the next buffered line lands
                            // at index 0 and def_END writes only lines that come after this one.
                            if (bFeatOnOf)
                            {
                                openNewFeatFile(
                                    globFeatNo.sFeatnoFileName[globFeatNo.Index], lineBuffer);
                                // A new array of iMax slots replaces the caller's buffer through
                                // ref, so the earlier lines are no longer reachable from the
                                // caller's variable.
                                sLines = new String[iMax];
                                iLines = -1;
                            }
                        }
                    }
                }
            }

            return bTypePARTNO;            
        }

        /// <summary>
        /// Handles a FEATNO record. In the header phase it opens a feature only for the first
        /// record, as def_PARTNO does. After the header phase, every FEATNO whose first value does
        /// not begin with OFF opens a new feature slot and file.
        /// </summary>
        internal static bool def_FEATNO(
            bool bFlag1stProg,
            string sTempFolder, int globTools_Index,
            ClassCL.cl_FEATNO_77_3 CL_Featno,
            ClassVar.clFeatNo globFeatNo, string lineBuffer, int iMax,
            ref int iLines, ref string[] sLines, int iVar, string[] sVar,
            ref bool bHeadFile, ref bool bFeat1st, ref bool bFeatOnOf)
        {
            bool bTypeFEATNO = false;

            if (iVar > -1)
            {
                if (!CL_Featno.sVar[0].StartsWith("OFF"))
                {
                    // In the header phase this gating matches def_PARTNO exactly, including
                    // clearing bFeat1st before the slot is opened.
                    if (bHeadFile)
                    {                        
                        if (bFeat1st)
                        {
                            bTypeFEATNO = true;
                            bFeat1st = false;
                            bFeatOnOf = Begin_FeatNoUpdateVarCL(
                            bFlag1stProg, sTempFolder, globTools_Index, CL_Featno, globFeatNo);
                            if (bFeatOnOf)
                            {
                                openNewFeatFile(globFeatNo.sFeatnoFileName[globFeatNo.Index], lineBuffer);
                                sLines = new String[iMax];
                                iLines = -1;
                            }
                        }
                    }
                    else
                    {
                        // No bFeat1st check here, so consecutive FEATNO records each claim a new
                        // slot and truncate-create their own file.
                        bTypeFEATNO = true;
                        bFeatOnOf = Begin_FeatNoUpdateVarCL(
                        bFlag1stProg, sTempFolder, globTools_Index, CL_Featno, globFeatNo);
                        if (bFeatOnOf)
                        {
                            openNewFeatFile(globFeatNo.sFeatnoFileName[globFeatNo.Index], lineBuffer);
                            sLines = new String[iMax];                      
                            iLines = -1;
                        }                        
                    }
                }
            }

            return bTypeFEATNO;
         } // def_FEATNO()

        /// <summary>
        /// Picks the machine mode from substrings of the line, ignoring case. The first match in
        /// the order below wins, and Milling is the default. Example: "MACHIN/MILL_TURNING"
        /// contains both MILL_TURN and TURNING, and gives MillTurning because that test comes
        /// first.
        /// </summary>
        internal static string def_TypeMachine(string lineBuffer)
        {
            string TypeMachine = "Mode : Milling";

            // Changing the order of these tests changes the result for lines that contain more
            // than one keyword.
            if (lineBuffer.ToUpper().IndexOf("MILL_TURN") > -1)
            {
                TypeMachine = "Mode : MillTurning";
            }
            else if (lineBuffer.ToUpper().IndexOf("TURNING") > -1)
            {
                TypeMachine = "Mode : Turning";
            }
            else if (lineBuffer.ToUpper().IndexOf("WIRE") > -1)
            {
                TypeMachine = "Mode : WireEdm";
            }
            else if (lineBuffer.ToUpper().IndexOf("PUNCH") > -1)
            {
                TypeMachine = "Mode : Punch";
            }
            else if (lineBuffer.ToUpper().IndexOf("LASER") > -1)
            {
                TypeMachine = "Mode : Laser";
            }
            else
            {
                TypeMachine = "Mode : Milling";
            }
            return TypeMachine;
        } // def_TypeMachine()

        /// <summary>
        /// Reads a matrix that spans three lines. The line already in hand is the first one, and
        /// the next two are read from sr, so the caller's stream moves on by two lines. The three
        /// parts are appended to sLines as one buffered line, and lineBufferOut comes back as the
        /// parts joined by "$" and CRLF. When bCsyc is set, the values parsed from each line are
        /// also copied into TMATRIX_sLines starting at iK. The method always returns true.
        /// </summary>
        internal static bool def_MATRIX(bool bCsyc, StreamReader sr,
            ClassCL.cl_CSYS_0 CL_Csys, int iT, int iK,
            ref string lineBufferOut, ref int iLines,
            ref string[] sLines, ref string[] TMATRIX_sLines)
        {
            bool bTFLG = true;
            string lineBuffer = lineBufferOut;
            int j;
            int k = iK;
            // Slots 0 to 2 hold the three matrix parts, slot 3 is scratch for the re-parsed line,
            // and slot 4 keeps the control word that was in place before parsing, so it can be put
            // back after each SetDef.
            string[] sMATRIX = new string[6]{"", "", "", "", 
            CL_Csys.sControl[iT], ""};

            /* is there TMATRIX command so look to the next 3 lines 
             * who contain the Matrix data 
             */
            CL_Csys.SetDef(lineBuffer, iT);
            // A first line that does not end with " $" leaves part 0 empty, and nothing from it is
            // copied into TMATRIX_sLines.
            if (lineBuffer.Trim().EndsWith(" $"))
            {
                sMATRIX[0] =
                Utils.DivideStr(lineBuffer, false, true, true, '$');

                // Tokens starting with $ are skipped without using up a position, because k-- and
                // then k++ cancel out. Example: tokens "1", "0", "$" with k = 0 fill slots 0 and 1
                // and leave k at 2. k is a local copy of iK, so the caller does not learn the
                // final position.
                if (bCsyc)
                {
                    for (int icsy = 0; icsy <= CL_Csys.iVar; icsy++)
                    {
                        if (CL_Csys.sVar[icsy].StartsWith("$"))
                        {
                            k--;
                        }
                        else
                        {
                            TMATRIX_sLines[k] = CL_Csys.sVar[icsy];
                        }
                        k++;
                    }
                }
            }

            // The bound 3 - 1 means two more lines (j = 1 and 2). If the stream ends early, the
            // missing parts stay empty strings.
            for (j = 1; j <= 3 - 1; j++)
            {
                if ((lineBuffer = sr.ReadLine()) != null)
                {
                    sMATRIX[3] = " / " + lineBuffer;
                    CL_Csys.SetDef(sMATRIX[3], iT);
                    // SetDef on the prefixed line may replace the control word, so the value saved
                    // in slot 4 is put back, and the command name stays the one from the first
                    // line.
                    CL_Csys.sControl[iT] = sMATRIX[4];

                    // A line ending in the continuation marker goes through DivideStr with '$'. A
                    // line without it is stored exactly as read.
                    if (lineBuffer.Trim().EndsWith(" $"))
                    {
                        sMATRIX[j] =
                        Utils.DivideStr(lineBuffer, false, true, true, '$');
                    }
                    else
                    {
                        sMATRIX[j] = lineBuffer;
                    }

                    // The positions continue from where the previous line stopped, so the values
                    // of all three lines fill consecutive slots in TMATRIX_sLines.
                    if (bCsyc)
                    {
                        for (int icsy = 0; icsy <= CL_Csys.iVar; icsy++)
                        {
                            if (CL_Csys.sVar[icsy].StartsWith("$"))
                            {
                                k--;
                            }
                            else
                            {
                                TMATRIX_sLines[k] = CL_Csys.sVar[icsy];
                            }
                            k++;
                        }
                    }
                }
            }
            // The three parts are joined with nothing between them, and the joined text takes one
            // buffered line.
            iLines++;
            sLines[iLines] =
            sMATRIX[0] + sMATRIX[1] + sMATRIX[2];

            // This rebuilt text is what the caller sees as the current line afterwards, instead of
            // the first line it passed in.
            lineBufferOut = sMATRIX[0] + "$\r\n" + sMATRIX[1] + "$\r\n" + sMATRIX[2];         
            
            return bTFLG;
        }


        /// <summary>
        /// Ends the open feature: the END line is buffered, the line count is recorded and the
        /// buffer is appended to the slot's file. The method always returns false, whether or not a
        /// feature was open, so the caller's on/off flag is cleared.
        /// </summary>
        internal static bool def_END(string lineBuffer,
        ClassVar.clFeatNo globFeatNo,
        bool bFeatOnOf, ref int iLines, ref string[] sLines)
        {
            bool bOnOfFg = bFeatOnOf;

            // When no feature is open, the END line is neither buffered nor written.
            if (bFeatOnOf)
            {
                iLines++;
                sLines[iLines] = lineBuffer;
                // The stored count includes the END line. Example: iLines reaches 41, so 42 lines
                // are recorded and slots 0 to 41 are appended after the file's first line.
                globFeatNo.indexLines[globFeatNo.Index] = iLines + 1;
                writeLineS2FeatFile(
                globFeatNo.sFeatnoFileName[globFeatNo.Index], iLines, sLines);
                bOnOfFg = false;
            }

            // The buffer is not cleared here; the next def_PARTNO or def_FEATNO replaces it.
            return bOnOfFg;
        }

        /// <summary>
        /// Only the first UNITS record is used. While iUnits is negative, it sets iUnits to 1 and
        /// stores the unit flag in bUnits[1], which is false for a value beginning with INCH and
        /// true otherwise. Later calls change nothing and return false, so the caller needs a
        /// bUnits array of at least two entries.
        /// </summary>
        internal static bool def_UNITS(int iVar, string[] sVar,
        ref int iUnits, ref bool[] bUnits)
        {
            bool bTFLG = false;
            // Because this test already needs iUnits < 0, the inner test always takes its first
            // branch.
            if (iVar > -1 && iUnits < 0)
            {
                if (iUnits < 0)
                {
                    iUnits = 1;
                    bTFLG = true;
                }
                else
                {
                    iUnits = 0;
                }

                // Only the INCH prefix selects inches. Any other value, MM included, sets the
                // metric flag.
                if (sVar[0].StartsWith("INCH"))
                {
                    bUnits[iUnits] = false;
                }
                else 
                {
                    bUnits[iUnits] = true;
                }
            }
            return bTFLG;
        }

        /// <summary>
        /// Builds the FEDRAT output line from the first value. With fewer than three tokens the
        /// unit follows bUnits: MMPM for true and IPM for false. With three or more tokens, MMPM is
        /// always used. Example: value "250" with bUnits false gives "FEDRAT / 250, IPM".
        /// </summary>
        internal static string def_FEDRAT(int iVar, string[] sVar, bool bUnits)
        {
            string lineBufferG = "";
            // iVar is the last token index, so iVar < 2 means the record has one or two tokens.
            if (iVar < 2)
            {
                if (bUnits)
                {
                    lineBufferG = "FEDRAT / " + sVar[0] + ", MMPM";
                }
                else
                {
                    lineBufferG = "FEDRAT / " + sVar[0] + ", IPM";
                }
            }
            else
            {
                lineBufferG = "FEDRAT / " + sVar[0] + ", MMPM";
            }
            return lineBufferG;
        }

        /// <summary>
        /// Stores cutter sizes in the current tool slot, which is why a LOADTOOL must already have
        /// set globTools.Index. Values are taken from the even token positions: 0 is the diameter,
        /// 2 the corner radius and 4 the length, depending on how many there are. A null token
        /// among those needed means nothing is stored, although the method still returns true.
        /// </summary>
        internal static bool def_CUTTER(int iVar, 
            string[] sVar, ClassVar.clTools globTools)
        {
            bool bTFLG = true;
            // Only last-token indexes 0, 2 and 4 are accepted. Any other count stores nothing and
            // returns false.
            switch (iVar)
            {
                case 0:
                    if (sVar[0] != null)
                    {
                        Utils.New_Parse(sVar[0], out globTools.fDiameter[globTools.Index]); 
                    }
                    break;
                case 2:
                    if (sVar[0] != null && sVar[2] != null)
                    {
                        Utils.New_Parse(sVar[0], out globTools.fDiameter[globTools.Index]);
                        Utils.New_Parse(sVar[2], out globTools.fRadius[globTools.Index]);
                    }
                    break;
                case 4:
                    if (sVar[0] != null && sVar[2] != null && sVar[4] != null)
                    {
                        Utils.New_Parse(sVar[0], out globTools.fDiameter[globTools.Index]);
                        Utils.New_Parse(sVar[2], out globTools.fRadius[globTools.Index]);
                        Utils.New_Parse(sVar[4], out globTools.fLength[globTools.Index]);
                    }
                    break;
                default:
                    bTFLG = false;
                    break;
            }
            return bTFLG;
        }

        /// <summary>
        ///  Picks the last encoding reported by the system.
        /// </summary>
        /// <param name="sMsg">out message noting the encoding determined</param>
        /// <param name="eEnc">encoding that was found</param>
        public static bool GetEncodingType(ref string sMsg, out Encoding eEnc)
        {
            // iCode ends as the code page of the last encoding listed, and that encoding is
            // returned. sOut[4] is overwritten for each encoding whose WindowsCodePage differs
            // from its CodePage, so the message names the last such encoding, or <None> if there
            // is none.
            int iCode     = -1;
            string[] sOut = new string[5];

            sOut[4] = "<None>";   // the name of the default encoder
            foreach(EncodingInfo eI in Encoding.GetEncodings()) 
            {
                Encoding e = eI.GetEncoding();
                iCode = eI.CodePage;
                sOut[0]  = string.Format(
                "Code = {0,-6} Name = {1,-25} ",eI.CodePage, eI.Name);
                sOut[1]  = string.Format("{0,-8} {1,-8} ",
                e.IsBrowserDisplay,e.IsBrowserSave);
                sOut[2]  = string.Format("{0,-8} {1,-8} ",
                    e.IsMailNewsDisplay, e.IsMailNewsSave);
                sOut[3] = string.Format("{0,-8} {1,-8} ", e.IsSingleByte, e.IsReadOnly);
                // Only sOut[4] goes into the message. The other columns are rebuilt for each
                // encoding and replaced on the next pass.
                if(e.WindowsCodePage != eI.CodePage) sOut[4] = sOut[0];
            }

            bool bRet = false;
            // An empty encoding list leaves iCode at -1. In that case ASCII is returned and the
            // result is false.
            if (iCode > 0)
            {
                bRet = true;
                eEnc = Encoding.GetEncoding(iCode);
                sMsg = "Found Encoding = " + sOut[4];
            }
            else 
            {
                eEnc = Encoding.ASCII;
                sMsg = "Error find Encoding = " + sOut[4];
            }

            return bRet;
        }

        /// <summary>
        /// ReadEncodingLine made for read until (CR) (and first (LF))
        /// </summary>
        /// <param name="sr">System.IO.StreamReader used</param>
        /// <param name="eEnc">type of encoding for stream</param>
        /// <param name="StrOut">ref string with all line text without loss</param>
        /// <returns>bool flag is true if reach the line end</returns> 
        public static bool ReadEncodingLine(StreamReader sr, Encoding eEnc, ref string StrOut) 
        { 
            // The buffer holds at most 255 characters, so a longer line throws
            // IndexOutOfRangeException on the 256th character.
            char[] carrLin   = new char[255]; 
            int iChar, iIdx  = (int)(-1);
            int iIdxCur      = (int)(-1);
            bool bFlag       = false;
            bool bRet        = false;
            // Read() is evaluated before !bRet, so once the end is found the loop reads one more
            // character and drops it. Example: "G01\r\n" stops at the CR, and the next test of the
            // condition consumes the LF, leaving the stream at the start of the next line.
            while ((((iChar = sr.Read()) >= 0)) && (!bRet)) 
            { 
                // Stops at a CR, or after keeping a character that is followed by LF. At end of
                // stream with no line end, the result is false and StrOut is left unchanged.
                if ((iChar != (byte)('\r')) && (sr.Peek() != (int)('\n')))
                { 
                    iIdx++; 
                    carrLin[iIdx] = (char)iChar; 
                    continue;  
                } 
                if (iChar != (byte)('\r'))
                {
                    iIdx++;
                    carrLin[iIdx] = (char)iChar;
                }
                bRet = true; // end of line so flag true
                if((int)(iChar) >= 0) 
                {
                    iIdxCur = iIdx + 1;
                    bFlag = true;
                    // The characters go through eEnc and back, so any character that eEnc cannot
                    // represent is replaced according to that encoding's fallback.
                    byte [] bt = eEnc.GetBytes(carrLin, 0, iIdxCur);      
                    StrOut = eEnc.GetString(bt); 
                }                
            }

            return bFlag;
        }
    }
}
