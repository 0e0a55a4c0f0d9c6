using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obvaza.Tests
{
    /// <summary>
    /// Runs each test from a clean slate: a fresh working directory (Settings.ini, outbox), the
    /// program's shared state as at start-up, and no open windows afterwards.
    /// </summary>
    public abstract class TestSupport : IDisposable
    {
        public static readonly string SampleImage = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/DirectShowLib/sample.png"));

        protected readonly string WorkDir;

        private readonly string previousDir = Environment.CurrentDirectory;

        private readonly List<Form1> started = new List<Form1>();

        private static readonly List<System.Windows.Forms.Timer> Answers = new List<System.Windows.Forms.Timer>();

        protected TestSupport()
        {
            this.WorkDir = Path.Combine(Path.GetTempPath(), "obvaza-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.WorkDir);
            Environment.CurrentDirectory = this.WorkDir;
            Environment.SetEnvironmentVariable("STUB_CAMERA", null);
            Localizer.Language = "EUC_KR";
            Localizer.RegisterToolTexts();
            DocumentCache.PicturesByPath.Clear();
            DocumentCache.SettingsByName.Clear();
            DocumentCache.CanvasesByName.Clear();
            DocumentCache.CurrentName = "";
            DocumentCache.ListedShapeCount = 0;
            DrawingSettings.CurrentTool = "";
            DrawingSettings.PreviousTool = "";
            DrawingSettings.ReportText = "";
            DrawingSettings.PendingShape = null;
            DrawingSettings.FrontPen = new Pen(Color.Red, 2f);
            DrawingSettings.BackPen = new Pen(Color.Red, 1f);
            DrawingSettings.PenDashStyle = DashStyle.Solid;
            CalibrateAdd.RealLength = 1.0;
            CalibrateAdd.PixelLength = 1.0;
            CalibrateAdd.Unit = "pix";
            AnnotationCanvas.ShowRuler = false;
            AnnotationCanvas.ForceRefresh = false;
            PubCapture.SelectedSize = 1;
            PubCapture.ApplyResolution();
            OpenFormsChecker.LibrariesInstance = null;
            ActiveFormHolder.ActiveForm = null;
        }

        public void Dispose()
        {
            // Form1 leaves its timers to the program's end; a test ends them itself.
            foreach (Form1 form in this.started)
            {
                Get<System.ComponentModel.IContainer>(form, "components").Dispose();
            }
            foreach (System.Windows.Forms.Timer timer in Answers)
            {
                timer.Dispose();
            }
            Answers.Clear();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
            Pump(100);
            Environment.CurrentDirectory = this.previousDir;
            Directory.Delete(this.WorkDir, true);
        }

        /// <summary>Lets the message loop and the timers run for a while.</summary>
        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (DateTime.Now < end);
        }

        /// <summary>Pumps until the condition holds or ten seconds pass.</summary>
        public static bool PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Pump(50);
            }
            return condition();
        }

        public static T Get<T>(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                {
                    return (T)info.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Call(object target, string method, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                if (info != null)
                {
                    return info.Invoke(target, args);
                }
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>Starts the program's main window as Program does, then waits for start-up to end.</summary>
        protected Form1 StartProgram(bool withCamera)
        {
            Environment.SetEnvironmentVariable("STUB_CAMERA", withCamera ? SampleImage : null);
            Form1 form = new Form1();
            this.started.Add(form);
            form.Show();
            if (withCamera)
            {
                Assert.True(PumpUntil(() => form.CameraWindow != null && Get<object>(form, "captureDevice") != null), "start-up did not finish");
            }
            return form;
        }

        /// <summary>Presses a tool strip button as the mouse does.</summary>
        protected static void PressTool(Form1 form, string name)
        {
            ToolStripButton button = (ToolStripButton)Get<SortedList>(form, "toolButtons")[name];
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            Call(form, "ToolButton_MouseDown", button, e);
            Call(form, "ToolButton_MouseUp", button, e);
        }

        /// <summary>Writes a white test picture of the given size.</summary>
        protected string WriteImage(string name, int width, int height)
        {
            string path = Path.Combine(this.WorkDir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                }
                bitmap.Save(path);
            }
            return path;
        }

        /// <summary>Opens a picture window the way Form1.OpenImageFile does, activates and paints it.</summary>
        protected Picture OpenPicture(string path, Form parent = null)
        {
            Picture picture = new Picture(path);
            picture.FileName = path;
            picture.MdiParent = parent;
            DocumentCache.PicturesByPath[path] = picture;
            picture.Show();
            Call(picture, "OnActivated", EventArgs.Empty);
            picture.panel2.Refresh();
            return picture;
        }

        /// <summary>Gives a library window to the canvases when no main window is running.</summary>
        protected static Libraries ShowLibraries()
        {
            OpenFormsChecker.LibrariesInstance = new Libraries();
            OpenFormsChecker.LibrariesInstance.Show();
            OpenFormsChecker.LibrariesInstance.RefreshWindow();
            return OpenFormsChecker.LibrariesInstance;
        }

        protected static void Mouse(Control control, string what, MouseButtons button, int x, int y)
        {
            Call(control, "On" + what, new MouseEventArgs(button, 1, x, y, 0));
        }

        protected static void Click(Picture picture, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            Mouse(picture.pictureBox1, "MouseDown", button, x, y);
            Mouse(picture.pictureBox1, "MouseUp", button, x, y);
        }

        protected static void Drag(Picture picture, int x0, int y0, int x1, int y1)
        {
            Mouse(picture.pictureBox1, "MouseDown", MouseButtons.Left, x0, y0);
            Mouse(picture.pictureBox1, "MouseMove", MouseButtons.Left, x1, y1);
            Mouse(picture.pictureBox1, "MouseUp", MouseButtons.Left, x1, y1);
        }

        /// <summary>The report rows, as every export reads them.</summary>
        protected static string[] ReportRows()
        {
            return DrawingSettings.ReportText.Replace("\r", "").Split('\n');
        }

        /// <summary>The detail rows of the results tab as "item value pixels".</summary>
        protected static List<string> DetailRows()
        {
            return OpenFormsChecker.LibrariesInstance.listView3.Items.Cast<ListViewItem>()
                .Select(item => string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text)))
                .ToList();
        }

        /// <summary>
        /// Answers the next window that opens (of the given type, else any new one) from a timer,
        /// while the test's call that shows it modally blocks.
        /// </summary>
        protected static void AnswerModal(Action<Form> answer, Type type = null)
        {
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            Answers.Add(timer);
            timer.Tick += delegate
            {
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (type == null ? !before.Contains(f) : type.IsInstanceOfType(f)));
                if (modal != null)
                {
                    timer.Dispose();
                    answer(modal);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next open or save dialog with a file name. The dialog is first moved to an
        /// empty folder: it may still show the folder of an earlier test, which is gone, and Mono's
        /// dialog hangs when it closes over a folder of pictures.
        /// </summary>
        protected void AnswerFileDialog(string path)
        {
            string empty = Directory.CreateDirectory(Path.Combine(this.WorkDir, "dialog")).FullName;
            AnswerModal(form =>
            {
                object dialog = Get<object>(form, "owner");
                Call(Get<object>(dialog, "mwfFileView"), "ChangeDirectory", null, empty);
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Call(dialog, "OnClickOpenSaveButton", null, EventArgs.Empty);
            });
        }

        /// <summary>Makes the next start open in English, as the language menu leaves it.</summary>
        protected static void StoreEnglish()
        {
            File.WriteAllText("Settings.ini", "[program]\r\nlanguage=en\r\n");
        }
    }
}
