/*
 * Turns music macro language text from the rich text box into playback data for three channels,
 * and writes it as a binary image, assembler source, an assembler data listing or numbered BASIC
 * SOUND lines; it also turns a dropped picture into the two 6144-byte tables ChrGen and ChrCol.
 * ConvertMML first parses every line into one list of timed MMLDATA events per channel, then
 * encodes those lists for the output radio button that is selected. Any parse error stops it
 * before a file is opened. TitleConvert scales the picture, reduces it to two colours per 8-pixel
 * row run and fills ChrGen and ChrCol, which ConvertMML compresses with P6Compress when a title
 * option is set. FileName stays set between conversions, so Update rewrites the same file; Save,
 * or any change among radioButtonBIOS, radioButtonBASIC, radioButtonROMDRV and radioButtonBIOSDRV,
 * brings the save dialog back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;


namespace MMLPyuta
{
    public partial class FormMain : Form
    {
        #region Define
        /// <summary>
        /// One timed event of a channel. gTime is the tick the event starts at. noteFrq holds the
        /// tone value built from NoteTbl, or -1 for a rest, or -(200+n) for an 'n' command played
        /// with waveform n. volNum is the volume after percentage scaling, clamped to 15.
        /// </summary>
        public struct MMLDATA
        {
            public int gTime;
            public int noteFrq;
            public int volNum;
        }

        /// <summary>
        /// Byte offsets inside headDataTitle where ConvertMML writes big-endian addresses. Channel
        /// i's start address goes at hdMML1_T + i*8 (12, 20, 28) and its loop address at hdMLP1_T +
        /// i*8 (54, 62, 70), so the *2_T and *3_T constants name the same slots that the stride
        /// reaches.
        /// </summary>
        public const int hdTTL_T = (1 * 8);
        public const int hdMML1_T = (1 * 8 + 4);
        public const int hdMML2_T = (2 * 8 + 4);
        public const int hdMML3_T = (3 * 8 + 4);
        public const int hdMLP1_T = (6 * 8 + 6);
        public const int hdMLP2_T = (7 * 8 + 6);
        public const int hdMLP3_T = (8 * 8 + 6);
        /// <summary>
        /// hdGPAT_T (128) and hdGCOL_T (150) receive the addresses of the compressed pattern and
        /// colour tables when a title is included. hdEXT1_T is 132 and hdEXT2_T is 154.
        /// </summary>
        public const int hdGPAT_T = (16 * 8);
        public const int hdEXT1_T = hdGPAT_T + 0x04;
        public const int hdGCOL_T = hdGPAT_T + 0x16;
        public const int hdEXT2_T = hdGCOL_T + 0x04;

        /// <summary>
        /// The same per-channel slots for headDataNoTitle: start addresses at 8, 16 and 24, loop
        /// addresses at 50, 58 and 66, all inside its 74 bytes.
        /// </summary>
        public const int hdMML1_N = (1 * 8);
        public const int hdMML2_N = (2 * 8);
        public const int hdMML3_N = (3 * 8);
        public const int hdMLP1_N = (6 * 8 + 2);
        public const int hdMLP2_N = (7 * 8 + 2);
        public const int hdMLP3_N = (8 * 8 + 2);

        #endregion
        
        #region Member
        /// <summary>
        /// Holds 72 pairs, indexed by pitch 0..71. ConvertMML builds a tone value as
        /// (NoteTbl[pitch*2+1] &lt;&lt; 4) + (NoteTbl[pitch*2] &amp; 15). Pitches 0..8 all give 0,
        /// which ConvertMML turns into a rest. Pitch 33, reached by o4a, gives (15 &lt;&lt; 4) +
        /// (142 &amp; 15) = 254; pitch 24 (o4c) gives 26*16 + 10 = 426.
        /// </summary>
        public int[] NoteTbl = new int[] {
                    128, 0, 128, 0, 128, 0, 128, 0, 128, 0, 128, 0, 128, 0, 128, 0, 128, 0,
            136,63, 140,59, 141,56, 133,53, 132,50, 136,47, 141,44, 133,42, 143,39, 140,37,
            138,35, 137,33, 140,31, 128,30, 132,28, 138,26, 131,25, 140,23, 135,22, 130,21,
            128,20, 142,18, 141,17, 141,16, 142,15, 128,15, 130,14, 133,13, 137,12, 142,11,
            131,11, 137,10, 128,10, 135,9,  142,8,  134,8,  143,7,  136,7,  129,7,  138,6,
            132,6,  143,5,  137,5,  132,5,  128,5,  139,4,  135,4,  131,4,  143,3,  140,3,
            136,3,  133,3,  130,3,  143,2,  140,2,  138,2,  136,2,  133,2,  131,2,  129,2,
            143,1,  142,1,  140,1};

        /// <summary>
        /// A fixed header copied to the start of the binary image when a title is included.
        /// ConvertMML overwrites only the address slots named by the hd*_T constants, so the
        /// array's layout and those offsets must stay in step.
        /// </summary>
        public byte[] headDataTitle = {
        0x55, 0x55, 0x03, 0x00, 0x00, 0x03, 0x06, 0xa0, 0x80, 0x4e, 0x02, 0x09, 0x80, 0xd8, 0x06, 0xa0,
        0x00, 0x68, 0x02, 0x09, 0x80, 0xd8, 0x06, 0xa0, 0x00, 0x6c, 0x02, 0x09, 0x80, 0xd8, 0x06, 0xa0,
        0x00, 0x70, 0xd0, 0x20, 0xf0, 0xca, 0x16, 0xfd, 0xd0, 0x20, 0xf0, 0xcb, 0x16, 0xfd, 0xd0, 0x20,
        0xf0, 0xcc, 0x16, 0xfd, 0x02, 0x09, 0x80, 0xd8, 0x06, 0xa0, 0x00, 0x68, 0x02, 0x09, 0x80, 0xd8,
        0x06, 0xa0, 0x00, 0x6c, 0x02, 0x09, 0x80, 0xd8, 0x06, 0xa0, 0x00, 0x70, 0x10, 0xea, 0xc0, 0x8b,
        0x02, 0x09, 0x00, 0x5c, 0xd8, 0x09, 0xe0, 0x02, 0x06, 0xc9, 0xd8, 0x09, 0xe0, 0x02, 0x04, 0xc0,
        0x02, 0x07, 0x03, 0x00, 0xd8, 0x00, 0xe0, 0x00, 0x02, 0x20, 0x01, 0x00, 0x06, 0x07, 0x15, 0xfa,
        0x02, 0x09, 0x00, 0x40, 0xd8, 0x09, 0xe0, 0x02, 0x06, 0xc9, 0xd8, 0x09, 0xe0, 0x02, 0x02, 0x09,
        0x80, 0xd8, 0x06, 0xa0, 0x80, 0xae, 0x02, 0x09, 0x00, 0x60, 0xd8, 0x09, 0xe0, 0x02, 0x06, 0xc9,
        0xd8, 0x09, 0xe0, 0x02, 0x02, 0x09, 0x80, 0xd8, 0x06, 0xa0, 0x80, 0xae, 0x02, 0x09, 0xc0, 0x81,
        0xd8, 0x09, 0xe0, 0x02, 0x06, 0xc9, 0xd8, 0x09, 0xe0, 0x02, 0xc2, 0xc2, 0x04, 0x5b, 0x04, 0xc1,
        0xd0, 0x79, 0x02, 0x81, 0xff, 0x00, 0x13, 0x03, 0xd8, 0x01, 0xe0, 0x00, 0x10, 0xf9, 0xd0, 0x79,
        0x13, 0x08, 0xc0, 0x01, 0xd0, 0x79, 0x06, 0xc0, 0xd8, 0x01, 0xe0, 0x00, 0x06, 0x00, 0x15, 0xfc,
        0x10, 0xef, 0x04, 0x5b };

        /// <summary>
        /// The header used for a binary image without a title; only the hd*_N slots are patched
        /// into it.
        /// </summary>
        public byte[] headDataNoTitle = {
        0x55, 0x55, 0x03, 0x00, 0x00, 0x03, 0x02, 0x09, 0x80, 0xd0, 0x06, 0xa0, 0x00, 0x68, 0x02, 0x09,
        0x80, 0xd0, 0x06, 0xa0, 0x00, 0x6c, 0x02, 0x09, 0x80, 0xd0, 0x06, 0xa0, 0x00, 0x70, 0xd0, 0x20,
        0xf0, 0xca, 0x16, 0xfd, 0xd0, 0x20, 0xf0, 0xcb, 0x16, 0xfd, 0xd0, 0x20, 0xf0, 0xcc, 0x16, 0xfd,
        0x02, 0x09, 0x80, 0xd0, 0x06, 0xa0, 0x00, 0x68, 0x02, 0x09, 0x80, 0xd0, 0x06, 0xa0, 0x00, 0x6c,
        0x02, 0x09, 0x80, 0xd0, 0x06, 0xa0, 0x00, 0x70, 0x10, 0xea };
        #endregion

        /// <summary>FormMainを初期化するコンストラクタ。</summary>
        public FormMain()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            // An empty TitleFile means no picture has been dropped, and an empty FileName means no
            // output file has been chosen. ConvertMML, TitleConvert and the radio-button handlers
            // all test for "".
            TitleFile = "";
            FileName = "";
            // Each table is 6144 bytes: 24 rows by 32 columns of 8×8 cells, one byte per cell row,
            // filled by TitleConvert. Both stay all zero until a picture is converted, and
            // ConvertMML compresses whatever they hold.
            ChrGen = new byte[6144];
            ChrCol = new byte[6144];
            // Lets the picture box accept the file drops handled by pictureBoxTitle_DragDrop.
            pictureBoxTitle.AllowDrop = true;

        }
        #region MMLコンバートルーチン
        /// <summary>入力されたMMLデータをコンバートする</summary>
        private void ConvertMML(bool newFile=false)
        {
            // Event lists per channel, indexed by part number minus one. The parse pass appends to
            // them in time order and the encoding pass reads them in that same order.
            List<MMLDATA>[] mmlData = new List<MMLDATA>[3];
            mmlData[0] = new List<MMLDATA>();
            mmlData[1] = new List<MMLDATA>();
            mmlData[2] = new List<MMLDATA>();
            // Parser state per channel, reset on every conversion: octave 4, default length 4,
            // volume 15, waveform 0, no envelope (-1) and envelope multiplier 100.
            int[] oct = { 4, 4, 4 };
            int[] defLen = { 4, 4, 4 };
            int[] vol = { 15, 15, 15 };
            int[] waveNum = { 0, 0, 0 };
            int[] envGrp = { -1, -1, -1 };
            // Envelope definitions 0..99 from '@s' lines. Only entry 0 gets a default, which is
            // set below.
            string[] envList = new string[100];
            // Running tick position of each channel, kept as a double so fractional lengths such
            // as 48000/120/3 = 133.33 add up without drift. Each event stores this value truncated
            // to an int.
            double[] gTime = { 0, 0, 0 };
            // The event index at which '[' appeared in each channel, or -1 when there is none.
            int[] loopFlg = { -1, -1, -1 };
            int[] noteShift = { 0, 0, 0 };
            int[] envMult = { 100, 100, 100 };
            // Set when the previous note of the part ended with '&'. The next note then reuses
            // volKeep and skips its envelope.
            bool[] volUnchg = { false, false, false };
            int[] volKeep = new int[3];
            // Load address of the image: 0x8000 for both ROM8000 options, 0x4000 for
            // ROM4000UseTitle. It offsets the title addresses, the hex dump and the SAVE line.
            int offsetAdr = 0;
            string errMsg = "";

            if ((radioButtonROM8000NoTitle.Checked)||(radioButtonROM8000UseTitle.Checked)){
                offsetAdr = 0x8000;
            }else if (radioButtonROM4000UseTitle.Checked){
                offsetAdr=0x4000;
            }
            // The channel that commands apply to, 1..3. It carries across lines until a 'p'
            // command changes it.
            int partNum = 1;
            // Tempo is not kept per part, so a 't' in any part changes the length of every later
            // note in all parts.
            int tempo = 125;
            // Sharp spellings; a note's index here is its semitone 0..11 above c.
            string[] noteTbl1 ={
                "c",  "c+", "d",  "d+", "e",  "f",  "f+", "g",  "g+", "a",  "a+", "b"
            };
            // Flat spellings for the same semitones, tried when the sharp table has no match.
            // 'c-', 'e+' and 'b+' are in neither table and end up reported as illegal commands.
            string[] noteTbl2 ={
                "c",  "d-", "d",  "e-", "e",  "f",  "g-", "g",  "a-", "a",  "b-", "b"
            };
            // Default envelope 0 has sixteen level steps falling from 15 to 0. An '@s0=' line
            // replaces it.
            envList[0] = "fedcba9876543210";

            // Character offset of the current line in the box. The +1 below steps over each line
            // break, so the selection lands on line i.
            int nextStep = 0;
            for (int i = 0; i < richTextBoxMML.Lines.Length;i++ )
            {
                // Selects line i and clears any earlier pink mark, so that SetError can colour
                // this line through the current selection.
                richTextBoxMML.SelectionStart = nextStep;
                richTextBoxMML.SelectionLength = richTextBoxMML.Lines[i].Length;
                richTextBoxMML.SelectionBackColor = richTextBoxMML.BackColor;
                nextStep += richTextBoxMML.Lines[i].Length + 1;
                // Lower-casing lets commands be typed in either case. Removing spaces next makes
                // '@s 1 = f e d' and 'c 8' parse the same as their compact forms.
                string lineStr = richTextBoxMML.Lines[i].ToLower();

                //スペース削除
                lineStr = lineStr.Replace(" ", "");
                //コマンド文字列か
                if ((lineStr.Length > 0) && (lineStr[0] == '@'))
                {
                    //S型エンベロープ定義
                    if (lineStr.Length < 2)
                    {
                        // A lone '@' is reported and the rest of the line is skipped.
                        SetError(ref errMsg, i, Properties.Resources.err_no_cmd);
                        continue;
                    }

                    // 's' is the only valid '@' command; any other letter is reported as illegal.
                    switch (lineStr[1])
                    {
                        case 's':       //S型エンベロープ
                            {
                                //エンベロープ番号を読み進める
                                int idx = 1;
                                // GetNum reads the digits after 's' and leaves idx on the last
                                // digit. It returns -1 when no digits follow, which fails the
                                // range check.
                                int envGetNum = GetNum(lineStr, ref idx);
                                if ((envGetNum < 0) || (envGetNum > 99))
                                {
                                    SetError(ref errMsg, i, Properties.Resources.err_senv_overflow);
                                    break;
                                }
                                //'='か
                                idx++;
                                // The character right after the number must be '='. '@s1' alone or
                                // '@s1x' is a syntax error.
                                if ((idx >= lineStr.Length) || (lineStr[idx] != '='))
                                {
                                    SetError(ref errMsg, i, Properties.Resources.err_env_syntax);
                                    break;
                                }
                                idx++;
                                // Redefining an envelope replaces it completely instead of
                                // appending to it.
                                envList[envGetNum] = "";
                                for (; idx < lineStr.Length; idx++)
                                {
                                    //セミコーロンか
                                    char c = lineStr[idx];
                                    // ';' starts a comment and ends the definition.
                                    if (c == ';') break;
                                    //レートデータか
                                    Regex r = new Regex("^[0123456789abcdef+-]");
                                    // Accepts hex levels 0..f and the '+' and '-' pitch steps. Any
                                    // other character is reported, but the rest of the definition
                                    // is still read.
                                    string rateValStr = r.Match(c.ToString()).Value;
                                    if (rateValStr != "")
                                    {
                                        envList[envGetNum] += rateValStr;
                                    }
                                    else
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_env_syntax);
                                    }
                                }
                                break;
                            }
                        default:    //不明なコマンド
                            SetError(ref errMsg, i, Properties.Resources.err_illegal_cmd+"'" + lineStr[1] + "'");
                            break;

                    }
                }
                else
                {
                    // Each character is a command. Handlers that take a number advance j to the
                    // number's last digit, so the loop carries on after it.
                    for (int j = 0; j < lineStr.Length; j++)
                    {
                        char c = lineStr[j];
                        switch (c)
                        {
                            case ';':       //コメント
                                {
                                    // Setting j to the line length ends the loop for the rest of
                                    // the line.
                                    j = lineStr.Length;
                                    break;
                                }

                            case 'p':       //パート選択
                                {
                                    // A value outside 1..3, or no number at all, keeps the current
                                    // part and reports an error.
                                    int num = GetNum(lineStr, ref j);
                                    if ((num < 1) || (num > 3))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_pch_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        partNum = num;
                                    }
                                    break;
                                }
                            case 't':       //テンポ設定
                                {
                                    // Accepts 1..750. With t750 and l1 a note lasts 48000/750/1 =
                                    // 64 ticks.
                                    int num = GetNum(lineStr, ref j);
                                    if ((num < 1) || (num > 750))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_tempo_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        tempo = num;
                                    }
                                    break;
                                }
                            case '[':       //ループマーク
                                {
                                    // Only one '[' is allowed per channel. The loop point is the
                                    // index the next event of that channel will get.
                                    if (loopFlg[partNum - 1] != -1)
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_loop_many);
                                        break;
                                    }
                                    else
                                    {
                                        loopFlg[partNum - 1] = mmlData[partNum - 1].Count;
                                    }
                                    break;
                                }
                            case 'o':       //オクターブ
                                {
                                    int num = GetNum(lineStr, ref j);
                                    // The octave is range-checked only in error mode. In the other
                                    // modes any number, including -1 for a missing one, is stored,
                                    // and the resulting pitch is muted or wrapped when a note is
                                    // played.
                                    if (radioButtonOctOvError.Checked)
                                    {
                                        if ((num < 1) || (num > 8))
                                        {
                                            SetError(ref errMsg, i, Properties.Resources.err_oct_overflow);
                                            break;
                                        }
                                    }
                                    oct[partNum - 1] = num;
                                    break;
                                }
                            case 'l':       //音符長
                                {
                                    int num = GetNum(lineStr, ref j);
                                    // Accepts 1..256. The value divides the note length, so l8
                                    // gives half the ticks of l4.
                                    if ((num < 1) || (num > 256))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_len_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        defLen[partNum - 1] = num;
                                    }
                                    break;
                                }
                            case 'v':       //音量
                                {
                                    int num = GetNum(lineStr, ref j);
                                    // Accepts 0..15. The value is stored unscaled; the per-part
                                    // percentage is applied when a note is made.
                                    if ((num < 0) || (num > 15))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_vol_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        vol[partNum - 1] = num;
                                    }
                                    break;
                                }
                            case 'w':       //波形指定
                                {
                                    int num = GetNum(lineStr, ref j);
                                    // Selects waveform 0..7, which only later 'n' notes use.
                                    if ((num < 0) || (num > 7))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_wcmd_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        waveNum[partNum - 1] = num;
                                    }
                                    break;
                                }
                            case 'u':       //ノートアップ・ダウン
                                {
                                    // minusOk lets 'u-5' give -5. The value is subtracted from
                                    // every following tone value of the part, so a negative value
                                    // raises that number. A missing number also gives -1.
                                    int num = GetNum(lineStr, ref j, true);
                                    if ((num < -127) || (num > 127))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_ucmd_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        noteShift[partNum - 1] = num;
                                    }
                                    break;
                                }
                            case 's':       //S型エンベロープ指定
                                {
                                    // A negative number such as 's-1', or a missing one (GetNum
                                    // gives -1), turns the envelope off. Values above 99 are
                                    // rejected.
                                    int num = GetNum(lineStr, ref j, true);
                                    if (num > 99)
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_senv_overflow);
                                        break;
                                    }
                                    else if (num < 0)
                                    {
                                        envGrp[partNum - 1] = -1;
                                    }
                                    else
                                    {
                                        envGrp[partNum - 1] = num;
                                    }

                                    break;
                                }
                            case 'm':       //S型エンベロープ伸ばし率
                                {
                                    // Envelope length multiplier, 1..10000. The time of each
                                    // envelope step is this value divided by the number of level
                                    // steps in the envelope.
                                    int num = GetNum(lineStr, ref j);
                                    if ((num < 1) || (num > 10000))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_menv_overflow);
                                        break;
                                    }
                                    else
                                    {
                                        envMult[partNum - 1] = num;
                                    }

                                    break;
                                }

                            case '>':       //オクターブ移動
                            case '<':
                                {
                                    // '>' raises the octave by one and '<' lowers it. Only error
                                    // mode keeps the result within 1..8.
                                    int num = oct[partNum-1] + (c == '>' ? 1 : -1);
                                    if (radioButtonOctOvError.Checked)
                                    {
                                        if ((num < 1) || (num > 8))
                                        {
                                            SetError(ref errMsg, i, Properties.Resources.err_octud_overflow);
                                            break;
                                        }
                                    }
                                    oct[partNum-1] = num;
                                    break;
                                }

                            case '(':       //ボリュームアップ
                            case ')':       //ボリュームダウン
                                {
                                    // The amount defaults to 1 when no number follows, or when 0
                                    // follows, so '(' alone adds 1. '(' raises the volume and ')'
                                    // lowers it. A result outside 0..15 is reported and the volume
                                    // is left unchanged.
                                    int num = GetNum(lineStr, ref j);
                                    if (num < 1)
                                    {
                                        num = 1;
                                    }
                                    int newVol = vol[partNum - 1] + (num * (c == '(' ? 1 : -1));
                                    if ((newVol < 0) || (newVol > 15))
                                    {
                                        SetError(ref errMsg, i, Properties.Resources.err_volud_overflow);
                                        break;
                                    }
                                    vol[partNum - 1] = newVol;
                                    break;
                                }

                            case 'a':       //ノート
                            case 'b':
                            case 'c':
                            case 'd':
                            case 'e':
                            case 'f':
                            case 'g':
                            case 'r':
                            case 'n':
                            // Every other character also lands here. If it resolves to no note, it
                            // is reported as an illegal command.
                            default:
                                {
                                    Regex r = new Regex("^[abcdefg]");
                                    // Only a..g can take an accidental. '#' is stored as '+', so
                                    // 'c#' and 'c+' find the same entry in noteTbl1.
                                    string noteStr = r.Match(c.ToString()).Value;
                                    if ((noteStr != "") && (j < lineStr.Length-1)){
                                        char a = lineStr[j+1];
                                        if ((a == '+') || (a == '#') || (a == '-')){
                                            noteStr = noteStr + a;
                                            j++;
                                        }
                                        noteStr = noteStr.Replace("#", "+");
                                    }
                                    // For 'r' and 'n' the string is empty, so IndexOf gives -1 and
                                    // the codes 100 and 200 + waveform set below take over.
                                    int noteNum = Array.IndexOf(noteTbl1, noteStr);
                                    if (noteNum<0) noteNum = Array.IndexOf(noteTbl2, noteStr);
                                    //サイレントと発音数、波形番号
                                    if (c == 'r')
                                    {
                                        noteNum = 100;
                                    }else if (c=='n')
                                    {
                                        noteNum = 200 + waveNum[partNum - 1];
                                    }

                                    if (noteNum >= 0)
                                    {
                                        //音符の長さを求める
                                        bool isTie = false;
                                        // An omitted length uses the part's default. An
                                        // out-of-range length is reported and also falls back to
                                        // the default.
                                        int noteLen = GetNum(lineStr, ref j);
                                        if (noteLen < 0)
                                        {
                                            //省略時はデフォルト長さ
                                            noteLen = defLen[partNum - 1];
                                        }
                                        else if ((noteLen < 1) || (noteLen > 256))
                                        {
                                            //範囲を外れたらデフォルト長さ
                                            noteLen = defLen[partNum - 1];
                                            SetError(ref errMsg, i, Properties.Resources.err_notelen_overflow);
                                        }
                                        MMLDATA mml = new MMLDATA();
                                        // The event starts at the part's current tick, truncated
                                        // to an int.
                                        mml.gTime = (int)gTime[partNum-1];
                                        //休符のとき
                                        if (noteNum == 100)
                                        {
                                            // A rest carries tone -1 and volume 0. The encoder
                                            // writes it as a volume-only record.
                                            mml.noteFrq = -1;
                                            mml.volNum = 0;
                                        }
                                        //波形のとき
                                        else if (noteNum >= 200)
                                        {
                                            // An 'n' stores -(200 + waveform), for example -203
                                            // after w3. The encoder recognises these values by
                                            // their being <= -200.
                                            mml.noteFrq = -noteNum;
                                            double mg = 100;
                                            // The part's percentage (0..200) from
                                            // numericUpDownVol1..3 scales its volume.
                                            switch (partNum)
                                            {
                                                case 1:
                                                    mg = (double)numericUpDownVol1.Value ;
                                                    break;
                                                case 2:
                                                    mg = (double)numericUpDownVol2.Value;
                                                    break;
                                                case 3:
                                                    mg = (double)numericUpDownVol3.Value;
                                                    break;
                                            }
                                            if (volUnchg[partNum - 1] == true)
                                            {
                                                // After a tie, the volume stays at the level the
                                                // previous event ended on, which skips both the
                                                // scaling and the envelope.
                                                mml.volNum = volKeep[partNum - 1];
                                            }
                                            else
                                            {
                                                // v12 at 150% gives (int)(12*1.5) = 18, which is
                                                // clamped to 15 below. At 0% every note of the part
                                                // gets volume 0.
                                                mml.volNum = (int)(vol[partNum - 1] * (mg / 100));
                                            }
                                            if (mml.volNum > 15)
                                            {
                                                mml.volNum = 15;
                                            }
                                        }
                                        else
                                        {
                                            // Semitone index into NoteTbl: o4c gives 0 + 12*(4-2)
                                            // = 24 and o4a gives 33. The transpose control adds
                                            // -60..60 on top.
                                            int pitch = noteNum + 12 * (oct[partNum-1] - 2)
                                                + (int)numericUpDownTrans.Value;

                                            //オクターブオーバー設定による補正
                                            if (radioButtonOctOvMute.Checked)
                                            {
                                                // Mute mode sends out-of-range pitches to index 0,
                                                // whose table value is 0. With no 'u' shift, the
                                                // note then becomes a rest below.
                                                if ((pitch < 9) || (pitch > 71))
                                                {
                                                    pitch = 0;
                                                }
                                            }
                                            else
                                            {
                                                // Error mode reports the line but still wraps the
                                                // pitch, so the parse can continue.
                                                if (radioButtonOctOvError.Checked)
                                                {
                                                    if ((pitch < 9) || (pitch > 71))
                                                    {
                                                        SetError(ref errMsg, i, Properties.Resources.err_noterange_overflow);
                                                    }
                                                }
                                                // Wraps by whole octaves into 9..71: 75 becomes 63
                                                // and 3 becomes 15. The tone value below is then
                                                // built from NoteTbl at this pitch, minus the part's
                                                // 'u' shift.
                                                while (pitch < 9)
                                                {
                                                    pitch += 12;
                                                }
                                                while (pitch > 71)
                                                {
                                                    pitch -= 12;
                                                }
                                            }

                                            //周波数データを作成
                                            mml.noteFrq = (NoteTbl[pitch * 2 + 1] << 4) +
                                              (NoteTbl[pitch * 2 + 0] & 15) - 
                                              noteShift[partNum - 1] ;

                                            // The same percentage scaling, tie handling and clamp
                                            // as in the waveform branch above.
                                            double mg = 100;
                                            switch (partNum)
                                            {
                                                case 1:
                                                    mg = (double)numericUpDownVol1.Value ;
                                                    break;
                                                case 2:
                                                    mg = (double)numericUpDownVol2.Value;
                                                    break;
                                                case 3:
                                                    mg = (double)numericUpDownVol3.Value;
                                                    break;
                                            }
                                            if (volUnchg[partNum - 1] == true)
                                            {
                                                mml.volNum = volKeep[partNum - 1];
                                            }
                                            else
                                            {
                                                mml.volNum = (int)(vol[partNum - 1] * (mg / 100));
                                            }
                                            if (mml.volNum > 15)
                                            {
                                                mml.volNum = 15;
                                            }

                                            // A tone value of 0 comes from pitches 0..8 with no
                                            // shift. It is stored as a rest with volume 0.
                                            if (mml.noteFrq == 0)
                                            {
                                                mml.noteFrq = -1;
                                                mml.volNum = 0;
                                            }
                                        }

                                        //データに登録する
                                        double noteVal = 48000.0 / tempo / noteLen;
                                        // noteVal is the length in ticks: t125 l4 gives
                                        // 48000/125/4 = 96. A '.' directly after the length digits
                                        // multiplies it by 1.5, so 96 becomes 144.
                                        if ((j < lineStr.Length-1) && (lineStr.Substring(j + 1, 1) == ".")){
                                            j++;
                                            noteVal = noteVal * 1.5;
                                        }
                                        // '&' after the note, and after any dot, marks a tie. It
                                        // only affects the volume and envelope of the next note;
                                        // no events are merged.
                                        if ((j < lineStr.Length-1) && (lineStr.Substring(j + 1, 1) == "&"))
                                        {
                                            j++;
                                            isTie = true;
                                        }
                                        //S型エンベロープ適用
                                        if ((envGrp[partNum - 1] >= 0)&&(volUnchg[partNum-1]==false))
                                        {
                                            // An envelope number that has no definition, an empty
                                            // definition or one holding only '+' and '-' is
                                            // reported, and the note adds no event. Since any
                                            // error stops the output, no file reflects this.
                                            if ((envList[envGrp[partNum-1]] == null)||(envList[envGrp[partNum-1]].Length == 0)
                                                || (envList[envGrp[partNum-1]].Replace("+", "").Replace("-", "").Length == 0))
                                            {
                                                SetError(ref errMsg, i, Properties.Resources.err_undef_senv);
                                            }
                                            else
                                            {
                                                //変化させる時間を求める
                                                double noteValOrg = mml.gTime;
                                                // noteValCalc is the tick where the next envelope
                                                // step starts. noteValOrg is the start of the last
                                                // event actually written; it bounds how long
                                                // identical steps may be dropped.
                                                double noteValCalc = noteValOrg;
                                                string envStr = envList[envGrp[partNum-1]].Replace("+", "").Replace("-", "");
                                                // Integer division happens before the value becomes
                                                // a double. m100 over envelope 0's sixteen levels
                                                // gives 100/16 = 6 ticks, so a 96-tick note spends
                                                // 16 × 6 = 96 ticks in the envelope and ends at
                                                // level 0.
                                                double envTime = envMult[partNum - 1] / envStr.Length;

                                                // stVol is the note's scaled volume. Each level
                                                // digit scales it as stVol*level/15, so level 8 with
                                                // volume 15 gives 8.
                                                int stVol = mml.volNum;
                                                int envPos = 0;
                                                int envLevel = 0;
                                                // '+' and '-' move the tone value by 1, 2, 4 and so
                                                // on, doubling with each consecutive sign. The next
                                                // hex level resets the step to 1.
                                                int pitchStep = 1;

                                                while (noteVal > 0)
                                                {
                                                    // A step never runs past the ticks left in the note,
                                                    // and it is always at least one tick long.
                                                    if (envTime > noteVal)
                                                    {
                                                        envTime = noteVal;
                                                    }
                                                    if (envTime < 1)
                                                    {
                                                        envTime = 1;
                                                    }
                                                    if (envPos < envList[envGrp[partNum-1]].Length)
                                                    {
                                                        string envPosStr = envList[envGrp[partNum-1]].Substring(envPos, 1);

                                                        // '+' lowers the tone value, with a floor of 1.
                                                        // Signs use no time and emit nothing; their effect
                                                        // shows at the next level digit.
                                                        if (envPosStr == "+")                 //０に近づく
                                                        {
                                                            mml.noteFrq -= pitchStep;
                                                            if (mml.noteFrq < 1)
                                                            {
                                                                mml.noteFrq = 1;
                                                            }
                                                            pitchStep *= 2;
                                                            envPos++;
                                                        }
                                                        else if (envPosStr == "-")         //1023に近づく
                                                        {
                                                            // '-' raises the tone value, with a cap of 1023.
                                                            mml.noteFrq += pitchStep;
                                                            if (mml.noteFrq > 1023)
                                                            {
                                                                mml.noteFrq = 1023;
                                                            }
                                                            pitchStep *= 2;
                                                            envPos++;
                                                        }
                                                        else
                                                        {
                                                            pitchStep = 1;
                                                            // A hex digit sets the level. The event copy then
                                                            // carries the current tone and the scaled volume.
                                                            envLevel = Convert.ToInt32(envPosStr, 16);
                                                            mml.volNum = stVol * envLevel / 15;
                                                            MMLDATA mmlCo = mml;
                                                            // Writing is skipped when the part already has more
                                                            // than one event, the last one has the same tone and
                                                            // volume, and this step still ends within 128 ticks
                                                            // of the last written event. The earlier event then
                                                            // simply lasts longer, because lengths are taken
                                                            // from gaps between events.
                                                            if ((mmlData[partNum - 1].Count > 1) &&
                                                                (mmlData[partNum - 1][mmlData[partNum - 1].Count - 1].noteFrq == mmlCo.noteFrq) &&
                                                                (mmlData[partNum - 1][mmlData[partNum - 1].Count - 1].volNum == mmlCo.volNum) &&
                                                                (noteValCalc + envTime < noteValOrg + 16 * 8))
                                                            {
                                                                //直前と同じ値なら無視する
                                                            }
                                                            else
                                                            {
                                                                double calcTime = envTime;
                                                                // Steps longer than 127 ticks are split into
                                                                // 127-tick pieces, since the encoder writes each
                                                                // event's length as one byte.
                                                                while (calcTime > 127)
                                                                {
                                                                    mmlData[partNum - 1].Add(mmlCo);
                                                                    calcTime -= 127;
                                                                    mmlCo.gTime += 127;
                                                                }
                                                                mmlData[partNum - 1].Add(mmlCo);
                                                                noteValOrg = mml.gTime;
                                                            }
                                                            // Time advances for skipped steps too, which keeps
                                                            // gTime in step with noteValCalc.
                                                            noteVal -= envTime;
                                                            gTime[partNum - 1] += envTime;
                                                            noteValCalc += envTime;
                                                            mml.gTime = (int)noteValCalc;
                                                            envPos++;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Once past the last envelope character, the rest of
                                                        // the note holds the last level. It is split into
                                                        // 127-tick pieces just like a plain note.
                                                        mml.volNum = stVol * envLevel / 15;
                                                        while (noteVal > 127)
                                                        {
                                                            mmlData[partNum-1].Add(mml);
                                                            noteVal -= 127;
                                                            gTime[partNum - 1] += 127;
                                                            mml.gTime += 127;
                                                        }
                                                        mmlData[partNum - 1].Add(mml);
                                                        gTime[partNum - 1] += noteVal;
                                                        noteVal = 0;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without an envelope a note becomes one event per 127
                                            // ticks. A 144-tick note gives events at +0 and +127,
                                            // which the encoder later writes with lengths 127 and
                                            // 17.
                                            while (noteVal > 127)
                                            {
                                                mmlData[partNum-1].Add(mml);
                                                noteVal -= 127;
                                                gTime[partNum - 1] += 127;
                                                mml.gTime += 127;
                                            }
                                            mmlData[partNum - 1].Add(mml);
                                            gTime[partNum - 1] += noteVal;
                                        }
                                        // Remembers the tie, and the volume the note ended on, for
                                        // the next note of this part.
                                        volUnchg[partNum - 1] = isTie;
                                        if (mmlData[partNum - 1].Count > 0)
                                        {
                                            volKeep[partNum - 1] = mmlData[partNum - 1][mmlData[partNum - 1].Count - 1].volNum;
                                        }
                                        else
                                        {
                                            volKeep[partNum - 1] = 15;
                                        }
                                    }
                                    else
                                    {
                                        // No note was resolved, so the character is reported as an
                                        // illegal command.
                                        SetError(ref errMsg, i, Properties.Resources.err_illegal_cmd+"'" + c + "'");
                                        break;
                                    }
                                    break;
                                }
                        }

                    }
                }
            }

            //メッセージボックスを表示する
            if (errMsg != "")
            {
                // Any parse error aborts here, before a dialog opens or a file is created, so an
                // existing output file is left as it was.
                MessageBox.Show(errMsg, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxInfo.AppendText(errMsg);
                return;
            }
            // Save always asks for a file. Update reuses FileName and asks only when no file is
            // set.
            if ((FileName == "")||(newFile==true))
            {
                SaveFileDialog savedlg = new SaveFileDialog();
                if (radioButtonROMDRV.Checked == true)
                {
                    savedlg.AddExtension = true;
                    savedlg.Filter = Properties.Resources.str_bin_file +"|*.bin";
                }else if ((radioButtonBIOSDRV.Checked == true)||(radioButtonBIOS.Checked == true))
                {
                    savedlg.AddExtension = true;
                    savedlg.Filter = Properties.Resources.str_asm_file+"|*.a99;*.asm|"+Properties.Resources.str_txt_file+"|*.txt";
                }else
                {
                    savedlg.AddExtension = true;
                    savedlg.Filter = Properties.Resources.str_txt_file + "|*.txt";
                }
                // Opens the dialog at the previous file, so Save works as save-as.
                if (FileName != "")
                {
                    savedlg.InitialDirectory = Path.GetDirectoryName(FileName);
                    savedlg.FileName = Path.GetFileName(FileName);
                }
                savedlg.CheckFileExists = false;
                if (savedlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileName = savedlg.FileName;
                }
                else
                {
                    return;
                }
            }
            if (FileName == "")
            {
                return;
            }

            BinaryWriter wb = null;
            StreamWriter ws = null;
            // File.Create truncates an existing file. Whichever writer is opened on the stream
            // closes it at the end.
            Stream stm = File.Create(FileName);
            bool isBin;
            // Only radioButtonROMDRV produces bytes; the other three modes produce text lines.
            if (radioButtonROMDRV.Checked) isBin = true;
            else isBin = false;
            if (isBin == true)
            {
                wb = new BinaryWriter(stm);
            }
            else
            {
                ws = new StreamWriter(stm);
            }

            // Text pieces for the assembler modes: out1Str holds the SAVE and AORG lines, out2Str
            // the start code, channel labels and data, and out3Str the title tables. They are
            // written out in different orders further down.
            string out1Str = "";
            string out2Str = "";
            string out3Str = "";
            List<byte> titleData = new List<byte>();
            List<byte> mmlBin = new List<byte>();
            

            // headAdr and headLoopAdr select the slot set of whichever header is copied into
            // mmlBin below.
            int headAdr = 0;
            int headLoopAdr = 0;
            if ((isBin == false)&&(radioButtonBIOSDRV.Checked==true))
            {
                // With ROM4000UseTitle the SAVE line covers >4000 to >C000. Otherwise it ends at
                // the ROMEND symbol defined at the end of the output.
                if (radioButtonROM4000UseTitle.Checked)
                {
                    out1Str +=
                        string.Format("\tSAVE\t>{0:X4},>{1:X4}", offsetAdr,offsetAdr+0x8000)+
                        Environment.NewLine;
                }
                else
                {
                    out1Str +=
                        string.Format("\tSAVE\t>{0:X4},ROMEND", offsetAdr) +
                        Environment.NewLine;
                
                }
                out1Str += Environment.NewLine;
                if (radioButtonROM4000UseTitle.Checked){
                    out1Str += "\tAORG\t>4000";
                }else{
                    out1Str += "\tAORG\t>8000";
                }
                out1Str += Environment.NewLine;
                // The >55,>55 bytes lead the image, matching the first two bytes of both binary
                // headers.
                out2Str+=
                    "\tBYTE\t>55,>55"                   + Environment.NewLine +
                    "START"                             + Environment.NewLine +
                    "\tLIMI\t3"                         + Environment.NewLine;
                // BL @TITLE is emitted only when a title is included, and the TITLE routine below
                // is emitted under the same condition.
                if ((radioButtonROM4000UseTitle.Checked)||(radioButtonROM8000UseTitle.Checked))
                {
                    out2Str+=
                        "\tBL\t@TITLE"                  + Environment.NewLine;
                }
                // Each channel's start label is loaded into R9 before a BL to >0068, >006C and
                // >0070 in turn. LOOP then waits until the bytes at >F0CA, >F0CB and >F0CC each
                // read zero, and restarts the three channels from their MMLLPn labels.
                out2Str+=
                    "\tLI\tR9,MMLCH1"                   + Environment.NewLine +
                    "\tBL\t@>0068"                      + Environment.NewLine +
                    "\tLI\tR9,MMLCH2"                   + Environment.NewLine +
                    "\tBL\t@>006C"                      + Environment.NewLine +
                    "\tLI\tR9,MMLCH3"                   + Environment.NewLine +
                    "\tBL\t@>0070"                      + Environment.NewLine +
                    "LOOP"                              + Environment.NewLine +
                    "\tMOVB\t@>F0CA,R0"                 + Environment.NewLine +
                    "\tJNE\t$-4"                        + Environment.NewLine +
                    "\tMOVB\t@>F0CB,R0"                 + Environment.NewLine +
                    "\tJNE\t$-4"                        + Environment.NewLine +
                    "\tMOVB\t@>F0CC,R0"                 + Environment.NewLine +
                    "\tJNE\t$-4"                        + Environment.NewLine +
                    "\tLI\tR9,MMLLP1"                   + Environment.NewLine +
                    "\tBL\t@>0068"                      + Environment.NewLine +
                    "\tLI\tR9,MMLLP2"                   + Environment.NewLine +
                    "\tBL\t@>006C"                      + Environment.NewLine +
                    "\tLI\tR9,MMLLP3"                   + Environment.NewLine +
                    "\tBL\t@>0070"                      + Environment.NewLine +
                    "\tJMP\tLOOP"                       + Environment.NewLine ;
                if ((radioButtonROM4000UseTitle.Checked)||(radioButtonROM8000UseTitle.Checked))
                {
                    // TITLE saves R11 in R2 because it makes its own BL calls to EXDAT. EXDAT
                    // reads the layout that P6Compress writes: a byte other than >FF is sent once,
                    // >FF is followed by a count and a value sent count times, and a zero count
                    // returns.
                    out2Str+=                    
                        "TITLE"                         + Environment.NewLine +
                        "\tMOV\tR11,R2"                 + Environment.NewLine +

                        "\tLI\tR9,>005C"                + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tSWPB\tR9"                    + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +

                        "\tCLR\tR0"                     + Environment.NewLine +
                        "\tLI\tR7,>0300"                + Environment.NewLine +
                        "TITLE1"                        + Environment.NewLine +
                        "\tMOVB\tR0,@>E000"             + Environment.NewLine +
                        "\tAI\tR0,>0100"                + Environment.NewLine +
                        "\tDEC\tR7"                     + Environment.NewLine +
                        "\tJGT\tTITLE1"                 + Environment.NewLine +

                        "\tLI\tR9,>0040"                + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tSWPB\tR9"                    + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tLI\tR9,TTLPAT"               + Environment.NewLine +
                        "\tBL\t@EXDAT"                  + Environment.NewLine +
                        "\tLI\tR9,>0060"                + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tSWPB\tR9"                    + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tLI\tR9,TTLCOL"               + Environment.NewLine +
                        "\tBL\t@EXDAT"                  + Environment.NewLine +

                        "\tLI\tR9,>C081"                + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tSWPB\tR9"                    + Environment.NewLine +
                        "\tMOVB\tR9,@>E002"             + Environment.NewLine +
                        "\tMOV\tR2,R11"                 + Environment.NewLine +
                        "\tRT"                          + Environment.NewLine +
                        "EXDAT"                         + Environment.NewLine +
                        "\tCLR\tR1"                     + Environment.NewLine +
                        "EXDAT1"                        + Environment.NewLine +
                        "\tMOVB\t*R9+,R1"               + Environment.NewLine +
                        "\tCI\tR1,>FF00"                + Environment.NewLine +
                        "\tJEQ\tEXDAT2"                 + Environment.NewLine +
                        "\tMOVB\tR1,@>E000"             + Environment.NewLine +
                        "\tJMP\tEXDAT1"                 + Environment.NewLine +
                        "EXDAT2"                        + Environment.NewLine +
                        "\tMOVB\t*R9+,R1"               + Environment.NewLine +
                        "\tJEQ\tEXDAT4"                 + Environment.NewLine +
                        "\tMOV\tR1,R0"                  + Environment.NewLine +
                        "\tMOVB\t*R9+,R1"               + Environment.NewLine +
                        "\tSWPB\tR0"                    + Environment.NewLine +
                        "EXDAT3"                        + Environment.NewLine +
                        "\tMOVB\tR1,@>E000"             + Environment.NewLine +
                        "\tDEC\tR0"                     + Environment.NewLine +
                        "\tJGT\tEXDAT3"                 + Environment.NewLine +
                        "\tJMP\tEXDAT1"                 + Environment.NewLine +
                        "EXDAT4"                        + Environment.NewLine +
                        "\tRT"                          + Environment.NewLine ;
                }
            }
            else if ((isBin == true)&&(radioButtonROMDRV.Checked))
            {
                // The title header and its slot offsets are used whenever either title option is
                // set.
                if ((radioButtonROM4000UseTitle.Checked)||(radioButtonROM8000UseTitle.Checked))
                {
                    headAdr = hdMML1_T;
                    headLoopAdr=hdMLP1_T;
                    mmlBin.AddRange(headDataTitle);
                }
                else
                {
                    headAdr = hdMML1_N;
                    headLoopAdr = hdMLP1_N;
                    mmlBin.AddRange(headDataNoTitle);
                }

            }
            if ((radioButtonBIOS.Checked == true)||(radioButtonBIOSDRV.Checked == true)||(radioButtonROMDRV.Checked==true))
            {

                // Encodes each channel in turn. The start and loop addresses depend on how many
                // bytes the earlier channels took, so the order matters.
                for (int i = 0; i < 3; i++)
                {

                    if ((isBin==true)&&(radioButtonROMDRV.Checked))
                    {
                        // titleData is still empty here, since it is filled after this loop, so
                        // this is mmlBin's length. The value stored is 0x8000 plus that length,
                        // big-endian: after the 74-byte no-title header, channel 1 gets 0x80,0x4A.
                        // In each of the three title layouts mmlBin lands at 0x8000, after the
                        // 0x4000-byte title block in the ROM4000 case.
                        int sizeNow = titleData.Count + mmlBin.Count;
                        //２バイトあらわしにしてヘッダ部に書き込み
                        ushort txtSz=(ushort)((32768 + (sizeNow & 0xffff)));
                        mmlBin[i*8+headAdr] = (byte)(txtSz>> 8);
                        mmlBin[i*8+headAdr+1] = (byte)(txtSz& 0xff);
                    }
                    else
                    {

                        // Assembler label for the channel start; the start code loads it into R9.
                        out2Str += "MMLCH" + (i + 1) + Environment.NewLine;
                    }

                    //エラー判定
                    bool isSilent = false;
                    // A part whose percentage is 0 writes no events, only the end record, and its
                    // loop point is its start.
                    switch (i)
                    {
                        case 0:
                            if (numericUpDownVol1.Value == 0)
                            {
                                isSilent = true;
                            }
                            break;
                        case 1:
                            if (numericUpDownVol2.Value == 0)
                            {
                                isSilent = true;
                            }
                            break;
                        case 2:
                            if (numericUpDownVol3.Value == 0)
                            {
                                isSilent = true;
                            }
                            break;

                    }

                    // chkVol and chkPitch hold the last written volume and tone, so unchanged
                    // values are not repeated. -9999 and -1 match no real value, so the first
                    // event always writes its volume. chkPsgFmt is 0 while tone values are written
                    // and 1 while 'n' waveform values are.
                    int chkVol = -9999;
                    int chkPitch = -1;
                    int chkPsgFmt = 0;
                    long loopAdrTmp = 0;
                    // Without '[', or for a silent part, the loop point is the start of the
                    // channel.
                    if ((loopFlg[i] == -1) || (isSilent))
                    {
                        if (isBin == true)
                        {
                            loopAdrTmp = titleData.Count + mmlBin.Count ;
                        }
                        else
                        {
                            out2Str += "MMLLP" + (i + 1) + Environment.NewLine;
                        }
                    }

                    for (int j = 0; (j < mmlData[i].Count) && (isSilent == false); j++)
                    {
                        // At the '[' index the loop address is recorded and the last values are
                        // forgotten, so the looped section begins by writing its volume and tone
                        // again.
                        if (j == loopFlg[i])
                        {
                            if (isBin == true)
                            {
                                loopAdrTmp = titleData.Count + mmlBin.Count;
                            }
                            else
                            {
                                out2Str += "MMLLP" + (i + 1) + Environment.NewLine;
                            }
                            chkVol = -9999;
                            chkPitch = -1;
                        }
                        string outStr = "";
                        MMLDATA mmlTmp = mmlData[i][j];
                        // A tone record is written only when the tone changes. Rests (-1) and
                        // repeats of the same tone take the volume-only branch further down.
                        if ((mmlTmp.noteFrq != chkPitch)&&(mmlTmp.noteFrq!=-1))
                        {
                            // Switching between tone and waveform values sets chkVol to -1, which
                            // forces the longer record below that carries both bytes.
                            if (mmlTmp.noteFrq > -1)
                            {
                                chkPitch=mmlTmp.noteFrq ;
                                if (chkPsgFmt==1){
                                    chkPsgFmt=0 ;
                                    chkVol=-1 ;
                                }
                            }else if(mmlTmp.noteFrq<=-200){
                                chkPitch=mmlTmp.noteFrq ;
                                if (chkPsgFmt==0){
                                    chkPsgFmt=1 ;
                                    chkVol=-1 ;
                                }
                            }

                            if (mmlTmp.volNum != chkVol)
                            {
                                // Lead byte 3 starts a waveform section and 4 starts a tone
                                // section; both carry a fixed second byte and then the volume
                                // byte. For tones the volume byte is 0x80 + ((2i+1) << 4) + (15 -
                                // vol): part 1 at volume 15 gives 0x90 and part 3 at 0 gives 0xDF.
                                // For waveforms it is 0xF0 + (15 - vol).
                                if (chkVol == -1)
                                {
                                    chkVol = mmlTmp.volNum;
                                    if (chkPsgFmt == 1)
                                    {
                                        int ptVol = 0x80 + ((i * 2 + 1) << 4) + 15;
                                        int colVol = 0xf0 + ((15 - chkVol) & 15);
                                        if (isBin == true)
                                        {
                                            mmlBin.Add((byte)3);
                                            mmlBin.Add((byte)ptVol);
                                            mmlBin.Add((byte)colVol);
                                        }
                                        else
                                        {
                                            outStr += string.Format("BYTE\t>{0:X2},>{1:X2},>{2:X2},", 3, ptVol, colVol);
                                        }
                                    }
                                    else
                                    {
                                        int ptVol = 0xff;
                                        int colVol = 0x80 + ((i * 2 + 1) << 4) + ((15 - chkVol) & 15);
                                        if (isBin == true)
                                        {
                                            mmlBin.Add((byte)4);
                                            mmlBin.Add((byte)ptVol);
                                            mmlBin.Add((byte)colVol);
                                        }
                                        else
                                        {
                                            outStr += string.Format("BYTE\t>{0:X2},>{1:X2},>{2:X2},", 4, ptVol, colVol);
                                        }

                                    }
                                }
                                else
                                {
                                    // The volume changed within the same format: lead byte 3 for
                                    // tones or 2 for waveforms, then the volume byte.
                                    chkVol = mmlTmp.volNum;
                                    int colVol = 0x80 + ((i * 2 + 1) << 4) + ((15 - chkVol) & 15);
                                    if (chkPsgFmt == 1)
                                    {
                                        colVol = 0xf0 + ((15 - chkVol) & 15);
                                    }
                                    if (isBin == true)
                                    {
                                        mmlBin.Add((byte)(3 - chkPsgFmt));
                                        mmlBin.Add((byte)colVol);
                                    }
                                    else
                                    {
                                        outStr += string.Format("BYTE\t>{0:X2},>{1:X2},", 3 - chkPsgFmt, colVol);
                                    }
                                }
                            }
                            else
                            {
                                // The volume is unchanged: lead byte 2 for tones or 1 for
                                // waveforms, with no volume byte.
                                if (isBin == true)
                                {
                                    mmlBin.Add((byte)(2 - chkPsgFmt));
                                }
                                else
                                {
                                    outStr += string.Format("BYTE\t>{0:X2},", 2 - chkPsgFmt);
                                }
                            }
                            // A waveform is one byte, 224 plus its number, so w3 gives 227 (0xE3).
                            if (chkPsgFmt == 1)
                            {
                                int freqByte = 224 + ((-mmlTmp.noteFrq) - 200);
                                if (isBin == true)
                                {
                                    mmlBin.Add((byte)(freqByte));
                                }
                                else
                                {
                                    outStr += string.Format(">{0:X2},", freqByte);
                                }
                            }
                            else
                            {
                                // A tone value is two bytes: its low nibble plus 0x80 + (i << 5),
                                // then the value shifted right by 4. Part 1 with 254 (0xFE) gives
                                // 0x8E, 0x0F; part 2 would use 0xA0 and part 3 0xC0 as the base.
                                if (isBin == true)
                                {
                                    mmlBin.Add((byte)(((mmlTmp.noteFrq & 15) + (0x80 + (i << 5)))));
                                    mmlBin.Add((byte)(mmlTmp.noteFrq >> 4));
                                }
                                else
                                {
                                    outStr += string.Format(">{0:X2},>{1:X2},",
                                    ((mmlTmp.noteFrq & 15) + (0x80 + (i << 5))),
                                    (mmlTmp.noteFrq >> 4));
                                }
                            }

                            // The length byte is the tick gap to the next event, or to the
                            // channel's end tick for the last event. It is written as one byte;
                            // the parse pass splits notes at 127 ticks.
                            int keepLen = 0;
                            if (j < mmlData[i].Count - 1)
                            {
                                keepLen = mmlData[i][j + 1].gTime - mmlTmp.gTime;
                            }
                            else
                            {
                                keepLen = (int)gTime[i] - mmlTmp.gTime;
                            }
                            if (isBin == true)
                            {
                                mmlBin.Add((byte)(keepLen));
                            }
                            else
                            {
                                outStr += string.Format(">{0:X2}", keepLen);
                            }

                        }
                        else
                        {
                            // Same tone, or a rest: lead byte 1, the volume byte and the length. A
                            // rest has volume 0, so its volume byte ends in F, for example 0x9F
                            // for part 1.
                            chkVol = mmlTmp.volNum;
                            int colVol = 0x80 + ((i * 2 + 1) << 4) + ((15 - chkVol) & 15);
                            if (chkPsgFmt == 1)
                            {
                                colVol = 0xf0 + ((15 - chkVol) & 15);
                            }
                            int keepLen = 0;
                            if (j < mmlData[i].Count - 1)
                            {
                                keepLen = mmlData[i][j + 1].gTime - mmlTmp.gTime;
                            }
                            else
                            {
                                keepLen = (int)gTime[i] - mmlTmp.gTime;
                            }
                            if (isBin == true)
                            {
                                mmlBin.Add((byte)1);
                                mmlBin.Add((byte)colVol);
                                mmlBin.Add((byte)(keepLen));
                            }
                            else
                            {
                                outStr += string.Format("BYTE\t>{0:X2},>{1:X2},>{2:X2}", 1, colVol, keepLen);
                            }

                        }
                        // Each event becomes one tab-indented BYTE line; an event with no output
                        // adds nothing.
                        if ((isBin == false)&&(outStr != ""))
                        {
                            out2Str += "\t" + outStr + Environment.NewLine;
                        }
                    }
                    // End record: 1, then the volume byte at volume 0 for tone format (0x9F, 0xBF,
                    // 0xDF for parts 1..3) or 0xFF after waveforms, then length 0.
                    int ptVl = 0x80 + ((i * 2 + 1) << 4) + 15;
                    if (chkPsgFmt == 1)
                    {
                        ptVl = 0xff;
                    }

                    //終端
                    if (isBin == true)
                    {
                        mmlBin.Add((byte)1);
                        mmlBin.Add((byte)(ptVl));
                        mmlBin.Add((byte)(0x00));
                    }
                    else
                    {
                        out2Str +=
                            string.Format("\tBYTE\t>{0:X2},>{1:X2},>{2:X2}", 1, (ptVl), (0x00)) + Environment.NewLine;
                    }

                    //ループアドレスをヘッダ部に書き込む
                    if ((isBin == true) && (radioButtonROMDRV.Checked))
                    {
                        // Writes the loop address into the header in the same way as the start
                        // address. For a section with no '[' it equals the start address.
                        ushort txtSz = (ushort)((32768 + (loopAdrTmp & 0xffff)));
                        mmlBin[i*8+headLoopAdr] = (byte)(txtSz >> 8);
                        mmlBin[i*8+headLoopAdr+1] = (byte)(txtSz & 0xff);
                    }


                }


                // Title tables are built for either title option, after all the channel data, so
                // both the binary and the assembler output can refer to them.
                if ((radioButtonROM4000UseTitle.Checked)||(radioButtonROM8000UseTitle.Checked))
                {
                    if (checkBoxmk2.Checked)
                    {
                        // With checkBoxmk2 set, 0x1344 zero bytes and 00 02 20 34 come first, so
                        // the pattern table starts at 0x1348 inside the title block. Assembler
                        // output writes a BES >1344 and the four bytes in place of the zeros.
                        for(int i=0;i<0x1344;i++)  titleData.Add(0);
                        titleData.Add(0x00);
                        titleData.Add(0x02);
                        titleData.Add(0x20);
                        titleData.Add(0x34);
                        if (isBin == false)
                        {
                            out3Str += "\tBES\t>1344" + Environment.NewLine + Environment.NewLine;
                            out3Str += "\tBYTE\t>00,>02,>20,>34" + Environment.NewLine;
                        }
                    }

                    //圧縮して転送
                    byte[] chrGen = P6Compress(ChrGen);
                    // Both tables are compressed on every conversion, from whatever TitleConvert
                    // last left in ChrGen and ChrCol.
                    byte[] chrCol = P6Compress(ChrCol);

                    // Offset of the pattern table inside titleData.
                    int pattern1Adr = titleData.Count();
                    if (isBin == true)
                    {
                        // ROM8000UseTitle places the title block after mmlBin, so its address is
                        // 0x8000 + mmlBin length + offset. ROM4000UseTitle places it first, at
                        // 0x4000 + offset. mmlBin is complete at this point, so its length is
                        // final.
                        if (radioButtonROM8000UseTitle.Checked)
                        {
                            ushort txtSz = (ushort)((offsetAdr + mmlBin.Count) + (pattern1Adr & 0xffff));
                            mmlBin[hdGPAT_T+0] = (byte)(txtSz >> 8);
                            mmlBin[hdGPAT_T+1] = (byte)(txtSz & 0xff);
                        }
                        else
                        {
                            ushort txtSz = (ushort)(offsetAdr+(pattern1Adr & 0xffff));
                            mmlBin[hdGPAT_T + 0] = (byte)(txtSz >> 8);
                            mmlBin[hdGPAT_T + 1] = (byte)(txtSz & 0xff);
                        }

                    }

                    titleData.AddRange(chrGen);
                    // The colour table follows the compressed pattern table directly.
                    int color1Adr = titleData.Count();
                    if (isBin == true)
                    {
                        if (radioButtonROM8000UseTitle.Checked)
                        {
                            ushort txtSz = (ushort)((offsetAdr + mmlBin.Count) + (color1Adr & 0xffff));
                            mmlBin[hdGCOL_T + 0] = (byte)(txtSz >> 8);
                            mmlBin[hdGCOL_T + 1] = (byte)(txtSz & 0xff);
                        }
                        else
                        {
                            ushort txtSz = (ushort)(offsetAdr + (color1Adr & 0xffff));
                            mmlBin[hdGCOL_T + 0] =(byte)(txtSz >> 8);
                            mmlBin[hdGCOL_T + 1] =(byte)(txtSz & 0xff);
                        }

                    }

                    titleData.AddRange(chrCol);
                    // end1Adr marks where the assembler title listing stops. It changes only when
                    // the ROM4000 block is cut.
                    int end1Adr = titleData.Count();
                    // In the ROM4000 layout the title block is exactly 0x4000 bytes: shorter data
                    // is padded with zeros and longer data is cut.
                    if (radioButtonROM4000UseTitle.Checked)
                    {

                        //タイトルが１６ＫＢ以上なら切り捨て
                        byte[] tmp = titleData.ToArray();
                        Array.Resize(ref tmp, 0x4000);
                        if (titleData.Count > 0x4000)
                        {
                            // The size message goes into errMsg, which is shown only after the
                            // file is written, not at the abort check.
                            errMsg += Properties.Resources.title_size_over + Environment.NewLine;
                            int cutPos;
                            // Searches 0x3FFD down to 0x3FFA for an 0xFF byte that does not follow
                            // another 0xFF, and writes two zeros after it, giving the FF 00 00 end
                            // mark that P6Compress uses. If none of the four positions matches,
                            // cutPos ends at 0x3FF9, nothing is rewritten and end1Adr becomes
                            // 0x3FFC.
                            for (cutPos = 0x4000 - 3; cutPos >= 0x4000 - 6; cutPos--)
                            {
                                if ((tmp[cutPos] == 0xff)&&(tmp[cutPos-1]!=0xff))
                                {
                                    tmp[cutPos + 1] = 0x00;
                                    tmp[cutPos + 2] = 0x00;
                                    break;
                                }
                            }

                            end1Adr = cutPos + 3;
                        }
                        titleData.Clear();
                        titleData.AddRange(tmp);


                    }

                    if (isBin == false)
                    {
                        // Lists the title bytes from pattern1Adr to end1Adr, eight per BYTE line.
                        // A line break is forced before TTLCOL and at the end. The mk2 padding
                        // before pattern1Adr is covered by the BES line instead.
                        int dimCnt = 0;
                        for (int i = pattern1Adr; i < end1Adr; i++)
                        {
                            if (i == pattern1Adr)
                            {
                                out3Str += "TTLPAT" + Environment.NewLine;
                                dimCnt = 0;
                            }
                            else if (i == color1Adr)
                            {
                                out3Str += "TTLCOL" + Environment.NewLine;
                                dimCnt = 0;
                            }
                            if (dimCnt == 0)
                            {
                                out3Str += "\tBYTE\t";
                            }
                            out3Str += string.Format(">{0:X2}", titleData[i]);
                            dimCnt++;
                            if ((dimCnt < 8)
                               && (i != color1Adr - 1)
                               && (i != end1Adr - 1))
                            {
                                out3Str += ",";
                            }
                            else
                            {
                                out3Str += Environment.NewLine;
                                dimCnt = 0;
                            }
                        }
                    }
                }
            }


            //BIOS演奏
            if ((isBin == false) && ((radioButtonBIOS.Checked == true) || (radioButtonBIOSDRV.Checked == true)))
            {
                // BIOSDRV writes SAVE and AORG, then code and data. With ROM4000UseTitle the title
                // comes first, and the ALIGN label plus BES >8000-ALIGN pads so the code starts at
                // >8000; otherwise the title follows the code. BIOS writes only the channel data.
                if (radioButtonBIOSDRV.Checked)
                {
                    StreamOut2(ws, out1Str);
                    if (radioButtonROM4000UseTitle.Checked)
                    {
                        StreamOut2(ws, out3Str);
                        StreamOut2(ws, 
                            "ALIGN" + Environment.NewLine +
                            "\tBES\t>8000-ALIGN" + Environment.NewLine);
                        StreamOut2(ws, out2Str);

                    }
                    else
                    {
                        StreamOut2(ws, out2Str);
                        StreamOut2(ws, out3Str);
                    }
                    // DATEND marks the end of everything written. ROMEND, defined from it, is the
                    // end address named in the SAVE line for the >8000 layouts.
                    StreamOut2(ws, "DATEND");
                    StreamOut2(ws, "ROMEND\tEQU\t(DATEND-1) & >E000 + >2000");
                }
                else
                {
                    StreamOut2(ws, out2Str);
                }
                // Every assembler listing ends with END.
                StreamOut2(ws, "\tEND");

            }
            //テキスト演奏
            else if (radioButtonBASIC.Checked == true)
            {
                //デュレーション値表示
                int[] noteCnt = { 0, 0, 0 };
                // maxGtime is the end tick of the longest part; the scan below walks every tick up
                // to it.
                int maxGtime = (int)((gTime[0] > gTime[1]) ? gTime[0] : gTime[1]);
                maxGtime = (int)((gTime[2] > maxGtime) ? gTime[2] : maxGtime);
                // BASIC line numbers start at 1. repLine stays 1 unless a part reaches its '['
                // event.
                int stLine = 1;
                int repLine = 1;
                // chkFreq is the last value each part wrote, reused for rests. A rest before a
                // part's first note writes 110.
                int[] chkFreq = { 110, 110, 110 };
                // Finds the earliest first-event tick across the parts. It is computed again
                // before each SOUND line is written.
                int nowGtime = maxGtime;
                for (int i = 0; i < 3; i++)
                {
                    int gTimeData;
                    if (noteCnt[i] < mmlData[i].Count)
                    {
                        gTimeData = mmlData[i][noteCnt[i]].gTime;
                    }
                    else
                    {
                        gTimeData = (int)gTime[i];
                    }
                    if (gTimeData < nowGtime) nowGtime = gTimeData;
                }
                // One pass per tick. A SOUND line is produced only at ticks where at least one
                // part has an event starting, and a part with no event at that tick adds nothing
                // to the line.
                for (int j = 0; j < maxGtime; j++)
                {
                    string out4Str = "";
                    for (int i = 0; i < 3; i++)
                    {
                        if (noteCnt[i] < mmlData[i].Count)
                        {
                            MMLDATA mmlTmp = mmlData[i][noteCnt[i]];
                            if (j == mmlTmp.gTime)
                            {
                                // The line that holds a part's '[' event becomes the GOTO target.
                                // When several parts loop, the one reached last sets it.
                                if (noteCnt[i] == loopFlg[i])
                                {
                                    repLine = stLine;
                                }


                                // A rest repeats the part's last value with 30. For the other
                                // cases 30 - 2*volume maps volume 15 to 0 and volume 0 to 30.
                                if (mmlTmp.noteFrq == -1)
                                {
                                    //休符の場合
                                    out4Str += "," + (chkFreq[i]) + ",30";
                                }
                                else
                                {
                                    //ＰＳＧ音の場合
                                    if (mmlTmp.noteFrq > -1)
                                    {
                                        // A tone value becomes 111860 / value: 254 (o4a) gives 440
                                        // and 426 (o4c) gives 262.
                                        out4Str +=
                                            "," + (111860 / (mmlTmp.noteFrq)) + "," + (30 - (mmlTmp.volNum * 2));
                                        chkFreq[i] = (111860 / (mmlTmp.noteFrq));
                                    }
                                    //波形の場合
                                    else if (mmlTmp.noteFrq <= -200)
                                    {
                                        // Waveform numbers become -1..-3: w0 and w3 give -1, w1
                                        // gives -2, w2 gives -3, and w4 gives -1 again.
                                        int waveNo = ((-mmlTmp.noteFrq - 200) & 3) + 1;
                                        if (waveNo == 4) waveNo = 1;
                                        chkFreq[i] = -waveNo;
                                        out4Str +=
                                            "," + (-waveNo) + "," + (30 - (mmlTmp.volNum * 2));
                                    }
                                }
                                // This part's next event is now the one to match.
                                noteCnt[i]++;
                            }
                        }
                    }
                    if (out4Str != "")
                    {
                        //まっている時間を測る
                        nowGtime = maxGtime;
                        // The duration is the gap to the next event of any part, or to maxGtime
                        // once all parts are finished.
                        for (int i = 0; i < 3; i++)
                        {
                            int gTimeData = maxGtime;
                            if (noteCnt[i] < mmlData[i].Count)
                            {
                                gTimeData = mmlData[i][noteCnt[i]].gTime;
                            }
                            if (gTimeData < nowGtime) nowGtime = gTimeData;
                        }
                        // A part 1 o4a v15 l4 note alone at tick 0 gives '1 SOUND (96,440,0)'.
                        StreamOut2(ws, stLine + " SOUND (" + (nowGtime - j) + out4Str + ")");
                        stLine++;
                    }
                }
                StreamOut2(ws, stLine + " GOTO " + repLine);
            }

            if (isBin == true)
            {

                List<byte> mixAll = new List<byte>();
                // Binary layout: for ROM4000UseTitle, a 0x4000-byte title block and then mmlBin;
                // for ROM8000UseTitle, mmlBin and then the title; without a title, mmlBin alone.
                if (radioButtonROM4000UseTitle.Checked)
                {
                    byte[] tmp = titleData.ToArray();
                    Array.Resize(ref tmp, 0x4000);
                    mixAll.AddRange(tmp);
                }

                mixAll.AddRange(mmlBin);
                if (radioButtonROM8000UseTitle.Checked)
                {
                    mixAll.AddRange(titleData);
                }
                int mixAllCnt = mixAll.Count;
                //データ表示
                string chkStr = "";
                // Hex dump for the info box, 16 bytes per line, each line prefixed with its load
                // address offsetAdr + i.
                for (int i = 0; i < mixAllCnt; i++)
                {
                    if ((i & 15) == 0)
                    {
                        chkStr += string.Format("{0:X4}:", offsetAdr + i);
                    }
                    byte bd = mixAll[i];
                    chkStr += string.Format(" {0:X2}", bd);
                    if ((i & 15) == 15)
                    {
                        chkStr += Environment.NewLine;
                    }
                }
                int endAdr = mixAll.Count;
                long diff;
                // Pads the file up to the next multiple of 0x4000 for ROM4000 or 0x2000 otherwise:
                // 0x0A3C bytes become 0x2000 and 0x5234 become 0x8000. A size that is already a
                // multiple gets no padding.
                if (radioButtonROM4000UseTitle.Checked)
                {
                    diff = (endAdr & 0xC000);
                    if (endAdr != diff)
                    {
                        diff += 0x4000;
                    }
                }
                else
                {
                    diff = (endAdr & 0xE000);
                    if (endAdr != diff)
                    {
                        diff += 0x2000;
                    }
                }
                mixAll.AddRange(new byte[diff - endAdr]);

                // Closing the writer also closes the file stream.
                wb.Write(mixAll.ToArray());
                wb.Close();
                textBoxInfo.AppendText(chkStr + Environment.NewLine);
            }
            else
            {
                // In the text modes, closing flushes the writer and closes the file.
                ws.Close();
            }

            //メッセージボックスを表示する
            if (errMsg != "")
            {
                // Errors found during output, such as the title size message, are shown only now,
                // after the file has been written.
                MessageBox.Show(errMsg,Properties.Resources.str_err , MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBoxInfo.AppendText(errMsg);
            }

            // Reports completion and scrolls the info box to its end.
            textBoxInfo.AppendText(Environment.NewLine + Properties.Resources.str_saved + Environment.NewLine);
            textBoxInfo.Focus();
            textBoxInfo.ScrollToCaret();
        }
        #region その他の関数
        /// <summary>ERRORメッセージを作る</summary>
        private void SetError(ref string errMsgAll, int lineNum, string errMsgNew)
        {
            // Builds 'Line n : message' with a 1-based line number. Errors accumulate, so one
            // message box lists them all. The pink colour goes to the current selection, which
            // ConvertMML has set to the line being parsed.
            errMsgAll = errMsgAll + 
            "Line " + (lineNum + 1) + " : " +  errMsgNew + Environment.NewLine;
            richTextBoxMML.SelectionBackColor = Color.LightPink;
        }

        /// <summary>数値を解析する（マイナスMMLありバージョン）</summary>
        private int GetNum(string lineStr, ref int idx, bool minusOk = false)
        {
            // Reads an optional '-' (only when minusOk is set) and up to five digits starting
            // after idx, moves idx to the last digit read and returns the value. It returns -1 at
            // the end of the line, when no digit follows, or when more than five digits follow; in
            // those cases idx moves only past a consumed '-'. With idx on 'c' in 'c16' it returns
            // 16 and idx ends two places further on.
            if (lineStr.Length <= idx + 1) return -1;
            int sign = 1;
            if ((minusOk == true)&&(lineStr.Substring(idx+1,1)=="-")){
                idx++;
                sign = -1;
            }
            Regex r = new Regex("^[0-9]*");
            string data = r.Match(lineStr.Substring(idx + 1)).Value;
            if (data == "") return -1;
            // Refusing longer runs keeps int.Parse within int range; 99999 is the largest value
            // accepted.
            if (data.Length > 5) return -1;
            idx += data.Length;
            return int.Parse(data) * sign;
        }
        /// <summary>テキストボックスにも出力</summary>
        private void StreamOut2(StreamWriter strmWr, string outText)
        {
            // Every text line written is echoed to the info box. The writer must be open.
            textBoxInfo.AppendText(outText + Environment.NewLine);
            strmWr.WriteLine(outText);
        }
        #endregion

        #region クリックイベント
        //「保存」ボタン
        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Save clears the info box and always shows the file dialog.
            textBoxInfo.Text = "";
            ConvertMML(true);
        }
        //「更新」ボタン
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Update writes to the current FileName without asking, when one is set.
            textBoxInfo.Text = "";
            ConvertMML(false);
        }
        //テキストボックス変更
        private void textBoxMML_TextChanged(object sender, EventArgs e)
        {
            // Any edit clears the previous output listing.
            textBoxInfo.Text = "";
        }
        //クリア
        private void buttonClear_Click(object sender, EventArgs e)
        {
            // Clears the MML text; the TextChanged handler then clears the info box too.
            richTextBoxMML.Text = "";
        }
        //ラジオボタン変更
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Changing the output mode clears FileName, so the next Update asks for a file with
            // the matching extension.
            textBoxInfo.Text = "";
            FileName = "";
        }

        #endregion
        #endregion
        #region MMLその他の情報ルーチン
        //出力ファイル名
        public string FileName;
        //タイトル画像
        public string TitleFile;
        //タイトル画像の変換データ
        public byte[] ChrGen;
        /// <summary>
        /// Colour bytes paired with ChrGen by index: the high nibble is the row's second colour and
        /// the low nibble is the colour of its first pixel.
        /// </summary>
        public byte[] ChrCol;
        #endregion

        #region タイトル画像コンバートルーチン
        /// <summary>
        /// Only the first dropped file is taken and converted. A file that is not an image is
        /// rejected inside TitleConvert.
        /// </summary>
        private void pictureBoxTitle_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                TitleFile = files[0];
                TitleConvert() ;
            }
        }

        /// <summary>
        /// Accepts file drops only; other data shows the no-drop cursor.
        /// </summary>
        private void pictureBoxTitle_DragEnter(object sender, DragEventArgs e)
        {
            if ( e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>タイトル画像の変換-defFile:true=デフォルトファイルを使う </summary>
        private void TitleConvert(bool defFile=false)
        {
            // Selecting a title layout here fires radioButtonROM8000NoTitle_CheckedChanged, which
            // converts the picture once; the conversion below then runs again.
            if (radioButtonROM8000NoTitle.Checked)
            {
                radioButtonROM8000UseTitle.Checked = true;
            }
            //ファイルが存在すれば処理を続行
            if (System.IO.File.Exists(TitleFile)||(defFile==true)){

                Color[] bmpColKeeper = new Color[256];        //カラーパレット退避バッファ
                //ビットマップの大きさを決める
                double picW = 256;       //PictureBoxのサイズ（横）
                double picH = 192;       //PictureBoxのサイズ（縦）
                Image img = null;       //画像ファイルと図面用
                if (System.IO.File.Exists(TitleFile))
                {
                    //画像はストリームを使い続けるので、ファイルをメモリに読み込み、そのストリームは閉じない
                    System.IO.MemoryStream ms;
                    // Image.FromStream needs its stream to stay open while the image is in use, so
                    // the bytes are read into a MemoryStream that is left open and the file itself
                    // is not held.
                    ms = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(TitleFile));
                    try
                    {
                        img = System.Drawing.Image.FromStream(ms);
                    }
                    catch (ArgumentException ex)
                    {
                        //画像でないファイルは変換せず、前のタイトルを残す
                        TitleFile = "";
                        // A non-image file clears TitleFile and keeps the previous ChrGen, ChrCol
                        // and preview.
                        MessageBox.Show(ex.Message, Properties.Resources.str_err, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }else if(MMLPyuta.Properties.Resources.lang_mode=="E"){
                    img = Properties.Resources.DefTitleE;
                }else{
                    img = Properties.Resources.DefTitle;
                }


                //img → 8ビットカラーインデックス付き bmp
                Rectangle rect1 = new Rectangle(0, 0, img.Width, img.Height);
                Bitmap bmp1;
                // 8-bit indexed input is used as it is. Other formats are converted through Clone
                // to 8-bit indexed, so each pixel becomes one palette index.
                if (img.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    //元グラフィックに８ビットカラー指定されていた場合
                    bmp1 = (Bitmap)img;
                }
                else
                {
                    //元グラフィックが４色指定等されていた場合(ないと思う..)
                    Bitmap bitmap = new Bitmap(img);
                    bmp1 = bitmap.Clone(rect1, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                }
                //bitmapの大きさ
                //BitmapDataオブジェクトの作成
                System.Drawing.Imaging.BitmapData bmpData = bmp1.LockBits(
                    rect1,
                    System.Drawing.Imaging.ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format8bppIndexed
                    );

                //Bitmapデータをバイト配列にコピー
                int size1 = bmpData.Stride * bmpData.Height;
                // Copies the source rows including their stride padding; pixel (x, y) sits at
                // y*Stride + x.
                byte[] bmpBytes1 = new byte[size1];
                //ビットマップをロックして、ビットマップのデータをそのバイト配列にコピーする 
                System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0, bmpBytes1, 0, size1);
                //ロックを解除
                bmp1.UnlockBits(bmpData);




                //拡大/縮小する場合
                double zoomX = 1;
                double zoomY = 1;
                bool zoom = false;
                // The scale factors map 256×192 onto the source. Without aspect keeping, each axis
                // fits on its own. With it, both take the smaller factor, so a 512×256 picture
                // uses 0.5 on both axes and fills 256×128.
                if (checkBoxSizeChange.Checked)
                {
                    zoom = true;
                    zoomX = picW / bmpData.Width;
                    zoomY = picH / bmpData.Height;
                    if (checkBoxSizeChangeKeepAspect.Checked)
                    {
                        if (zoomX > zoomY)
                        {
                            zoomX = zoomY;
                        }
                        else
                        {
                            zoomY = zoomX;
                        }
                    }
                }

                //空の8ビットカラーインデックス付きビットマップを作る
                Bitmap bmp3 = new Bitmap((int)picW, (int)picH, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                //カラーパレットを退避する
                System.Drawing.Imaging.ColorPalette cPlt = bmp3.Palette;        //ビットマップ上のカラーパレット情報を取得
                // The target bitmap starts with the source palette, so indices copied from
                // bmpBytes1 keep their colours until the reduction below.
                for (int i = 0; i < bmp1.Palette.Entries.Length; i++)
                {
                    bmpColKeeper[i] = bmp1.Palette.Entries[i];                  //色データを退避
                    cPlt.Entries[i] = bmp1.Palette.Entries[i];
                }
                bmp3.Palette = cPlt;

                //bmp1→bmp3へ拡大縮小コピー
                System.Drawing.Imaging.BitmapData bmpData3 = bmp3.LockBits(new Rectangle(0, 0, 256, 192), 
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

                //Bitmapデータをバイト配列にコピー
                int size2 = bmpData3.Stride * bmpData3.Height;
                // bmpBytes2 is the working 256×192 buffer that every later step edits. Pixels that
                // no source pixel maps to keep the value read from the new bitmap.
                byte[] bmpBytes2 = new byte[size2];
                //ビットマップをロックして、ビットマップのデータをそのバイト配列にコピーする 
                System.Runtime.InteropServices.Marshal.Copy(bmpData3.Scan0, bmpBytes2, 0, size2);

                //データをコピーする
                if (zoom==true)
                {
                    int imgCenterX=0;
                    int imgCenterY=0;
                    // Centering shifts the sampling window by half the difference between the
                    // scaled size and 256×192. The 512×256 example gets (256-256)/2 = 0 and
                    // (128-192)/2 = -32, so rows 0..31 and 160..191 are not filled.
                    if (checkBoxTitleCentering.Checked)
                    {
                        imgCenterX = (int)(((double)bmpData.Width * zoomX - 256) / 2);
                        imgCenterY = (int)(((double)bmpData.Height * zoomY - 192) / 2);
                    }
                    for (int iy = 0; iy < bmp3.Height; iy++){
                        for (int ix = 0; ix < bmp3.Width; ix++)
                        {
                            // Nearest-neighbour sampling: each target pixel reads the source pixel
                            // at its position divided by the zoom. Positions outside the source
                            // are skipped.
                            int cx = (int)((ix + imgCenterX) / zoomX);
                            int cy =(int)((iy + imgCenterY) / zoomY);
                            if ((cx >=0) && (cx < bmpData.Width) && (cy >= 0) && (cy < bmpData.Height))
                            {
                                bmpBytes2[(iy * bmpData3.Stride + ix)] =
                                    bmpBytes1[(cy * bmpData.Stride + cx)];
                            }
                        }
                    }
                }
                else
                {
                    int imgCenterX = 0;
                    int imgCenterY = 0;
                    if (checkBoxTitleCentering.Checked)
                    {
                        // Without scaling, centering crops an oversized picture around its middle,
                        // or offsets a smaller one into the middle of the 256×192 area; a
                        // 320-pixel-wide source is read from column 32.
                        imgCenterX = (bmpData.Width - 256) / 2;
                        imgCenterY = (bmpData.Height - 192) / 2;
                    }
                    for (int iy = 0; iy < bmp3.Height; iy++){
                        for (int ix = 0; ix < bmp3.Width; ix++)
                        {
                            int cx = ix + imgCenterX;
                            int cy = iy + imgCenterY;
                            if ((cx >=0) && (cx < bmpData.Width) && (cy >= 0) && (cy < bmpData.Height))
                            {
                                bmpBytes2[(iy * bmpData3.Stride + ix)] =
                                    bmpBytes1[(cy * bmpData.Stride + cx)];
                            }
                        }
                    }
                }

                //色情報を直結２ドットに設定する
                int cX, cY;
                int[] cntClr;
                // Each 8-pixel horizontal run may keep only two palette indices. The loop limits
                // also keep it within the source's own size, so runs beyond a smaller source are
                // left as they are.
                for (cY = 0; (cY < bmp3.Height) && (cY < bmp1.Height); cY++)
                {
                    for (cX = 0; (cX <= bmp3.Width-8) && (cX <= bmp1.Width-8); cX+=8)
                    {
                        cntClr = new int[256];
                        int mostClr = -1;
                        int mostClrTwo = -1;
                        //８ドットの中で一番数が多い色、次に多い色を見つける
                        //全ドット同じ色でも２番目に多い色が見つかるようにする
                        for (int i=0;i<8;i++){
                            // Counts the indices in the run and tracks the most frequent one and
                            // the next one. On equal counts, the index seen first keeps its place.
                            int cntClrNum = bmpBytes2[cY*bmpData3.Stride + cX + i];
                            cntClr[cntClrNum]++;
                            if ((mostClr==-1)||(cntClr[cntClrNum]>cntClr[mostClr]))
                            {
                                if (cntClrNum != mostClr)
                                {
                                    mostClrTwo=mostClr;
                                    mostClr=cntClrNum;
                                }
                            }else if ((mostClrTwo==-1)||(cntClr[cntClrNum]>cntClr[mostClrTwo]))
                            {
                                if ((cntClrNum != mostClrTwo)&&(cntClrNum != mostClr))
                                {
                                    mostClrTwo=cntClrNum;
                                }
                            }
                        }
                        // If index 0 wins while another index is present, the two swap, so the
                        // other index becomes the most frequent.
                        if ((mostClr == 0)&&(mostClrTwo > 0))
                        {
                            mostClr = mostClrTwo;
                            mostClrTwo = 0;
                        }
                        //ドットの色にＮＧな色がないようにする
                        for (int i=0;i<8;i++){
                            // Pixels of any third index are replaced by the most frequent one.
                            int cntClrNum = bmpBytes2[cY*bmpData3.Stride +  cX + i];
                            if ((cntClrNum !=mostClr) && (cntClrNum !=mostClrTwo))
                            {
                                bmpBytes2[cY*bmpData3.Stride + cX + i] = (byte)mostClr;
                            }
                        }
                    }
                }

                //表示色を定義する
                Color[] mode2clr = new Color[16];
                // Sixteen fixed output colours. Entries 0 and 1 are both black, and the matching
                // loop below starts at 1, so index 0 is never picked.
                mode2clr[0]=Color.FromArgb(0x00,0x00,0x00);
                mode2clr[1]=Color.FromArgb(0x00,0x00,0x00);
                mode2clr[2]=Color.FromArgb(0x20,0xc8,0x40);
                mode2clr[3]=Color.FromArgb(0x58,0xd8,0x78);
                mode2clr[4]=Color.FromArgb(0x50,0x50,0xe8);
                mode2clr[5]=Color.FromArgb(0x78,0x70,0xf7);
                mode2clr[6]=Color.FromArgb(0xd0,0x50,0x48);
                mode2clr[7]=Color.FromArgb(0x40,0xe8,0xf0);
                mode2clr[8]=Color.FromArgb(0xf7,0x50,0x50);
                mode2clr[9]=Color.FromArgb(0xf7,0x78,0x78);
                mode2clr[10]=Color.FromArgb(0xd0,0xc0,0x50);
                mode2clr[11]=Color.FromArgb(0xe0,0xc8,0x80);
                mode2clr[12]=Color.FromArgb(0x20,0xb0,0x38);
                mode2clr[13]=Color.FromArgb(0xc8,0x58,0xb8);
                mode2clr[14]=Color.FromArgb(0xc8,0xc8,0xc8);
                mode2clr[15]=Color.FromArgb(0xf7,0xf7,0xf7);
                // mode2clr2 repeats the sixteen colours across all 256 palette slots, so index i
                // shows colour i % 16.
                Color[] mode2clr2 = new Color[256];
                for (int i=0;i<256;i++){
                    mode2clr2[i] = mode2clr[i%16];
                }
                // cPlt still holds the source palette here, so distances are measured from the
                // picture's original colours.
                cPlt = bmp3.Palette;
                //カラーパレット変更
                int bmpColorNum=16;
                for (cY=0;cY<bmp3.Height ;cY++)
                {
                    for (cX=0;cX<bmp3.Width;cX++)
                    {
                        int bestClr=-1;
                        byte bestClrNum=0;
                        byte nowClrNum=bmpBytes2[cY*bmpData3.Stride+cX];
                        // Each pixel takes the nearest of colours 1..15 by squared RGB difference,
                        // weighted 299, 587 and 114 for red, green and blue. Ties go to the lower
                        // index, since only a strictly smaller distance replaces the best one.
                        for (byte i2=1;i2<bmpColorNum;i2++)
                        {
                            int rD = cPlt.Entries[nowClrNum].R-mode2clr2[i2].R;
                            int gD = cPlt.Entries[nowClrNum].G-mode2clr2[i2].G;
                            int bD = cPlt.Entries[nowClrNum].B-mode2clr2[i2].B;
                            int rW = 299;
                            int gW = 587;
                            int bW = 114;
                            int mse = (rD*rD) * rW + (gD*gD) * gW + (bD*bD) * bW;
                            if ((bestClr==-1)||(mse<bestClr))
                            {
                                bestClr=mse;
                                bestClrNum=i2;
                            }
                        }
                        bmpBytes2[cY*bmpData3.Stride + cX]=bestClrNum;
                    }

                }
                // The palette then becomes the repeated sixteen colours, so the preview shows the
                // reduced picture.
                for (int i = 0; (i < 256)&&(i<cPlt.Entries.Length); i++)
                {
                    cPlt.Entries[i] = mode2clr2[i];                  //色データを設定する
                }
                bmp3.Palette = cPlt;


                int srcPos=0;
                // Walks 24 × 32 cells of 8×8 pixels, cell by cell, writing one ChrGen byte and one
                // ChrCol byte per pixel row, 6144 of each.
                for (int bY=0;bY<192/8;bY++)
                {
                    for (int bX=0;bX<256/8;bX++)
                    {
                        for (int dY=0;dY<8;dY++)
                        {    
                            byte dat = 0x00;
                    
                            // The row offset uses the width, 256, which equals the stride of a
                            // 256-pixel 8-bit bitmap.
                            int clr = bmpBytes2[(bY * 8 + dY) * bmp3.Width + bX * 8];
                            int clrKp = clr;
                            // Pixels 1..7 set bits 6..0 when they differ from pixel 0, whose bit 7
                            // always stays 0. The row [2,2,5,5,2,2,2,2] gives 0x30 and colour byte
                            // (5 << 4) + 2 = 0x52. A single-colour row gives 0x00, with that
                            // colour in both nibbles.
                            for (int cXs = 1;cXs < 8;cXs++)
                            {
                                dat <<= 1;
                                if (bmpBytes2[(bY * 8 + dY) * bmp3.Width + bX * 8 + cXs] != clr) 
                                {
                                    dat |= 1 ;
                                    clrKp = bmpBytes2[(bY * 8 + dY) * bmp3.Width + bX * 8 + cXs];
                                }
                            }     
                            ChrGen[srcPos]=dat;
                            ChrCol[srcPos]=(byte)((clrKp << 4) + clr);
                            
                            srcPos++;
                        }
                    }
                }

                //テンポラリバッファをビットマップに戻す
                System.Runtime.InteropServices.Marshal.Copy(bmpBytes2, 0, bmpData3.Scan0, size2);
                // Writes the reduced pixels back before unlocking, so the preview shows them.
                bmp3.UnlockBits(bmpData3);

                // The ROM8000NoTitle handler later changes only the background when the title is
                // turned off; the tables remain.
                pictureBoxTitle.Image = bmp3;
            }
        }
        //ゼロランレングス圧縮
        private byte[] P6Compress(byte[] srcDat)
        {
            // Run-length packing: a single byte other than 0xFF is copied as it is, and any other
            // run becomes 0xFF, count, value. The extra pass with b = -1 flushes the last run, and
            // FF 00 00 ends the data. [0,0,0,7,0xFF] becomes FF 03 00, 07, FF 01 FF, FF 00 00.
            int wkRend = -1;
            int wkLen=0;
            List<byte> dstDat = new List<byte>();
            for (int i = 0; i < srcDat.Length + 1; i++)
            {
                int b;
                if (i < srcDat.Length)
                {
                    b = srcDat[i];
                }
                else
                {
                    b = -1;
                }
                if (b != wkRend)
                {
                    if ((wkLen == 1) && (wkRend != 0xff))
                    {
                        dstDat.Add((byte)wkRend);
                    }
                    else if (wkLen > 0)
                    {
                        dstDat.Add((byte)0xff);
                        dstDat.Add((byte)wkLen);
                        dstDat.Add((byte)wkRend);
                    }
                    wkRend = b;
                    wkLen = 1;
                }
                else
                {
                    wkLen++;
                    //２５５文字まで制限する
                    if (wkLen > 255)
                    {
                        // A run that reaches 256 writes a full 255-byte record (FF FF value), and
                        // the current byte starts a new run of 1. So 300 zeros become FF FF 00 and
                        // then FF 2D 00.
                        dstDat.Add((byte)0xff);
                        dstDat.Add((byte)0xff);
                        dstDat.Add((byte)wkRend);
                        wkLen = 1;
                    }
                }

            }
            dstDat.Add(0xff);
            dstDat.Add(0x00);
            dstDat.Add(0x00);
            return dstDat.ToArray();
        }

        /// <summary>
        /// Each picture option change converts the current picture again with the new setting.
        /// </summary>
        private void checkBoxSizeChangeKeepAspect_CheckedChanged(object sender, EventArgs e)
        {
            TitleConvert();
        }

        private void checkBoxSizeChange_CheckedChanged(object sender, EventArgs e)
        {
            TitleConvert();
        }

        private void checkBoxTitleCentering_CheckedChanged(object sender, EventArgs e)
        {
            TitleConvert();
        }

        private void radioButtonROM8000NoTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Runs both when NoTitle is checked and when it is unchecked.
            RadioButton rb=(RadioButton)sender;
            if (!rb.Checked)
            {
                // Leaving NoTitle converts the dropped picture, or the built-in one when none
                // exists, and enables the picture options. Choosing NoTitle only sets the box
                // background to white and disables them, keeping ChrGen and ChrCol.
                if ((TitleFile == "") || (!System.IO.File.Exists(TitleFile)))
                {
                    TitleConvert(true);
                }
                else
                {
                    TitleConvert();
                }
                checkBoxSizeChange.Enabled = true;
                checkBoxSizeChangeKeepAspect.Enabled = true;
                checkBoxTitleCentering.Enabled = true;
            }
            else
            {
                pictureBoxTitle.BackColor = Color.White;
                checkBoxSizeChange.Enabled = false;
                checkBoxSizeChangeKeepAspect.Enabled = false;
                checkBoxTitleCentering.Enabled = false;
            }
        }

       #endregion
    }
}
