using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace LibraryCL
{
    public partial class MainCL
    {
        /// <summary>
        /// Reads a CL file into the tool and feature tables. The header lines up to the first
        /// RAPID or GOTO go to Head_Program_Ori.txt, and each feature to its own file in
        /// sTempFolder. frm.bMode chooses first-program mode. Returns false with a message when the
        /// file can't be opened.
        /// </summary>
        public static bool OpenNCLFile4Tools(formProgressBar frm, int[] iToolColor,
            string FileName, string sTempFolder,
            ClassVar.clTools globTools, ClassVar.clFeatNo globFeatNo,
            ref bool bUnits, ref string sMsg, ref string sMachineMode,
            ref string[] TMATRIX_sLines)
        {
            if (!File.Exists(FileName))
            {
                sMsg = "Can't open the file " + FileName;
                return false;
            }

            const int iMax = 500000;
            int[] iColors = { Color.Red.ToArgb(), Color.Blue.ToArgb(), Color.Green.ToArgb(),
                Color.Orange.ToArgb(), Color.Magenta.ToArgb(), Color.Cyan.ToArgb() };
            ClassCL.cl_LOADTOOL_34_1 CL_LoadTool = new ClassCL.cl_LOADTOOL_34_1();
            ClassCL.cl_PARTNO_77_4 CL_Partno = new ClassCL.cl_PARTNO_77_4();
            ClassCL.cl_FEATNO_77_3 CL_Featno = new ClassCL.cl_FEATNO_77_3();
            ClassCL.cl_CSYS_0 CL_Csys = new ClassCL.cl_CSYS_0();
            string[] sHead = new string[iMax];
            string[] sLines = new string[iMax];
            int iHead = -1, iLines = -1, iUnits = -1, iLast = 0, iValue;
            bool[] bUnitsRec = { bUnits, bUnits };
            bool bHeadFile = true, bFeat1st = true, bFeatOnOf = false, bStored;
            int lLen = (int)new FileInfo(FileName).Length;
            string lineBuffer;
            Encoding eEnc;

            GetEncodingType(ref sMsg, out eEnc);
            using (StreamReader sr = new StreamReader(FileName, eEnc))
            {
                while ((lineBuffer = sr.ReadLine()) != null)
                {
                    showProgress(frm, lLen, ref iLast);
                    // bStored marks a line that a call has already written to the feature file.
                    bStored = false;
                    CL_LoadTool.SetDef(lineBuffer);
                    int iVar = CL_LoadTool.iVar;
                    string[] sVar = CL_LoadTool.sVar;
                    switch (CL_LoadTool.sControl)
                    {
                        case "MACHIN":
                            sMachineMode = def_TypeMachine(lineBuffer);
                            break;
                        case "UNITS":
                            if (def_UNITS(iVar, sVar, ref iUnits, ref bUnitsRec)) bUnits = bUnitsRec[1];
                            break;
                        case "FEDRAT":
                            lineBuffer = def_FEDRAT(iVar, sVar, bUnits);
                            break;
                        case "LOADTL":
                        case "TURRET":
                            if (LoadToolUpdateVar(CL_LoadTool, globTools))
                            {
                                iToolColor[globTools.Index] = iColors[globTools.Index % iColors.Length];
                                if (bFeatOnOf) globFeatNo.indexTool_Curr[globFeatNo.Index] = globTools.Index;
                            }
                            break;
                        case "CUTTER":
                        case "$$-> CUTTER":
                            if (globTools.Index > -1) def_CUTTER(iVar, sVar, globTools);
                            break;
                        case "SPINDL":
                            if (globTools.Index > -1 && iVar > 0 && sVar[0] == "RPM")
                                Utils.New_Parse(sVar[1], out globTools.fSpindle[globTools.Index]);
                            break;
                        case "SET":
                            if (globTools.Index > -1 && iVar > 0 && sVar[0] == "OFSETL" &&
                                int.TryParse(sVar[1], out iValue))
                                globTools.iOffsetFix[globTools.Index] = iValue;
                            break;
                        case "PARTNO":
                            CL_Partno.SetDef(lineBuffer);
                            if (frm.bMode)
                                bStored = def_PARTNO(true, sTempFolder, globTools.Index, CL_Partno,
                                globFeatNo, lineBuffer, iMax, ref iLines, ref sLines,
                                CL_Partno.iVar, CL_Partno.sVar, ref bHeadFile, ref bFeat1st, ref bFeatOnOf);
                            break;
                        case "FEATNO":
                        case "$$-> FEATNO":
                            CL_Featno.SetDef(lineBuffer);
                            bStored = def_FEATNO(frm.bMode, sTempFolder, globTools.Index, CL_Featno,
                            globFeatNo, lineBuffer, iMax, ref iLines, ref sLines,
                            CL_Featno.iVar, CL_Featno.sVar, ref bHeadFile, ref bFeat1st, ref bFeatOnOf);
                            break;
                        case "$$-> CSYS":
                        case "TMATRIX":
                            bStored = def_MATRIX(true, sr, CL_Csys,
                            Array.IndexOf(CL_Csys.sControl, CL_LoadTool.sControl), 0,
                            ref lineBuffer, ref iLines, ref sLines, ref TMATRIX_sLines);
                            break;
                        case "END":
                        case "$$-> END":
                            bFeatOnOf = def_END(lineBuffer, globFeatNo, bFeatOnOf, ref iLines, ref sLines);
                            bStored = true;
                            break;
                        case "RAPID":
                        case "GOTO":
                            if (bHeadFile) ori_HeaderOfNcl(ref bHeadFile, sTempFolder, iHead, sHead);
                            break;
                    }

                    if (bHeadFile)
                    {
                        iHead++;
                        sHead[iHead] = lineBuffer;
                    }
                    if (bFeatOnOf && !bStored)
                    {
                        iLines++;
                        sLines[iLines] = lineBuffer;
                    }
                }
            }

            sMsg = sMsg + "\nTools = " + (globTools.Index + 1) + "\nFeatures = " + (globFeatNo.Index + 1);
            return true;
        }
    }
}
