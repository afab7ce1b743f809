/*
 * Picks a folder from a TreeView that starts at the root separator and fills in one level at a
 * time. Each node's Tag holds its full path, and each new node gets one child with no Tag, so the
 * tree draws an expand mark for it. BeforeExpand swaps that child for the real subfolders. OK
 * copies the selected node's Tag into selectedPath; Cancel leaves it as String.Empty.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DalveRix {
    /// <summary>
    /// Chooses the storage folder from a tree of the file system's folders, opened one level at a
    /// time. OK returns the chosen folder's full path in selectedPath.
    /// </summary>
    public class frmDirectory : Form {
        public String selectedPath = String.Empty;

        private MainMenu mainMenu1;
        private MenuItem menuItemOK;
        private MenuItem menuItemCancel;
        private TreeView treeViewFolders;

        public frmDirectory() {
            InitializeComponent();
            String root = Path.DirectorySeparatorChar.ToString();
            // The root node both shows and holds the separator itself, for example \ where that is
            // the separator.
            treeViewFolders.Nodes.Add(NewFolderNode(root, root));
        }

        private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.treeViewFolders = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            this.treeViewFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewFolders.Name = "treeViewFolders";
            this.treeViewFolders.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewFolders_BeforeExpand);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.treeViewFolders);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "frmDirectory";
            this.Text = "Storage Path";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A folder's node, with an empty child that only shows it can be opened.
        /// </summary>
        private TreeNode NewFolderNode(String name, String path) {
            TreeNode node = new TreeNode(name);
            node.Tag = path;
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private void treeViewFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
            // The subfolders are read when the folder is first opened; an unreadable one opens
            // empty.
            if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null) {
                // Only the placeholder child has a null Tag, so a node that was already filled is
                // never read again. A node that came up empty is also not read again, because its
                // Count is then 0. A folder with exactly one real subfolder passes the Count test
                // but fails the Tag test.
                e.Node.Nodes.Clear();
                try {
                    String[] folders = Directory.GetDirectories(e.Node.Tag.ToString());
                    // Sorts by full path, but siblings share the same parent prefix, so this
                    // orders them by folder name.
                    Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
                    foreach (String folder in folders) {
                        e.Node.Nodes.Add(NewFolderNode(Path.GetFileName(folder), folder));
                    }
                } catch (Exception) {
                }
            }
        }

        private void menuItemOK_Click(object sender, EventArgs e) {
            // With no folder chosen the dialog stays open.
            if (treeViewFolders.SelectedNode != null && treeViewFolders.SelectedNode.Tag != null) {
                // The root node has a Tag too, so the root itself can be chosen.
                selectedPath = treeViewFolders.SelectedNode.Tag.ToString();
                this.DialogResult = DialogResult.OK;
            }
        }

        private void menuItemCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
