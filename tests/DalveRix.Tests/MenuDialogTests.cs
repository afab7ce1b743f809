/*
 * Drives the main form's menu dialogs the way a user would: choosing the storage folder in a tree,
 * renaming and deleting the file shown on the detail page, and entering a registration code in the
 * About box. Each test opens a dialog through a menu item and sets its private controls by
 * reflection. It then presses a soft-menu button and checks the list, the files on disk or the
 * stored settings.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalveRix.TouchUI;
using Sample;
using SolbeVio.Tiers;
using Xunit;

namespace DalveRix.Tests
{
    public class MenuDialogTests
    {
        /// <summary>
        /// Reads a private instance field of the form by reflection inside App.Run. A wrong name
        /// makes GetField return null, so the call throws.
        /// </summary>
        private static T Field<T>(Form form, string name)
        {
            return App.Run(() => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
        }

        /// <summary>
        /// Opens the tree's folders down to that path, as a user does, and selects it.
        /// </summary>
        private static void ChooseFolder(frmDirectory dialog, string path)
        {
            TreeView tree = Field<TreeView>(dialog, "treeViewFolders");
            App.Run(() =>
            {
                TreeNode node = tree.Nodes[0];
                // Each node's Tag holds its folder path, and the walk stops on the node whose Tag
                // equals the path exactly.
                while (node.Tag.ToString() != path)
                {
                    node.Expand();
                    // Appending '/' to both sides matches whole folder names only, so for the path
                    // /x/ab a child tagged /x/a is not taken. First throws if no child leads to
                    // the path.
                    node = node.Nodes.Cast<TreeNode>().First(n => (path + "/").StartsWith(n.Tag.ToString().TrimEnd('/') + "/"));
                }
                tree.SelectedNode = node;
            });
        }

        [Fact]
        public void StoragePathChoosesTheListedFolder()
        {
            string other = App.NewFolder("other.wav");
            using (App app = new App(App.NewFolder("first.wav")))
            {
                frmDirectory dialog = app.MenuDialog<frmDirectory>("menuItemAudioFiles");
                ChooseFolder(dialog, other);
                App.DialogMenu(dialog, "OK");
                App.WaitFor(() => app.Rows().Contains("other.wav"));
                Assert.Equal(other, app.Top.Text);

                // Reopening the dialog, choosing the first folder and then pressing Cancel must
                // leave both the list and the stored path on the other folder.
                dialog = app.MenuDialog<frmDirectory>("menuItemAudioFiles");
                ChooseFolder(dialog, app.Folder);
                App.DialogMenu(dialog, "Cancel");
                App.WaitFor(() => dialog.IsDisposed);
                Assert.Equal(new[] { "other.wav" }, app.Rows());
                Assert.Equal(other, app.Get<string>("currentAudioFilesPath"));
            }
        }

        [Fact]
        public void RenameTheShownFile()
        {
            using (App app = new App(App.NewFolder("a.wav", "taken.wav")))
            {
                app.TapRow(app.RowOf("a.wav"));
                frmRename dialog = app.MenuDialog<frmRename>("menuItemRename");
                TextBox name = Field<TextBox>(dialog, "textBoxName");
                Assert.Equal("a.wav", App.Run(() => name.Text));

                // A name of a single space is refused with a message, and so is a name already
                // used in the folder; the dialog stays open after both.
                App.Run(() => name.Text = " ");
                App.DialogMenu(dialog, "OK");
                Assert.Equal("Rename", App.CloseMessageBox());
                App.Run(() => name.Text = "taken.wav");
                App.DialogMenu(dialog, "OK");
                Assert.Equal("ERROR", App.CloseMessageBox());
                Assert.False(dialog.IsDisposed);

                App.Run(() => name.Text = "b.wav");
                App.DialogMenu(dialog, "OK");
                // Only a free name closes the dialog and brings back the list, where the file now
                // shows under its new name.
                App.WaitFor(() => app.Top is AudioDialog);
                Assert.Equal(new[] { "b.wav", "taken.wav" }, app.Rows().OrderBy(t => t));
            }
        }

        [Fact]
        public void DeleteTheShownFile()
        {
            using (App app = new App(App.NewFolder("a.wav", "b.wav")))
            {
                app.TapRow(app.RowOf("a.wav"));
                // Delete asks for no confirmation: as soon as the menu call returns, the list is
                // on top and the file is gone from disk.
                app.Menu("menuItemDelete");
                Assert.IsType<AudioDialog>(app.Top);
                Assert.Equal(new[] { "b.wav" }, app.Rows());
                Assert.False(File.Exists(Path.Combine(app.Folder, "a.wav")));
            }
        }

        [Fact]
        public void AboutRefusesTheCodeAndStaysTrial()
        {
            using (App app = new App(App.NewFolder()))
            {
                AboutRPN2 about = app.MenuDialog<AboutRPN2>("menuItemAbout");
                Assert.StartsWith("Trial", Field<Label>(about, "labelRunType").Text);
                // An invalid code is refused with a message. After Cancel the run type stays Trial
                // and no code is written to the settings.
                App.Run(() => Field<TextBox>(about, "textBoxCode").Text = "1234-5678");
                App.DialogMenu(about, "OK");
                Assert.Equal("Registration", App.CloseMessageBox());
                App.DialogMenu(about, "Cancel");
                App.WaitFor(() => about.IsDisposed);
                Assert.Equal(RunTypes.Trial, frmDictaphone.AppRunType);
                Assert.Null(App.Settings.GetValue("code"));
            }
        }
    }
}
