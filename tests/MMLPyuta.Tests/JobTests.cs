/*
 * Drives the main form the way a user would, with one test per user task: startup layout, ROM
 * binary output, assembly and BASIC listings, MML commands and options, error reporting, the save
 * flow, title pictures and clearing. Each test opens a fresh form with Ui.Open and selects output
 * options by checking radio buttons. Most tests then type MML and press Update with a temporary
 * file name already set, so no save dialog appears, and assert on the written file and the info
 * box. Any dialog a step opens is answered by a timer that Ui.OnDialog installs before the step
 * runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MMLPyuta.Tests
{
    /// <summary>../shared/JOBS.md の仕事ごとに一つ</summary>
    public class JobTests
    {
        static readonly string NL = Ui.NL;

        // 白紙のタイトル(既定タイトル)の圧縮データ
        static readonly byte[] BlankPattern = Ui.Hex(string.Concat(Enumerable.Repeat("FF FF 00 ", 24)) + "FF 18 00 FF 00 00");
        /// <summary>
        /// Same run layout as the pattern, with FF as the repeated value, so the colour data of an
        /// untouched title is also 78 bytes.
        /// </summary>
        static readonly byte[] BlankColor = Ui.Hex(string.Concat(Enumerable.Repeat("FF FF FF ", 24)) + "FF 18 FF FF 00 00");

        [Fact]
        public void Start_OpensEveryControlLabelledAndApart()
        {
            using (var form = Ui.Open())
            {
                Assert.Equal("MMLPyuta", form.Text);
                string[] names = {
                    "buttonSave", "buttonUpdate", "buttonClear", "label1", "richTextBoxMML", "textBoxInfo",
                    "groupBox1", "radioButtonROMDRV", "radioButtonBIOSDRV", "radioButtonBIOS", "radioButtonBASIC",
                    "groupBox3", "radioButtonROM8000NoTitle", "radioButtonROM8000UseTitle", "radioButtonROM4000UseTitle", "checkBoxmk2",
                    "groupBox5", "groupBox2", "radioButtonOctOvMute", "radioButtonOctOvMove", "radioButtonOctOvError",
                    "label2", "numericUpDownTrans", "label4", "numericUpDownVol1", "label5", "label6", "numericUpDownVol2",
                    "label7", "label8", "numericUpDownVol3", "label9",
                    "groupBox4", "pictureBoxTitle", "label3", "checkBoxSizeChange", "checkBoxSizeChangeKeepAspect", "checkBoxTitleCentering" };
                foreach (string name in names)
                {
                    // Get uses Single, so a name that is missing or appears twice anywhere in the
                    // control tree fails here.
                    Control c = form.Get<Control>(name);
                    Assert.True(c.Visible, name);
                    // Only buttons, labels and group boxes must carry text; boxes, pictures and
                    // numeric inputs may be empty.
                    if ((c is ButtonBase) || (c is Label) || (c is GroupBox)) Assert.False(string.IsNullOrWhiteSpace(c.Text), name);
                }
                // Layout is checked only among the direct children of the form and of each group
                // box, not across containers.
                foreach (Control parent in new Control[] { form }.Concat(names.Where(n => n.StartsWith("groupBox")).Select(n => form.Get<Control>(n))))
                {
                    Control[] children = parent.Controls.Cast<Control>().ToArray();
                    foreach (Control c in children)
                    {
                        // Rectangle.Contains on bounds means the child lies wholly inside the
                        // parent's client area, not merely touching it.
                        Assert.True(parent.ClientRectangle.Contains(c.Bounds), c.Name + " inside " + parent.Name);
                        // Any two siblings whose bounds overlap fail, whatever their z-order.
                        Assert.DoesNotContain(children, o => (o != c) && o.Bounds.IntersectsWith(c.Bounds));
                    }
                }
                Assert.True(form.Get<TextBox>("textBoxInfo").Multiline);
                Assert.Equal(new Size(256, 192), form.Get<PictureBox>("pictureBoxTitle").Size);
            }
        }

        [Fact]
        public void RomBinary_PatchesHeaderAndPadsTo8KB()
        {
            using (var form = Ui.Open())
            {
                byte[] rom = form.Bin("cde");
                Assert.Equal(0x2000, rom.Length);
                // Cloned so that patching the expected header leaves the form's own array
                // unchanged for later conversions.
                byte[] head = (byte[])form.headDataNoTitle.Clone();
                // 3パートの開始アドレスとループアドレス
                head[8] = 0x80; head[9] = 0x4A; head[16] = 0x80; head[17] = 0x5A; head[24] = 0x80; head[25] = 0x5D;
                // The second group holds loop addresses; with no [ in the MML each loop points at
                // its part's start, so both groups carry the same values.
                head[50] = 0x80; head[51] = 0x4A; head[58] = 0x80; head[59] = 0x5A; head[66] = 0x80; head[67] = 0x5D;
                // 80 4A is 0x8000 + 74, the file offset where the music bytes begin, given the
                // dump's base address of 8000.
                Assert.Equal(head, rom.Slice(0, 74));
                // The 22 music bytes fill offsets 74 to 95; offsets 90 and 93 are where parts 2
                // and 3 begin, matching 80 5A and 80 5D in the header.
                Assert.Equal(Ui.Hex("03 90 8A 1A 60 02 8C 17 60 02 82 15 60 01 9F 00 01 BF 00 01 DF 00"), rom.Slice(74, 22));
                // Everything after the music, up to the 0x2000 size, must be zero padding.
                Assert.All(rom.Skip(96), b => Assert.Equal(0, b));
                string info = form.Info();
                Assert.StartsWith("8000: 55 55 03 00 00 03 02 09 80 4A 06 A0", info);
                Assert.Contains("8050: 8C 17 60 02 82 15 60 01 9F 00 01 BF 00 01 DF 00" + NL, info);
                Assert.EndsWith(NL + Ui.Res("str_saved") + NL, info);
            }
        }

        /// <summary>
        /// Each case lists expected lines separated by |; LinesInOrder only checks their order, so
        /// other lines may fall between them.
        /// </summary>
        [Theory]
        [InlineData("radioButtonROM8000NoTitle", "\tSAVE\t>8000,ROMEND|\tAORG\t>8000|\tBYTE\t>55,>55|START|\tLI\tR9,MMLCH1|LOOP|\tLI\tR9,MMLLP1|\tJMP\tLOOP|MMLCH1|MMLLP1|\tBYTE\t>03,>90,>8A,>1A,>60|MMLCH3|DATEND|ROMEND\tEQU\t(DATEND-1) & >E000 + >2000|\tEND")]
        [InlineData("radioButtonROM8000UseTitle", "\tSAVE\t>8000,ROMEND|\tAORG\t>8000|START|\tBL\t@TITLE|LOOP|\tJMP\tLOOP|TITLE|\tLI\tR9,TTLPAT|\tLI\tR9,TTLCOL|EXDAT|MMLCH1|MMLLP1|MMLCH3|TTLPAT|\tBYTE\t>FF,>FF,>00,>FF,>FF,>00,>FF,>FF|TTLCOL|DATEND|\tEND")]
        [InlineData("radioButtonROM4000UseTitle", "\tSAVE\t>4000,>C000|\tAORG\t>4000|TTLPAT|TTLCOL|\tBYTE\t>FF,>FF,>FF,>FF,>FF,>FF,>FF,>FF|ALIGN|\tBES\t>8000-ALIGN|\tBYTE\t>55,>55|START|\tBL\t@TITLE|LOOP|TITLE|EXDAT|MMLCH1|MMLLP1|DATEND|\tEND")]
        public void BiosDriverAssembly_WritesWholeRomSource(string layout, string lines)
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBIOSDRV");
                form.Pick(layout);
                string asm = form.Text("c");
                Ui.LinesInOrder(asm, lines);
                // The EXDAT label appears only in the two layouts that carry a title.
                Assert.Equal(layout != "radioButtonROM8000NoTitle", asm.Contains("EXDAT"));
                // The info box begins with the same source text that was written to the file.
                Assert.StartsWith(asm, form.Info());
            }
        }

        [Fact]
        public void BiosAssembly_WritesMmlDataAlone()
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBIOS");
                // BIOS output holds only per-part labelled data, with no SAVE or AORG lines;
                // without a loop point each part's CH and LP labels sit together.
                Assert.Equal(
                    "MMLCH1" + NL + "MMLLP1" + NL + "\tBYTE\t>03,>90,>8A,>1A,>60" + NL + "\tBYTE\t>01,>9F,>00" + NL +
                    "MMLCH2" + NL + "MMLLP2" + NL + "\tBYTE\t>01,>BF,>00" + NL +
                    "MMLCH3" + NL + "MMLLP3" + NL + "\tBYTE\t>01,>DF,>00" + NL + NL + "\tEND" + NL,
                    form.Text("c"));
            }
        }

        [Fact]
        public void BasicListing_WritesSoundLinesAndGoto()
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBASIC");
                // p2のe2(192)は127で分かれ、分かれ目で次の行になる
                Assert.Equal(
                    "1 SOUND (96,262,0,330,0)" + NL + "2 SOUND (31,294,0)" + NL + "3 SOUND (65,330,0)" + NL + "4 GOTO 1" + NL,
                    form.Text("p1 c4 d8\np2 e2"));
            }
        }

        [Fact]
        public void RomLayout_8000WithTitle_AppendsDefaultTitleAfterMusic()
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonROM8000UseTitle");
                byte[] rom = form.Bin("c");
                Assert.Equal(0x2000, rom.Length);
                // The pointer at header offset 12 is 0x80D4, so the music starts at file offset
                // 0xD4.
                Assert.Equal(Ui.Hex("80 D4"), rom.Slice(12, 2));
                Assert.Equal(Ui.Hex("03 90 8A 1A 60 01 9F 00 01 BF 00 01 DF 00"), rom.Slice(0xD4, 14));
                // The pattern pointer 0x80E2 falls right after the 14 music bytes: 0xD4 + 14 =
                // 0xE2.
                Assert.Equal(Ui.Hex("80 E2"), rom.Slice(128, 2));
                // The colour pointer 0x8130 is 0xE2 + 78, right after the blank compressed
                // pattern.
                Assert.Equal(Ui.Hex("81 30"), rom.Slice(150, 2));
                Assert.Equal(BlankPattern, rom.Slice(0xE2, 78));
                Assert.Equal(BlankColor, rom.Slice(0x130, 78));
            }
        }

        [Fact]
        public void MmlLanguage_ConvertsEveryCommand()
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBIOS");
                // Every command appears once in part 2, and only the block between MMLCH2 and
                // MMLCH3 is compared.
                string asm = form.Text("p2 T150 l8 o5 c+ d- f# <b >r v12 (2 )1 u3 c n w3 n ;x");
                Assert.Contains(
                    "MMLCH2" + NL + "MMLLP2" + NL +
                    "\tBYTE\t>03,>B0,>A9,>0C,>28" + NL +
                    "\tBYTE\t>01,>B0,>28" + NL +
                    "\tBYTE\t>02,>A7,>09,>28" + NL +
                    "\tBYTE\t>02,>A2,>0E,>28" + NL +
                    "\tBYTE\t>01,>BF,>28" + NL +
                    "\tBYTE\t>03,>B2,>A2,>0D,>28" + NL +
                    "\tBYTE\t>03,>BF,>F2,>E0,>28" + NL +
                    "\tBYTE\t>01,>E3,>28" + NL +
                    "\tBYTE\t>01,>FF,>00" + NL + "MMLCH3", asm);
            }
        }

        [Fact]
        public void ConversionOptions_TransposeAndPartVolumes()
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBIOS");
                form.Get<NumericUpDown>("numericUpDownTrans").Value = 12;
                form.Get<NumericUpDown>("numericUpDownVol1").Value = 50;
                // Part 2 at volume 0 yields only its closing line, even though it contains a loop
                // point and a note.
                form.Get<NumericUpDown>("numericUpDownVol2").Value = 0;
                form.Get<NumericUpDown>("numericUpDownVol3").Value = 200;
                Assert.StartsWith(
                    "MMLCH1" + NL + "MMLLP1" + NL + "\tBYTE\t>03,>98,>85,>0D,>60" + NL + "\tBYTE\t>01,>9F,>00" + NL +
                    "MMLCH2" + NL + "MMLLP2" + NL + "\tBYTE\t>01,>BF,>00" + NL +
                    "MMLCH3" + NL + "MMLLP3" + NL + "\tBYTE\t>03,>D0,>C5,>0D,>60" + NL + "\tBYTE\t>01,>DF,>00" + NL,
                    form.Text("p1 c\np2 [c\np3 c"));
            }
        }

        [Fact]
        public void MmlError_ReportsLineAndWritesNothing()
        {
            using (var form = Ui.Open())
            {
                // The error box is modal, so the handler must be installed before Update is
                // clicked, or the click would never return.
                var box = Ui.OnDialog(d => d.Close());
                string path = form.Update("c\nt999");
                Assert.Equal("エラー", box().Text);
                Assert.Equal("Line 2 : テンポ (t) が範囲外です (1～750)" + NL, form.Info());
                Assert.False(File.Exists(path));
                var mml = form.Get<RichTextBox>("richTextBoxMML");
                Assert.Equal(2, mml.SelectionStart);
                Assert.Equal(4, mml.SelectionLength);
                Assert.Equal(Color.LightPink, mml.SelectionBackColor);
            }
        }

        [Fact]
        public void SaveAsksForFile_UpdateReusesIt_FormatChangeForgetsIt()
        {
            using (var form = Ui.Open())
            {
                // A fresh GUID name ensures the file cannot exist before Save writes it.
                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
                string[] types = null;
                // Monoの保存ダイアログ: ファイルの種類と、ファイル名のコンボボックス
                Func<Form, ComboBox[]> combos = d => d.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToArray();
                // The file-type combo is the one with items; the file-name combo starts empty.
                Func<Form, string[]> typesOf = d => combos(d).First(c => c.Items.Count > 0).Items.Cast<object>().Select(o => o.ToString()).ToArray();
                var dialog = Ui.OnDialog(d =>
                {
                    types = typesOf(d);
                    combos(d).First(c => c.Items.Count == 0).Text = path;
                    d.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                });
                form.Get<RichTextBox>("richTextBoxMML").Text = "c";
                form.Get<Button>("buttonSave").PerformClick();
                Assert.NotNull(dialog());
                // For the default ROM output, the save dialog offers the binary file type only.
                Assert.Equal(new[] { Ui.Res("str_bin_file") }, types);
                Assert.Equal(path, form.FileName);
                Assert.Equal(0x2000, new FileInfo(path).Length);
                Assert.EndsWith(NL + Ui.Res("str_saved") + NL, form.Info());

                // With the file gone, Update must write it again to the remembered name without
                // asking.
                File.Delete(path);
                var none = Ui.OnDialog(d => d.Close());
                form.Get<Button>("buttonUpdate").PerformClick();
                // A null result means no dialog opened while the timer ran.
                Assert.Null(none());
                Assert.True(File.Exists(path));

                form.Pick("radioButtonBIOSDRV");
                // Switching to an assembly format clears the remembered name, so the next Update
                // asks again.
                Assert.Equal("", form.FileName);
                dialog = Ui.OnDialog(d =>
                {
                    types = typesOf(d);
                    // Closing the dialog without saving leaves no file name set.
                    d.Close();
                });
                form.Get<Button>("buttonUpdate").PerformClick();
                Assert.NotNull(dialog());
                // Assembly output offers the asm and txt file types, in that order.
                Assert.Equal(new[] { Ui.Res("str_asm_file"), Ui.Res("str_txt_file") }, types);
            }
        }

        [Fact]
        public void TitlePicture_DropConvertsShowsAndStoresCompressedData()
        {
            using (var form = Ui.Open())
            {
                // 白地に、左上のブロックの2行目だけ左4ドットが赤
                form.DropImage(256, 192, new[] { Color.White, Color.FromArgb(0xf7, 0x50, 0x50) }, (x, y) => (byte)((y == 1 && x < 4) ? 1 : 0));
                // Dropping a picture selects the 0x8000 layout with title.
                Assert.True(form.Get<RadioButton>("radioButtonROM8000UseTitle").Checked);
                var shown = (Bitmap)form.Get<PictureBox>("pictureBoxTitle").Image;
                Assert.Equal(new Size(256, 192), shown.Size);
                Assert.Equal(Color.FromArgb(0xf7, 0x50, 0x50).ToArgb(), shown.GetPixel(3, 1).ToArgb());
                // The preview shows the converted colours, so the white source pixel is expected
                // as F7 F7 F7.
                Assert.Equal(Color.FromArgb(0xf7, 0xf7, 0xf7).ToArgb(), shown.GetPixel(4, 1).ToArgb());

                byte[] rom = form.Bin("c");
                // 単独の値はそのまま、連続は FF 長さ 値、単独の FF は FF 01 FF、終端は FF 00 00
                Assert.Equal(Ui.Hex("81 32"), rom.Slice(150, 2));
                // Lengths still add up to the full pattern: 2 single bytes + 24 × 255 + 0x16 (22)
                // = 6144.
                Assert.Equal(Ui.Hex("00 0F" + string.Concat(Enumerable.Repeat(" FF FF 00", 24)) + " FF 16 00 FF 00 00"), rom.Slice(0xE2, 80));
                // The first colour byte is FF and stands alone, so it is written as FF 01 FF
                // before the single F8.
                Assert.Equal(Ui.Hex("FF 01 FF F8" + string.Concat(Enumerable.Repeat(" FF FF FF", 24)) + " FF 16 FF FF 00 00"), rom.Slice(0x132, 82));

                // 画像でないファイルはエラーを示し、前の画像と変換データを残す
                string notImage = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                // The file has a .png name but text content, so loading it as an image must fail.
                File.WriteAllText(notImage, "c");
                string caption = null;
                var dialog = Ui.OnDialog(d => { caption = d.Text; d.Close(); });
                form.DropFile(notImage);
                Assert.NotNull(dialog());
                Assert.Equal(Ui.Res("str_err"), caption);
                // Assert.Same proves the preview still holds the very same bitmap object, not a
                // reload.
                Assert.Same(shown, form.Get<PictureBox>("pictureBoxTitle").Image);
                // Converting again yields byte-identical output, so the stored title data were
                // kept.
                Assert.Equal(rom, form.Bin("c"));
            }
        }

        [Fact]
        public void ClearAndEdit_EmptyBoxes()
        {
            using (var form = Ui.Open())
            {
                form.Update("c");
                Assert.NotEqual("", form.Info());
                form.Get<RichTextBox>("richTextBoxMML").Text = "cd";
                // Any edit to the MML empties the info box, so stale results are not shown next to
                // changed text.
                Assert.Equal("", form.Info());
                form.Update("c");
                form.Get<Button>("buttonClear").PerformClick();
                Assert.Equal("", form.Get<RichTextBox>("richTextBoxMML").Text);
                Assert.Equal("", form.Info());
            }
        }
    }
}
