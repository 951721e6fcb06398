/*
 * Checks the rules that the user tasks depend on: each MML error message, octave overflow
 * handling, loop points in each output format, how long notes and envelopes split into steps, the
 * 0x4000 mk2 ROM layout and its size limit, and the title resize and centring options. Tests drive
 * the form through Ui, pressing Update with a temporary output name, then read the written file,
 * the info box or the form's ChrGen and ChrCol arrays. Expected error texts come from the resource
 * file by key, so the tests follow the text stored there.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MMLPyuta.Tests
{
    /// <summary>仕事が拠って立つ規則</summary>
    public class RuleTests
    {
        static readonly string NL = Ui.NL;

        [Theory]
        [InlineData("@", "err_no_cmd", "")]
        [InlineData("@x", "err_illegal_cmd", "'x'")]
        [InlineData("@s100=f", "err_senv_overflow", "")]
        [InlineData("@s1f", "err_env_syntax", "")]
        [InlineData("p4", "err_pch_overflow", "")]
        [InlineData("c[d[e", "err_loop_many", "")]
        [InlineData("l300", "err_len_overflow", "")]
        [InlineData("v16", "err_vol_overflow", "")]
        [InlineData("w8", "err_wcmd_overflow", "")]
        [InlineData("u200", "err_ucmd_overflow", "")]
        [InlineData("s100", "err_senv_overflow", "")]
        [InlineData("m0", "err_menv_overflow", "")]
        [InlineData("(", "err_volud_overflow", "")]
        [InlineData("c300", "err_notelen_overflow", "")]
        [InlineData("s5c", "err_undef_senv", "")]
        [InlineData("x", "err_illegal_cmd", "'x'")]
        public void MmlChecks_ReportMessageAndWriteNothing(string mml, string message, string detail)
        {
            using (var form = Ui.Open())
            {
                var box = Ui.OnDialog(d => d.Close());
                // Update returns the temporary name it set; the file must not exist because
                // nothing is written on error.
                string path = form.Update(mml);
                Assert.NotNull(box());
                Assert.Equal("Line 1 : " + Ui.Res(message) + detail + NL, form.Info());
                Assert.False(File.Exists(path));
            }
        }

        [Theory]
        [InlineData("radioButtonOctOvMute", "o8c", "\tBYTE\t>01,>9F,>60", null)]
        [InlineData("radioButtonOctOvMove", "o8c", "\tBYTE\t>03,>90,>85,>03,>60", null)]
        [InlineData("radioButtonOctOvError", "o8c", null, "err_noterange_overflow")]
        [InlineData("radioButtonOctOvError", "o9", null, "err_oct_overflow")]
        [InlineData("radioButtonOctOvError", "o8>", null, "err_octud_overflow")]
        public void OctaveOverflow_MutesMovesOrFails(string mode, string mml, string line, string message)
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBIOS");
                form.Pick(mode);
                var box = Ui.OnDialog(d => d.Close());
                // The .txt extension makes Update and the test read the output as text.
                string path = form.Update(mml, ".txt");
                if (message == null)
                {
                    Assert.Null(box());
                    // The octave-8 note's line must come between MMLLP1 and part 1's closing line.
                    Ui.LinesInOrder(File.ReadAllText(path), "MMLLP1|" + line + "|\tBYTE\t>01,>9F,>00");
                }
                else
                {
                    Assert.NotNull(box());
                    Assert.Equal("Line 1 : " + Ui.Res(message) + NL, form.Info());
                }
            }
        }

        [Fact]
        public void LoopPoint_InEachOutputFormat()
        {
            using (var form = Ui.Open())
            {
                byte[] rom = form.Bin("c[d");
                // The loop address becomes 0x804F = 0x8000 + 79 = 74 + 5, right after the first
                // 5-byte note.
                Assert.Equal(Ui.Hex("80 4F"), rom.Slice(50, 2));
                Assert.Equal(Ui.Hex("03 90 8A 1A 60 03 90 8C 17 60"), rom.Slice(74, 10));

                form.Pick("radioButtonBIOS");
                // MMLLP1 moves below the first BYTE line instead of sitting next to MMLCH1.
                Assert.Contains("MMLCH1" + NL + "\tBYTE\t>03,>90,>8A,>1A,>60" + NL + "MMLLP1" + NL + "\tBYTE\t>03,>90,>8C,>17,>60" + NL, form.Text("c[d"));

                form.Pick("radioButtonBASIC");
                Assert.Equal("1 SOUND (96,262,0)" + NL + "2 SOUND (96,294,0)" + NL + "3 GOTO 2" + NL, form.Text("c[d"));
            }
        }

        [Theory]
        [InlineData("l1c", "\tBYTE\t>03,>90,>8A,>1A,>7F|\tBYTE\t>01,>90,>7F|\tBYTE\t>01,>90,>7F|\tBYTE\t>01,>90,>03")]
        [InlineData("c4.", "\tBYTE\t>03,>90,>8A,>1A,>7F|\tBYTE\t>01,>90,>11")]
        [InlineData("v8c&d", "\tBYTE\t>03,>97,>8A,>1A,>60|\tBYTE\t>02,>8C,>17,>60")]
        [InlineData("@s1=f0\ns1c", "\tBYTE\t>03,>90,>8A,>1A,>32|\tBYTE\t>01,>9F,>2E")]
        [InlineData("@s1=f0\ns1m50c", "\tBYTE\t>03,>90,>8A,>1A,>19|\tBYTE\t>01,>9F,>19|\tBYTE\t>01,>9F,>2E")]
        [InlineData("@s2=+f\ns2c", "\tBYTE\t>03,>90,>89,>1A,>60")]
        public void NoteLengthsAndEnvelopes_SplitIntoSteps(string mml, string lines)
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonBIOS");
                string asm = form.Text(mml);
                // Each case's steps must directly follow MMLLP1 and be followed directly by part
                // 1's closing line.
                Assert.Contains("MMLLP1" + NL + lines.Replace("|", NL) + NL + "\tBYTE\t>01,>9F,>00" + NL, asm);
            }
        }

        [Fact]
        public void Rom4000Mk2_PutsFillerAndTitleBeforeHeader()
        {
            using (var form = Ui.Open())
            {
                form.Pick("radioButtonROM4000UseTitle");
                form.Get<CheckBox>("checkBoxmk2").Checked = true;
                byte[] rom = form.Bin("c");
                // The file spans 0x4000 to 0xC000, so a file offset equals the address minus
                // 0x4000.
                Assert.Equal(0x8000, rom.Length);
                // Filler zeros run up to 0x1344, where the title block starts.
                Assert.All(rom.Slice(0, 0x1344), b => Assert.Equal(0, b));
                Assert.Equal(Ui.Hex("00 02 20 34 FF FF 00"), rom.Slice(0x1344, 7));
                // The colour data starts 78 bytes after the pattern at 0x1348, and its last 6
                // bytes lie 72 bytes in, as in BlankColor.
                Assert.Equal(Ui.Hex("FF 18 FF FF 00 00"), rom.Slice(0x1348 + 78 + 72, 6));
                // File offset 0x4000 is address 0x8000, where the header starts.
                Assert.Equal(Ui.Hex("55 55"), rom.Slice(0x4000, 2));
                Assert.Equal(Ui.Hex("80 D4"), rom.Slice(0x4000 + 12, 2));
                // 0x5348 - 0x4000 = 0x1348, where the pattern starts; 0x5396 is 78 bytes further,
                // where the colour data starts.
                Assert.Equal(Ui.Hex("53 48"), rom.Slice(0x4000 + 128, 2));
                Assert.Equal(Ui.Hex("53 96"), rom.Slice(0x4000 + 150, 2));

                form.Pick("radioButtonBIOSDRV");
                // The empty segment between the two bars matches an empty line after the BES
                // filler.
                Ui.LinesInOrder(form.Text("c"), "\tAORG\t>4000|\tBES\t>1344||\tBYTE\t>00,>02,>20,>34|TTLPAT|TTLCOL|ALIGN");
            }
        }

        [Fact]
        public void Rom4000_CutsOverlongTitleAndReportsIt()
        {
            using (var form = Ui.Open())
            {
                // 行ごとに模様を変え(パターンは圧縮されない)、色は2行ずつ赤と青(FF 02 色 の繰り返し)
                form.DropImage(256, 192, new[] { Color.White, Color.FromArgb(0xf7, 0x50, 0x50), Color.FromArgb(0x50, 0x50, 0xe8) },
                    (x, y) => (byte)(((y % 2 == 0) ? (x % 8 < 4) : (x % 4 < 2)) ? 1 + (y / 2) % 2 : 0));
                form.Pick("radioButtonROM4000UseTitle");
                form.Get<CheckBox>("checkBoxmk2").Checked = true;
                var box = Ui.OnDialog(d => d.Close());
                byte[] rom = form.Bin("c");
                Assert.NotNull(box());
                Assert.Contains(Ui.Res("title_size_over"), form.Info());
                Assert.Equal(0x8000, rom.Length);
                Assert.Equal(Ui.Hex("0F 33 0F 33"), rom.Slice(0x1348, 4));
                // 0x6B4B - 0x4000 = 0x2B4B, where the colour data starts; the over-long colour
                // data runs from there to the 16 KB boundary.
                Assert.Equal(Ui.Hex("6B 4B"), rom.Slice(0x4000 + 150, 2));
                Assert.Equal(Ui.Hex("FF 02 F8 FF 02 F4"), rom.Slice(0x2B4B, 6));
                // 16KBの終わりで FF 00 00 の終端に切り詰める
                Assert.Equal(Ui.Hex("F4 FF 00 00 55 55"), rom.Slice(0x3FFC, 6));
            }
        }

        [Fact]
        public void TitleOptions_ResizeKeepAspectAndCentreReconvert()
        {
            using (var form = Ui.Open())
            {
                // 128x64、2ドットずつ赤と白の縦じま
                form.DropImage(128, 64, new[] { Color.Black, Color.FromArgb(0xf7, 0x50, 0x50), Color.White }, (x, y) => (byte)((x % 4 < 2) ? 1 : 2));
                // 2倍に拡大、上下は黒帯
                Assert.Equal(new byte[] { 0x00, 0x11, 0x0F, 0xF8 }, new[] { form.ChrGen[0], form.ChrCol[0], form.ChrGen[5 * 256], form.ChrCol[5 * 256] });
                form.Get<CheckBox>("checkBoxSizeChangeKeepAspect").Checked = false;
                // Without keeping the aspect, the picture stretches to the full height, so row 0
                // already shows the stripes.
                Assert.Equal(new byte[] { 0x0F, 0xF8 }, new[] { form.ChrGen[0], form.ChrCol[0] });
                // 等倍で中央に
                form.Get<CheckBox>("checkBoxSizeChange").Checked = false;
                // At original size the picture is centred: (256 - 128) / 2 = 64 and (192 - 64) / 2
                // = 64 dots, which is block (8, 8).
                Assert.Equal(new byte[] { 0x00, 0x11, 0x33, 0xF8 }, new[] { form.ChrGen[0], form.ChrCol[0], form.ChrGen[(8 * 32 + 8) * 8], form.ChrCol[(8 * 32 + 8) * 8] });
                form.Get<CheckBox>("checkBoxTitleCentering").Checked = false;
                // Uncentred, the picture starts at block 0; it is 128 dots = 16 blocks wide, so
                // block 16 falls outside it.
                Assert.Equal(new byte[] { 0x33, 0xF8, 0x00, 0x11 }, new[] { form.ChrGen[0], form.ChrCol[0], form.ChrGen[16 * 8], form.ChrCol[16 * 8] });
            }
        }
    }
}
