using System;
using System.Windows.Forms;

namespace TTRemoteTray
{
    /// <summary>
    /// Waits for a remote key while Form1 learns a key. Form1 hides it when the code has arrived;
    /// the user can close it without a key.
    /// </summary>
    public class TTRemote_Tastendruck : Form
    {
        private System.Windows.Forms.Label label1;

        public TTRemote_Tastendruck()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(260, 45);
            this.label1.TabIndex = 0;
            this.label1.Text = "Bitte jetzt eine Taste auf der Fernbedienung drücken ...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TTRemote_Tastendruck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 63);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TTRemote_Tastendruck";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tastendruck";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Under Mono, Hide() ends ShowDialog without the closed events unless a DialogResult is
        /// set, and the forms that ShowDialog disabled stay disabled.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (!this.Visible && this.Modal && (this.DialogResult == DialogResult.None))
            {
                this.DialogResult = DialogResult.OK;
            }
            base.OnVisibleChanged(e);
        }
    }
}
