/*
 * Helpers that operate FormMain as a user would: open and show it, find controls by name, pick
 * options, press Update with a temporary output file, drop files on the title picture and answer
 * modal dialogs with a timer. Output is read back from the file that Update wrote, and byte and
 * line helpers compare it with expected data. Test parallelism is turned off for the assembly
 * because all forms share one display.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

// フォームは一つのディスプレイを共有するので並列に走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MMLPyuta.Tests
{
    /// <summary>FormMainを利用者と同じように操作する</summary>
    static class Ui
    {
        public static readonly string NL = Environment.NewLine;

        public static FormMain Open()
        {
            var form = new FormMain();
            // Showing the form creates its controls, so the Visible and Bounds checks see the real
            // layout.
            form.Show();
            return form;
        }

        public static T Get<T>(this Form form, string name) where T : Control
        {
            // Find searches the whole control tree, and Single fails if a name matches none or
            // several controls.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Pick(this Form form, string name)
        {
            form.Get<RadioButton>(name).Checked = true;
        }

        public static string Info(this Form form)
        {
            return form.Get<TextBox>("textBoxInfo").Text;
        }

        /// <summary>MMLを入力し、一時ファイルを出力先にして「更新」を押す。出力先を返す。</summary>
        public static string Update(this FormMain form, string mml, string ext = ".bin")
        {
            form.Get<RichTextBox>("richTextBoxMML").Text = mml;
            // Setting a fresh name first means Update writes straight to it instead of opening a
            // save dialog.
            form.FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
            form.Get<Button>("buttonUpdate").PerformClick();
            // The file exists afterwards only if the conversion succeeded.
            return form.FileName;
        }

        public static byte[] Bin(this FormMain form, string mml)
        {
            return File.ReadAllBytes(form.Update(mml));
        }

        public static string Text(this FormMain form, string mml)
        {
            return File.ReadAllText(form.Update(mml, ".txt"));
        }

        /// <summary>次に開くダイアログをactで処理する。戻り値はタイマーを止め、開いたダイアログを返す。</summary>
        public static Func<Form> OnDialog(Action<Form> act)
        {
            Form seen = null;
            // A Windows Forms timer ticks on the UI thread, and a modal dialog keeps pumping
            // messages, so the tick can reach the dialog while the test is blocked inside the
            // click.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Any open form other than the main form counts as the dialog.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(x => !(x is FormMain));
                if (dialog == null) return;
                // The timer stops before act runs, so a second tick cannot act on the same dialog
                // again.
                timer.Stop();
                seen = dialog;
                act(dialog);
            };
            timer.Start();
            // Call this after the step that may open a dialog; null means none was seen.
            return () => { timer.Stop(); return seen; };
        }

        public static string Res(string name)
        {
            string s = new ResourceManager("MMLPyuta.Properties.Resources", typeof(FormMain).Assembly).GetString(name);
            // A missing key fails the test here, instead of matching an empty expected string.
            Assert.False(string.IsNullOrEmpty(s));
            return s;
        }

        public static byte[] Hex(string hex)
        {
            // Space-separated tokens are parsed as base-16 bytes, for example "80 D4" gives 0x80
            // and 0xD4.
            return hex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
        }

        public static byte[] Slice(this byte[] data, int start, int length)
        {
            return data.Skip(start).Take(length).ToArray();
        }

        /// <summary>期待する行が、この順にテキストの行として現れるか</summary>
        public static void LinesInOrder(string text, string expected)
        {
            string[] lines = text.Split(new[] { NL }, StringSplitOptions.None);
            int at = -1;
            foreach (string line in expected.Split('|'))
            {
                // The search starts just after the previous match, so the expected lines must
                // appear in the given order.
                int found = Array.IndexOf(lines, line, at + 1);
                // When the line is not found, found is -1 and is never greater than at, even on
                // the first line where at is -1.
                Assert.True(found > at, "missing after line " + at + ": " + line);
                at = found;
            }
        }

        /// <summary>8ビットパレットPNGを書き、ピクチャボックスにドロップする</summary>
        public static void DropImage(this FormMain form, int width, int height, Color[] palette, Func<int, int, byte> pixel)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed))
            {
                ColorPalette pal = bmp.Palette;
                for (int i = 0; i < palette.Length; i++) pal.Entries[i] = palette[i];
                bmp.Palette = pal;
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                // Rows are Stride bytes apart, and any padding past the width stays zero.
                byte[] bytes = new byte[data.Stride * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++) bytes[y * data.Stride + x] = pixel(x, y);
                Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
                bmp.UnlockBits(data);
                bmp.Save(path, ImageFormat.Png);
            }
            form.DropFile(path);
        }

        public static void DropFile(this FormMain form, string path)
        {
            // Control.OnDragDrop is protected, so it is called through reflection on the picture
            // box with a file-drop payload, as a real drop would deliver it.
            var args = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(form.Get<PictureBox>("pictureBoxTitle"), new object[] { args });
        }
    }
}
