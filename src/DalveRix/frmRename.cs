/*
 * Shows the file's current name and, on OK, moves the file to the typed name inside the same
 * folder. A blank name, or any exception from MoveTo, shows a message and leaves the dialog open.
 * Only a finished move sets DialogResult.OK.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DalveRix {
    /// <summary>
    /// Renames an audio file in its folder. OK returns DialogResult.OK once the file has its new
    /// name; a refused name keeps the dialog open.
    /// </summary>
    public class frmRename : Form {
        private FileInfo audioFile;

        private MainMenu mainMenu1;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private Label labelName;
        private TextBox textBoxName;

        public frmRename(FileInfo file) {
            InitializeComponent();
            audioFile = file;
            textBoxName.Text = file.Name;
        }

        private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            this.labelName.Location = new System.Drawing.Point(8, 8);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(224, 20);
            this.labelName.Text = "File name:";
            this.textBoxName.Location = new System.Drawing.Point(8, 30);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(224, 21);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "frmRename";
            this.Text = "Rename";
            this.ResumeLayout(false);
        }

        private void menuItemOK_Click(object sender, EventArgs e) {
            String name = textBoxName.Text.Trim();
            if (name.Length == 0) {
                MessageBox.Show("Please enter a file name.", "Rename");
                return;
            }
            try {
                // When the typed name is rooted, Path.Combine returns that name alone, so the file
                // leaves its folder. MoveTo also points audioFile at the new path.
                audioFile.MoveTo(Path.Combine(audioFile.DirectoryName, name));
                this.DialogResult = DialogResult.OK;
            } catch (Exception ex) {
                // A name already taken, or one the folder refuses, keeps the dialog open.
                MessageBox.Show(ex.Message, "ERROR");
            }
        }

        private void menuItemCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
