using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DalveRix.TouchUI;
using TouchUI;
using Control = System.Windows.Forms.Control;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalveRix.Tests
{
    /// <summary>
    /// Starts the program's main form on one UI thread with its message loop, as Program.Main
    /// does, and works it as a user does: through its menu items, buttons, mouse and keys.
    /// </summary>
    public sealed class App : IDisposable
    {
        private static Control ui;
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "dalverix-tests");
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public readonly frmDictaphone Form;
        public readonly string Folder;

        static App()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
            // The settings live apart from this machine's own registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            ManualResetEvent ready = new ManualResetEvent(false);
            Control invoker = null;
            Thread thread = new Thread(() =>
            {
                invoker = new Control();
                invoker.CreateControl();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            ui = invoker;
        }

        /// <summary>
        /// The program started on that storage folder, with the settings it holds from before.
        /// </summary>
        public App(string folder)
        {
            Folder = folder;
            frmDictaphone.bRecording = false;
            frmDictaphone.bPaused = false;
            Form = Run(() => { frmDictaphone form = new frmDictaphone(); form.Show(); return form; });
        }

        /// <summary>
        /// A new storage folder, and settings that hold it alone.
        /// </summary>
        public static string NewFolder(params string[] wavFiles)
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string name in wavFiles)
                Wav(Path.Combine(folder, name), 8000, 16, 1);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\DalveRix", false);
            Registry.LocalMachine.CreateSubKey(@"Software\DalveRix").SetValue("AudioFileSavePath", folder);
            return folder;
        }

        public static RegistryKey Settings
        {
            get { return Registry.LocalMachine.CreateSubKey(@"Software\DalveRix"); }
        }

        /// <summary>
        /// A silent WAV file with the canonical 44-byte header.
        /// </summary>
        public static void Wav(string path, int rate, short bits, double seconds)
        {
            int size = (int)(rate * seconds) * bits / 8;
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + size); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * bits / 8);
                w.Write((short)(bits / 8)); w.Write(bits); w.Write("data".ToCharArray()); w.Write(size);
                w.Write(new byte[size]);
            }
        }

        public static T Run<T>(Func<T> f)
        {
            return (T)ui.Invoke(f);
        }

        public static void Run(Action a)
        {
            ui.Invoke(a);
        }

        public T Get<T>(string field)
        {
            return Run(() => (T)typeof(frmDictaphone).GetField(field, Any | BindingFlags.Static).GetValue(Form));
        }

        public Dialog Top
        {
            get { return Run(() => Get<List<Dialog>>("dialogStack").Last()); }
        }

        /// <summary>
        /// The titles of the list page's rows.
        /// </summary>
        public string[] Rows()
        {
            return Run(() =>
            {
                ScrollList list = (ScrollList)typeof(AudioDialog).GetField("scrollList", Any).GetValue(Top);
                return list.ListItems.Cast<DialogListItem>().Select(item => item.Title).ToArray();
            });
        }

        public int RowOf(string title)
        {
            return Array.IndexOf(Rows(), title);
        }

        public void Menu(string item)
        {
            Run(() => Get<MenuItem>(item).PerformClick());
        }

        /// <summary>
        /// Clicks a menu item that opens a modal dialog, and returns the dialog once it is open.
        /// </summary>
        public T MenuDialog<T>(string item) where T : System.Windows.Forms.Form
        {
            MenuItem menuItem = Get<MenuItem>(item);
            ui.BeginInvoke(new Action(() => menuItem.PerformClick()));
            return WaitForForm<T>();
        }

        public static T WaitForForm<T>() where T : System.Windows.Forms.Form
        {
            T form = null;
            WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault()) != null);
            return form;
        }

        /// <summary>
        /// Clicks one of a dialog's menu items, by its text, without waiting for a message box
        /// that it opens.
        /// </summary>
        public static void DialogMenu(System.Windows.Forms.Form dialog, string text)
        {
            MenuItem menuItem = Run(() => dialog.Menu.MenuItems.Cast<MenuItem>().First(item => item.Text == text));
            ui.BeginInvoke(new Action(() => menuItem.PerformClick()));
        }

        /// <summary>
        /// Waits for a message box, closes it and returns its caption.
        /// </summary>
        public static string CloseMessageBox()
        {
            System.Windows.Forms.Form box = null;
            WaitFor(() => (box = Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null);
            return Run(() => { box.Close(); return box.Text; });
        }

        public void Click(string button)
        {
            Run(() => Raise(Get<Control>(button), "OnClick", EventArgs.Empty));
        }

        /// <summary>
        /// Clicks a button without waiting for a message box that it opens.
        /// </summary>
        public void ClickLater(string button)
        {
            Control control = Get<Control>(button);
            ui.BeginInvoke(new Action(() => Raise(control, "OnClick", EventArgs.Empty)));
        }

        /// <summary>
        /// Presses a key as the window system does: WM_KEYDOWN and WM_KEYUP to the focused control.
        /// </summary>
        public void Key(Keys key)
        {
            Run(() =>
            {
                Control focused = Form.ActiveControl ?? Form;
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", Any);
                foreach (int msg in new[] { 0x100, 0x101 })
                    wndProc.Invoke(focused, new object[] { Message.Create(focused.Handle, msg, (IntPtr)key, IntPtr.Zero) });
            });
        }

        /// <summary>
        /// Presses at the first point, moves through the others with a paint after each, and lets
        /// go at the last.
        /// </summary>
        public void Touch(params Point[] points)
        {
            Run(() =>
            {
                Raise(Form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, points[0].X, points[0].Y, 0));
                foreach (Point p in points.Skip(1))
                {
                    Raise(Form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0));
                    Form.Refresh();
                }
                Point last = points.Last();
                Raise(Form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, last.X, last.Y, 0));
            });
        }

        /// <summary>
        /// Presses, moves and lets go before the next paint, so the list coasts on.
        /// </summary>
        public void Fling(Point from, Point to)
        {
            Run(() =>
            {
                Raise(Form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                Raise(Form, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                Raise(Form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            });
        }

        /// <summary>
        /// Taps a row of the list or codec page, below its 24 px header.
        /// </summary>
        public void TapRow(int row)
        {
            Touch(new Point(100, 24 + 40 * row + 20));
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, Any, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            Run(() => { if (!Form.IsDisposed) Form.Close(); });
        }
    }
}
