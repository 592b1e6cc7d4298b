/*
 * A dialog that loads a tool-path file as soon as it is first shown and then closes itself.
 * InputDATA must be called before the form is shown, to pass in the file, temp folder and the
 * shared tool and feature tables. The Activated handler runs ReadInputFile, which sets up the bar
 * and calls MainCL.OpenNCLFile4Tools with this form so the loading code can drive
 * progressBarCLFile. The caller then gets results through outputDATA.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LibraryCL
{
    public partial class formProgressBar : Form
    {
        private int[] iToolColor;
        private ClassVar.clTools globTools;
        private ClassVar.clFeatNo globFeatNo;
        private bool bOKbtn;
        private string FileName = "";
        private string sTempFolder = "";
        public bool bMode = false;
        private bool bUnits = true;

        private string sMsgOut = "";
        private string sMachineMode = "";
        public bool bRet = true;
        /// <summary>
        /// Holds 100 matrix value slots. ReadInputFile clears them before each load.
        /// </summary>
        public string[] TMATRIX_sLines = new string[100];

        /// <summary>
        /// The main entry point for the application.
        /// </summary>        
        [STAThread]
        static void Main()
        {
            Application.Run(new formProgressBar());
        }

        public formProgressBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the inputs and shows the file name. bMode must already be set, because the
        /// compact layout is applied only here.
        /// </summary>
        public void InputDATA(bool bOKbtnIn, int[] iToolColor_In, string FileName_In, 
            string sTempFolder_In, ClassVar.clTools globTools_In, ClassVar.clFeatNo globFeatNo_In)
        {
            bOKbtn = bOKbtnIn;
            iToolColor = iToolColor_In;
            FileName = FileName_In;
            sTempFolder = sTempFolder_In;
            globTools = globTools_In;
            globFeatNo = globFeatNo_In;
            textBoxCL.Text = FileName_In;

            if (bMode)
            {
                setAsSolidCAM();
            }
        }

        /// <summary>
        /// Values reach the caller through the ref parameters. The tool and feature tables are the
        /// same objects given to InputDATA and were filled in place during loading.
        /// </summary>
        public bool outputDATA(         
            int[] iToolColor_Out, 
            ClassVar.clTools globTools_Out,
            ClassVar.clFeatNo globFeatNo_Out, 
            ref bool bUnits_Out,
            ref string sMsg_Out,
            ref string sMachineMode_Out, 
            ref string[] TMATRIX_sLines_Out)
        {
            iToolColor_Out = iToolColor;
            globTools_Out = globTools;
            globFeatNo_Out = globFeatNo;
            bUnits_Out = bUnits;
            sMsg_Out = sMsgOut;
            sMachineMode_Out = sMachineMode;
            TMATRIX_sLines_Out = TMATRIX_sLines;

            return bRet;
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            ReadInputFile();
        }

        private void btnCANCEL_Click(object sender, EventArgs e) {}

        private void ReadInputFile()
        {
            // Clears the slots so that values from an earlier load are gone before the new file is
            // read.
            for (int iTMATRIX = 0; iTMATRIX < 100; iTMATRIX++)
            {
                TMATRIX_sLines[iTMATRIX] = "";
            }

            // A range of 1 to 100 with step 1 makes showProgress's wrap and title thresholds work
            // on small numbers.
            MainCL.ActWithProgress(this, FileName, 1, 100);
            bRet = MainCL.OpenNCLFile4Tools(
            this, iToolColor, FileName, sTempFolder,
            globTools, globFeatNo, 
            ref bUnits, ref sMsgOut, ref sMachineMode,
            ref TMATRIX_sLines);
        }

        /// <summary>
        /// Hides the file box and shrinks the window, label and bar into a compact tool-window
        /// layout.
        /// </summary>
        private void setAsSolidCAM()
        {
            int[] iWidH = new int[3] { 400, 125, 0 };
            int[] iLOC = new int[5] { 12, 20, 140, 14, 0 };
            int[] progB = new int[5] { 12, 42, 366, 12, 0 };

            if (bMode)
            {
                this.textBoxCL.Visible = false;
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                this.Width = iWidH[0]; this.Height = iWidH[1];
                this.labelFileInput1.Text = "Loading is in process..";
                this.labelFileInput1.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.labelFileInput1.Location = new Point(iLOC[0], iLOC[1]);
                this.labelFileInput1.Size = new Size(iLOC[2], iLOC[3]);
                this.progressBarCLFile.Location = new Point(progB[0], progB[1]);
                this.progressBarCLFile.Size = new Size(progB[2], progB[3]);
            }
        }

        /// <summary>
        /// Activated fires again whenever the form regains focus. The flag blocks a second load
        /// while one is running, for example after a message box from the loader closes.
        /// </summary>
        bool firstActivated = true;
        private void formProgressBar_Activated(object sender, EventArgs e)
        {
            if (firstActivated)
            {
                firstActivated = false;
                ReadInputFile();
                firstActivated = true;
                // Closing right after the load ends the dialog, and the caller then reads the
                // results.
                this.Close();
            }
        }
    }

}
