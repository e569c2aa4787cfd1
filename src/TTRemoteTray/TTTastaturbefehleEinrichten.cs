/*
 * Dialog that links remote codes to keyboard commands, up to 20 rows. Load fills each row from the
 * INI keys "T1".."T20" (code) and "1".."20" (key;modifiers). Clicking a code box picks the row,
 * and tmTaste copies each code left in iLetzteTaste into that row. A key press in the key box sets
 * the row's key and modifiers. Nothing reaches the INI file until Speichern is clicked, and
 * Schließen does not save.
 */
using System;
using System.Windows.Forms;

namespace TTRemoteTray
{
    /// <summary>
    /// Shows and edits the 20 keyboard commands (remote code, key and modifiers) and saves them to
    /// the INI file, where Form1's LadeTastaturbefehle reads them.
    /// </summary>
    public class TTTastaturbefehleEinrichten : Form
    {
        /// <summary>
        /// Form1's IRCallback2 sets this to each code received while the dialog is open. The timer
        /// writes it into the chosen row and sets it back to 0.
        /// </summary>
        public static int iLetzteTaste = 0;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblShift;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSpeichern;
        private System.Windows.Forms.Button btnSchliessen;
        private System.Windows.Forms.Timer tmTaste;
        private System.Windows.Forms.TextBox[] txtTastencode = new System.Windows.Forms.TextBox[20];
        private System.Windows.Forms.TextBox[] txtTaste = new System.Windows.Forms.TextBox[20];

        /// <summary>
        /// Key and modifiers for each row, kept in the same index order as the text boxes; rows
        /// never set stay Keys.None.
        /// </summary>
        private Keys[] kTaste = new Keys[20];
        private Keys[] kModifier = new Keys[20];
        /// <summary>
        /// The row whose code box was clicked last, -1 before the first click.
        /// </summary>
        private int iZeile = -1;

        /// <summary>
        /// Same INI file as the rest of the program, next to the executable.
        /// </summary>
        string IniDatei = Application.StartupPath + "\\TTRemoteTray.ini";

        public TTTastaturbefehleEinrichten(int[] iShiftTaste)
        {
            InitializeComponent();
            // Only the first element of the array is shown.
            lblShift.Text = "Shift-Taste: " + iShiftTaste[0].ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblShift = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSpeichern = new System.Windows.Forms.Button();
            this.btnSchliessen = new System.Windows.Forms.Button();
            this.tmTaste = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblShift
            // 
            this.lblShift.AutoSize = true;
            this.lblShift.Location = new System.Drawing.Point(12, 9);
            this.lblShift.Name = "lblShift";
            this.lblShift.Size = new System.Drawing.Size(63, 13);
            this.lblShift.TabIndex = 0;
            this.lblShift.Text = "Shift-Taste:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(45, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Tastencode:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(125, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Taste (auf der Tastatur drücken):";
            // 
            // txtTastencode, txtTaste: one row for each command
            // 
            for (int i = 0; i < 20; i++)
            {
                System.Windows.Forms.Label lblNummer = new System.Windows.Forms.Label();
                lblNummer.Location = new System.Drawing.Point(12, 53 + i * 24);
                lblNummer.Size = new System.Drawing.Size(30, 20);
                lblNummer.Text = (i + 1).ToString() + ":";
                lblNummer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                this.txtTastencode[i] = new System.Windows.Forms.TextBox();
                this.txtTastencode[i].Cursor = System.Windows.Forms.Cursors.Hand;
                this.txtTastencode[i].Location = new System.Drawing.Point(48, 53 + i * 24);
                this.txtTastencode[i].Name = "txtTastencode" + (i + 1).ToString();
                this.txtTastencode[i].ReadOnly = true;
                this.txtTastencode[i].Size = new System.Drawing.Size(60, 20);
                this.txtTastencode[i].Tag = i;
                this.txtTastencode[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                this.txtTastencode[i].Click += new System.EventHandler(this.txtTastencode_Click);
                this.txtTaste[i] = new System.Windows.Forms.TextBox();
                this.txtTaste[i].Location = new System.Drawing.Point(128, 53 + i * 24);
                this.txtTaste[i].Name = "txtTaste" + (i + 1).ToString();
                this.txtTaste[i].ReadOnly = true;
                this.txtTaste[i].Size = new System.Drawing.Size(150, 20);
                this.txtTaste[i].Tag = i;
                this.txtTaste[i].KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTaste_KeyDown);
                this.Controls.Add(lblNummer);
                this.Controls.Add(this.txtTastencode[i]);
                this.Controls.Add(this.txtTaste[i]);
            }
            // 
            // btnSpeichern
            // 
            this.btnSpeichern.Location = new System.Drawing.Point(48, 537);
            this.btnSpeichern.Name = "btnSpeichern";
            this.btnSpeichern.Size = new System.Drawing.Size(110, 23);
            this.btnSpeichern.TabIndex = 3;
            this.btnSpeichern.Text = "Speichern";
            this.btnSpeichern.UseVisualStyleBackColor = true;
            this.btnSpeichern.Click += new System.EventHandler(this.btnSpeichern_Click);
            // 
            // btnSchliessen
            // 
            this.btnSchliessen.Location = new System.Drawing.Point(168, 537);
            this.btnSchliessen.Name = "btnSchliessen";
            this.btnSchliessen.Size = new System.Drawing.Size(110, 23);
            this.btnSchliessen.TabIndex = 4;
            this.btnSchliessen.Text = "Schließen";
            this.btnSchliessen.UseVisualStyleBackColor = true;
            this.btnSchliessen.Click += new System.EventHandler(this.btnSchliessen_Click);
            // 
            // tmTaste
            // 
            this.tmTaste.Enabled = true;
            this.tmTaste.Tick += new System.EventHandler(this.tmTaste_Tick);
            // 
            // TTTastaturbefehleEinrichten
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 572);
            this.Controls.Add(this.lblShift);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnSpeichern);
            this.Controls.Add(this.btnSchliessen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "TTTastaturbefehleEinrichten";
            this.ShowInTaskbar = false;
            this.Text = "Tastaturbefehle einrichten";
            this.Load += new System.EventHandler(this.TTTastaturbefehleEinrichten_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TTTastaturbefehleEinrichten_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills the rows from the INI file in the format that LadeTastaturbefehle reads.
        /// </summary>
        private void TTTastaturbefehleEinrichten_Load(object sender, EventArgs e)
        {
            Ini IniFile = new Ini(IniDatei);
            for (int i = 0; i < 20; i++)
            {
                int iCode;
                // The part before the first ';' is taken; a missing key or a non-number leaves
                // iCode at 0, so the row shows "0".
                Int32.TryParse(IniFile.IniReadValue("TTRemoteTray", "T" + (i + 1).ToString()).Split(';')[0], out iCode);
                txtTastencode[i].Text = iCode.ToString();
                // Expected value is e.g. "F5;Control"; a missing key gives one empty part.
                string[] s = IniFile.IniReadValue("TTRemoteTray", (i + 1).ToString()).Split(';');
                // Enum.Parse throws on an empty or unknown name and s[1] throws when there is no
                // ';'; the catch leaves the row at Keys.None, or leaves the key when only the
                // modifier part fails.
                try
                {
                    kTaste[i] = (Keys)Enum.Parse(typeof(Keys), s[0]);
                    kModifier[i] = (Keys)Enum.Parse(typeof(Keys), s[1]);
                }
                catch { }
                ZeigeTaste(i);
            }
            // A code received before the dialog opened is not taken.
            iLetzteTaste = 0;
        }

        /// <summary>
        /// A closed dialog takes no more codes, so that the next one gets them.
        /// </summary>
        private void TTTastaturbefehleEinrichten_FormClosed(object sender, FormClosedEventArgs e)
        {
            tmTaste.Enabled = false;
        }

        private void txtTastencode_Click(object sender, EventArgs e)
        {
            iZeile = (int)((TextBox)sender).Tag;
        }

        /// <summary>
        /// Writes a code from the remote into the chosen row.
        /// </summary>
        private void tmTaste_Tick(object sender, EventArgs e)
        {
            // Code 0 means nothing arrived, so it never overwrites a row.
            if ((iLetzteTaste != 0) & (iZeile >= 0))
            {
                txtTastencode[iZeile].Text = iLetzteTaste.ToString();
            }
            // Cleared even when no row is chosen, so codes arriving before the first click are
            // dropped, not held for later.
            iLetzteTaste = 0;
        }

        /// <summary>
        /// The pressed key with its modifiers becomes the row's command; a modifier alone does not.
        /// </summary>
        private void txtTaste_KeyDown(object sender, KeyEventArgs e)
        {
            int i = (int)((TextBox)sender).Tag;
            // Stops the key from being typed or passed on; the box is filled by ZeigeTaste.
            e.SuppressKeyPress = true;
            // Menu is the Alt key; pressing Shift, Ctrl or Alt alone leaves the row unchanged
            // until the main key comes.
            if ((e.KeyCode == Keys.ShiftKey) | (e.KeyCode == Keys.ControlKey) | (e.KeyCode == Keys.Menu))
            {
                return;
            }
            kTaste[i] = e.KeyCode;
            kModifier[i] = e.Modifiers;
            ZeigeTaste(i);
        }

        private void ZeigeTaste(int i)
        {
            txtTaste[i].Text = kTaste[i].ToString();
            // Example: F5 with Control shows "Control + F5"; A without modifiers shows "A".
            if (kModifier[i] != Keys.None)
            {
                txtTaste[i].Text = kModifier[i].ToString() + " + " + kTaste[i].ToString();
            }
        }

        private void btnSpeichern_Click(object sender, EventArgs e)
        {
            Ini IniFile = new Ini(IniDatei);
            for (int i = 0; i < 20; i++)
            {
                // The box text is stored as is; Load reads it back only up to a ';'.
                IniFile.IniWriteValue("TTRemoteTray", "T" + (i + 1).ToString(), txtTastencode[i].Text);
                // Written as "key;modifiers", e.g. "B;Shift, Alt", which Enum.Parse in Load reads
                // back because the flags' ToString joins them with ", ".
                IniFile.IniWriteValue("TTRemoteTray", (i + 1).ToString(), kTaste[i].ToString() + ";" + kModifier[i].ToString());
            }
        }

        private void btnSchliessen_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
