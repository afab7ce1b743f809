/*
 * Builds a fixed 240-wide dialog whose title and version text come from the constructor, while the
 * caller sets the picture, title and CAB text through the three properties. The constructor stores
 * the run type and then calls ShowRunType, which picks the run-type text and shows the code label
 * and box only for Trial. On OK, a code that passes the check turns runType to Full and is written
 * under Software\DalveRix as the value code. An empty code, or a Full run, closes with OK and
 * changes nothing.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;
using DalveRix.WaveAudio;
using SolbeVio.Tiers;

namespace DalveRix {
    /// <summary>
    /// Shows the product, its version and whether it runs as Trial or Full. While Trial it takes a
    /// registration code, checked as LoadRegistrySettings checks it; only a passing code makes
    /// runType Full and is stored for the next start.
    /// </summary>
    public class AboutRPN2 : Form {
        /// <summary>
        /// Public so the caller can read it after the dialog closes; the only change made to it
        /// here is Trial to Full, in menuItemOK_Click.
        /// </summary>
        public RunTypes runType;

        private MainMenu mainMenu1;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private PictureBox pictureBoxProduct;
        private Label labelTitle;
        private Label labelVersion;
        private Label labelCAB;
        private Label labelRunType;
        private Label labelCode;
        private TextBox textBoxCode;

        public AboutRPN2(String name, String version, RunTypes runType) {
            InitializeComponent();
            this.Text = "About " + name;
            this.runType = runType;
            labelVersion.Text = "Version " + version;
            // Must come after the field is set above, because ShowRunType reads the field, not the
            // constructor parameter.
            ShowRunType();
        }

        public Image ProductImage {
            get { return pictureBoxProduct.Image; }
            set { pictureBoxProduct.Image = value; }
        }

        public String ProductTitle {
            get { return labelTitle.Text; }
            set { labelTitle.Text = value; }
        }

        public String ProductCAB {
            get { return labelCAB.Text; }
            set { labelCAB.Text = value; }
        }

        private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.pictureBoxProduct = new System.Windows.Forms.PictureBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCAB = new System.Windows.Forms.Label();
            this.labelRunType = new System.Windows.Forms.Label();
            this.labelCode = new System.Windows.Forms.Label();
            this.textBoxCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            this.pictureBoxProduct.Location = new System.Drawing.Point(8, 8);
            this.pictureBoxProduct.Name = "pictureBoxProduct";
            this.pictureBoxProduct.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxProduct.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(64, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(168, 48);
            this.labelVersion.Location = new System.Drawing.Point(8, 64);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(224, 20);
            this.labelCAB.Location = new System.Drawing.Point(8, 86);
            this.labelCAB.Name = "labelCAB";
            this.labelCAB.Size = new System.Drawing.Size(224, 20);
            this.labelRunType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelRunType.Location = new System.Drawing.Point(8, 112);
            this.labelRunType.Name = "labelRunType";
            this.labelRunType.Size = new System.Drawing.Size(224, 36);
            this.labelCode.Location = new System.Drawing.Point(8, 152);
            this.labelCode.Name = "labelCode";
            this.labelCode.Size = new System.Drawing.Size(224, 20);
            this.labelCode.Text = "Registration code:";
            this.textBoxCode.Location = new System.Drawing.Point(8, 174);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.Size = new System.Drawing.Size(224, 21);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.textBoxCode);
            this.Controls.Add(this.labelCode);
            this.Controls.Add(this.labelRunType);
            this.Controls.Add(this.labelCAB);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.pictureBoxProduct);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "AboutRPN2";
            this.ResumeLayout(false);
        }

        private void ShowRunType() {
            Boolean trial = runType == RunTypes.Trial;
            labelRunType.Text = trial ? "Trial version: each recording stops at 15 seconds." : "Full version";
            labelCode.Visible = trial;
            textBoxCode.Visible = trial;
        }

        private void menuItemOK_Click(object sender, EventArgs e) {
            // Trimmed, so a code of only spaces counts as empty and the dialog closes without any
            // check.
            String code = textBoxCode.Text.Trim();
            if (runType == RunTypes.Trial && code.Length > 0) {
                // The same check as at the start: the code with the device owner's name, and only
                // a result of 0 passes.
                if (DictCapture.dict_checktype(new StringBuilder(code), new StringBuilder(SystemState.OwnerName)) != 0) {
                    // Returning before DialogResult is set keeps the dialog open for another try,
                    // with runType still Trial.
                    MessageBox.Show("The registration code is not valid.", "Registration");
                    return;
                }
                runType = RunTypes.Full;
                // CreateSubKey opens the key when it already exists, so an earlier stored code is
                // overwritten.
                Registry.LocalMachine.CreateSubKey(@"Software\DalveRix").SetValue("code", code, RegistryValueKind.String);
            }
            this.DialogResult = DialogResult.OK;
        }

        private void menuItemCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
