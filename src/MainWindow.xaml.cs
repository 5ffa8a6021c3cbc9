/*
 * Turns sound-effect WAV files named in a 【genre】name『word』 pattern into substitution dictionaries
 * for a speech program, HTML listing pages, and batch renames, all driven from button handlers on
 * one window. Settings live in the static 設定項目 dictionary, which is loaded from Config/Config.xml
 * at startup and read by almost every method, so the paths and modes it holds decide which folders
 * are scanned and how files are laid out. The simple-replace path fills the SElist field, writes
 * ReplaceTag.dic and then moves files out of ※未処理. The HTML path reads several Config XML files,
 * builds each page from templates, and writes one file per page. The rename and duplicate-check
 * paths move files between genre folders, ※未処理 and ※チェック用.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;

namespace SEListMaker {
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow: Window {
        /// <summary>
        /// Shared settings keyed by Japanese item names, with defaults used until Config.xml is
        /// read. Most keys start empty. NG回避許可文字 holds a regex alternation that is wrapped as an
        /// optional group between NG-word characters. The jump keys default to the horizontal
        /// layout. 設定読込 overwrites entries by element name, and 設定書込 saves every entry, so a key
        /// added here is persisted automatically.
        /// </summary>
        public static Dictionary<string, string> 設定項目 = new Dictionary<string, string>()
        {
            { "音声ファイル位置", "" },
            { "SE格納パス", "" },
            { "ジャンル分け", "" },
            { "棒読み位置", "" },
            { "応答用置換", "" },
            { "声色変更", "" },
            { "NG回避許可文字", @"\.|＊|・|\/|？|☆|★" },
            { "HTML出力パス", "" },
            { "ジャンプ文字列選択", "ジャンル名" },
            { "ジャンプ配置", "横並び" },
            { "ページ内ジャンプ", "横並び" }
        };
        /// <summary>
        /// Initializes the rename grid with an empty list first, so later handlers can cast its
        /// ItemsSource back to List&lt;修正用語&gt;. Settings are loaded only if the config file
        /// exists, and the defaults above stay in effect otherwise.
        /// </summary>
        public MainWindow() {
            InitializeComponent();
            修正一覧初期化();
            if(File.Exists("Config/Config.xml")) {
                設定読込();
            }
        }
        /// <summary>
        /// Entries gathered by the simple-replace pass. It is replaced with a fresh list at the
        /// start of each dictionary write, so 探索文字列コピー only sees the words from the most recent
        /// run.
        /// </summary>
        private List<SElist> SElist = new List<SElist>();
        /// <summary>
        /// Copies each child element of the config root into 設定項目 by its local name. Keys absent
        /// from the file keep their defaults, and unknown element names become new keys.
        /// </summary>
        private void 設定読込() {
            foreach(XElement element in XDocument.Load("Config/Config.xml").Elements("config").Nodes().OfType<XElement>()) {
                設定項目[element.Name.LocalName] = element.Value;
            }
        }

        /// <summary>
        /// Rebuilds the whole config document from the dictionary and overwrites Config/Config.xml.
        /// The folder is created first so that the save works on a first run.
        /// </summary>
        public static void 設定書込() {
            XDocument doc = new XDocument(
            new XDeclaration("1.0", "UTF-8", null),
            new XElement("config"));
            foreach(var j in 設定項目) {
                doc.Element("config").Add(
                    new XElement(j.Key,j.Value));
            }
            Directory.CreateDirectory(@"Config");
            doc.Save(@"Config/Config.xml");
        }

        /// <summary>
        /// Incremental update: builds dictionary entries only for files still in ※未処理 and appends
        /// them to ReplaceTag.dic, then moves those files into place. The text is written before
        /// the move because the scan reads ※未処理, which would be empty afterwards. The path written
        /// into each entry is already the destination path.
        /// </summary>
        private void 単純_差分(object sender,RoutedEventArgs e) {
            string 格納パス = SE格納パス();
            if(Directory.Exists(格納パス + "/※未処理")) {
                差分テキスト書き出し(格納パス);
                // The returned count is the number of files left behind because a file with the
                // same name already exists at the destination.
                int i = 未処理移動(格納パス);
                if(i > 0) {
                    MessageBox.Show(i + @"個のファイルが移動先に既に存在しているため、" + "\r\n移動することが出来ませんでした。");
                }
                MessageBox.Show("ReplaceTag.dic（タグ単純置換）の追加が完了しました");
            }
            else {
                MessageBox.Show("※未処理フォルダが見つかりません");
            }
        }
        /// <summary>
        /// Full rebuild: moves any pending files first, so they are included in the scan, and then
        /// overwrites ReplaceTag.dic with entries for every file in the store.
        /// </summary>
        private void 単純_全処理(object sender,RoutedEventArgs e) {
            string 格納パス = SE格納パス();
            int i = Directory.Exists(格納パス + "/※未処理") ? 未処理移動(格納パス) : 0;
            if(i > 0) {
                MessageBox.Show(i + @"個のファイルが移動先に既に存在しているため、" + "\r\n移動することが出来ませんでした。");
            }
            全処理テキスト書き出し(格納パス);
            MessageBox.Show("ReplaceTag.dic（タグ単純置換）の更新が完了しました");
        }
        /// <summary>
        /// Joins the original trigger words from the last simple-replace run, one per line with
        /// CRLF endings, and puts them on the clipboard. An empty list means no run has happened in
        /// this session.
        /// </summary>
        private void 探索文字列コピー(object sender,RoutedEventArgs e) {
            if(SElist.Count != 0) {
                string テキスト = "";
                foreach(SElist c in SElist) {
                    テキスト += string.Format("{0}\r\n",c.単語);
                }
                Clipboard.SetText(テキスト);
                MessageBox.Show("探索文字列をコピーしました");
            }
            else {
                MessageBox.Show("タグ単純置換処理が実施されていません。");
            }
        }
        /// <summary>
        /// Overwrites ReplaceTagRegex.dic with a fixed block of tab-separated rules, then lets the
        /// two optional writers append their rules. They open the file in append mode, so the order
        /// here matters: calling them before this block would lose their output. The whole action
        /// is gated on the config file existing, because the output folder comes from 棒読み位置.
        /// </summary>
        private void タグ正規表現(object sender,RoutedEventArgs e) {
            if(File.Exists("Config/Config.xml")) {
                // The false argument truncates any existing file, so each run starts the regex
                // dictionary over from these built-in lines.
                using(StreamWriter writer = new StreamWriter(string.Format(@"{0}\ReplaceTagRegex.dic",設定項目["棒読み位置"]),false,Encoding.GetEncoding("UTF-8"))) {
                    writer.WriteLine("255" + "\t" + @"：//" + "\t" + @"H?TTPS?：//[A-Z0-9+./．％￥＆？＃＄！'（）－＝￣_：;]+" + "\t" + "URL省略");
                    writer.WriteLine("100" + "\t" + "声" + "\t" + "声[質優種色]*（([0-9]*)）" + "\t" + @"(Voice $1)");
                    writer.WriteLine("100" + "\t" + "音量（" + "\t" + "音量（([0-9]*)）" + "\t" + @"(Volume $1)");
                    writer.WriteLine("100" + "\t" + "音量（" + "\t" + @"音量（([0-9]*)[\s,]([0-9]*)）" + "\t" + @"(Volume $1 $2)");
                    writer.WriteLine("100" + "\t" + "音程（" + "\t" + "音程（([0-9]*)）" + "\t" + @"(Tone $1)");
                    writer.WriteLine("100" + "\t" + "速度（" + "\t" + "速度（([0-9]*)）" + "\t" + @"(Speed $1)");
                    writer.WriteLine("100" + "\t" + "残響（" + "\t" + @"残響（([0-9\.]*)[\s,]([0-9\.]*)[\s,]([0-9\.]*)）" + "\t" + @"(Reverb $1 $2 $3)");
                    writer.WriteLine("100" + "\t" + "教育（" + "\t" + @"教育（([^＝]*)＝([^）]*)）" + "\t" + @"(Study $1=$2)");
                    writer.WriteLine("100" + "\t" + "忘却（" + "\t" + @"忘却（([^）]*)）" + "\t" + @"(Forget $1)");
                    writer.WriteLine("100" + "\t" + "再生（" + "\t" + @"再生（([^）]*)）" + "\t" + @"(Sound $1)");
                    writer.WriteLine("100" + "\t" + "＠" + "\t" + "^＠([^）]*)）" + "\t" + @"(Sound $1)");
                }
                if(File.Exists("Config/TagRegex.xml")) {
                    タグ正規表現書込();
                }
                if(File.Exists("Config/NGword.xml")) {
                    NGワード書込();
                }
                MessageBox.Show("ReplaceTagRegex.dic（タグ正規表現）の更新が完了しました");
            }
            else {
                MessageBox.Show("『設定』→『基本設定』を確認してください。");
            }
        }
        /// <summary>
        /// Starts the executable found directly under the 棒読み位置 folder, and points the user to the
        /// basic settings when it is not there.
        /// </summary>
        private void 棒読み起動(object sender,RoutedEventArgs e) {
            string 棒読みパス = string.Format(@"{0}\BouyomiChan.exe",設定項目["棒読み位置"]);
            if(File.Exists(棒読みパス)) {
                Process.Start(棒読みパス);
            }
            else {
                MessageBox.Show("『設定』→『基本設定』を確認してください。");
            }
        }

        /// <summary>
        /// HTML生成
        /// </summary>
        private void HTML出力(object sender,RoutedEventArgs e) {
            // Runs only when Config.xml, HTML.xml, HTMLpage.xml and NGword.xml all exist. The
            // HTMLcode.xml templates are loaded once here and shared by every page.
            if(必要ファイル確認()) {
                string 格納パス = SE格納パス();
                List<HTML作成> HTML作成 = HTML作成生成();
                List<ページ設定> ページ設定 = ページ設定生成();
                string Topページ = HTMLコード生成("Topページ");
                string 各ページ = HTMLコード生成("各ページ");
                string 各ジャンル = HTMLコード生成("各ジャンル");
                List<ページ一覧> ページ一覧 = new List<ページ一覧>();
                // A page whose テキストA is exactly "TOP" gets the Top template unchanged and skips
                // genre generation. Other pages are built from their genres, and a page that
                // produces no genre content is left out of the list, so it also gets no link and
                // no file.
                foreach(var ページ in ページ設定) {
                    //TOPページ
                    if(ページ.テキストA == "TOP") {
                        ページ一覧.Add(new ページ一覧 {
                            ページ名 = ページ.ページ名,
                            英名 = ページ.英名,
                            HTML = Topページ
                        });
                        continue;
                    }
                    //その他のページ
                    string HTML = HTMLページ別生成(格納パス,HTML作成,ページ,各ページ,各ジャンル);
                    if(HTML != "") {
                        ページ一覧.Add(new ページ一覧 {
                            ページ名 = ページ.ページ名,
                            英名 = ページ.英名,
                            HTML = HTML
                        });
                    }
                }
                // The page list is built from the pages that survived, and ページ出力 substitutes it
                // into every page's {ページリスト} placeholder.
                string ページリスト = ページリスト作成(ページ一覧);
                ページ出力(ページ一覧,ページリスト);
                MessageBox.Show("HTML出力が完了しました。");
            }
        }
        /// <summary>
        /// ヘルプ
        /// </summary>
        private void ヘルプ(object sender,RoutedEventArgs e) {
            string HelpPath = "Help.exe";
            if(File.Exists(HelpPath)) {
                Process.Start(HelpPath);
            }
            else {
                MessageBox.Show("Help.exeが存在しません。");
            }
        }

        /// <summary>
        /// 設定
        /// </summary>
        private void 設定(object sender,RoutedEventArgs e) {
            // ShowDialog blocks until the settings window closes.
            Setting 設定画面 = new Setting();
            設定画面.ShowDialog();
        }
        private void 終了(object sender,RoutedEventArgs e) {
            this.Close();
        }


        //---各処理---//
        /// <summary>
        /// サウンドフォルダ確認
        /// </summary>
        public static string SE格納パス() {
            // Returns the sound folder under the 棒読み位置 folder when that mode is chosen, and
            // otherwise the user-set path. Every scan, move and dictionary path is built from this
            // value.
            if(設定項目["音声ファイル位置"] == "棒読みSOUNDフォルダ直下") {
                return string.Format(@"{0}\Sound",設定項目["棒読み位置"]);
            }
            else {
                return 設定項目["SE格納パス"];
            }
        }

        /// <summary>
        /// ジャンル一覧生成
        /// </summary>
        public static List<string> ジャンル一覧生成() {
            // With genre folders on, each subfolder whose name does not start with ※ is a genre,
            // which excludes work folders such as ※未処理 and ※チェック用. Otherwise the genre is read
            // from each matching file name in the root.
            string 格納パス = SE格納パス();
            string ジャンル分け = 設定項目["ジャンル分け"];
            List<string> ジャンル一覧 = new List<string>();
            string ジャンル = "";
            if(ジャンル分け == "あり") {
                // A folder with an empty name cannot occur here, but Substring(0,1) needs at least
                // one character in the name.
                foreach(string 個別ファイル in Directory.EnumerateDirectories(格納パス + @"\")) {
                    ジャンル = Path.GetFileName(個別ファイル);
                    if(ジャンル.Substring(0,1) != "※") {
                        ジャンル一覧.Add(ジャンル);
                    }
                }
            }
            else {
                // A genre is added only when it differs from the previous file's genre, so
                // duplicates are avoided only while files of one genre come out of the enumeration
                // consecutively. For example, the sequence 【A】…, 【A】…, 【B】… yields A and B.
                foreach(string 個別ファイル in Directory.EnumerateFiles(格納パス + @"\","【*】*『*』.wav")) {
                    string ファイルジャンル = ジャンル名(Path.GetFileName(個別ファイル));
                    if(ジャンル != ファイルジャンル) {
                        ジャンル = ファイルジャンル;
                        ジャンル一覧.Add(ジャンル);
                    }
                }
            }
            return ジャンル一覧;
        }

        /// <summary>
        /// Takes the text between the first character and the first 】. For example, "【猫】タマ『にゃ』.wav"
        /// has 】 at index 2, and Substring(1, 1) gives "猫". The name must contain 】, or the length
        /// goes negative and Substring throws.
        /// </summary>
        public static string ジャンル名(string ファイル名) {
            int end = ファイル名.IndexOf("】");
            return ファイル名.Substring(1,end - 1);
        }
        /// <summary>
        /// タグ置換用関数
        /// </summary>
        private string 反応文字抜出(string ファイル名) {
            // Returns the text between the first 『 and the first 』. For "【猫】タマ『にゃ』.wav" this is
            // "にゃ".
            int start = ファイル名.IndexOf("『");
            int end = ファイル名.IndexOf("』");
            return ファイル名.Substring(start + 1,end - start - 1);
        }
        /// <summary>
        /// The priority is the character count of the normalized search string, as text. For
        /// example, "HELLO" gives "5". Longer words therefore get higher numbers.
        /// </summary>
        private string 優先度(string 探索文字) {
            return 探索文字.Length.ToString();
        }
        /// <summary>
        /// In the 任意の場所 mode the command carries the full path, with the genre subfolder added when
        /// folders are per genre. In the other mode it carries only the bare file name.
        /// </summary>
        private string 置き換え(string ファイル名,string ジャンル,string 格納パス) {
            string テキスト = "";
            if(設定項目["音声ファイル位置"] == "任意の場所") {
                テキスト = 格納パス + @"\";
                if(設定項目["ジャンル分け"] == "あり") {
                    テキスト += ジャンル + @"\";
                }
            }
            return string.Format(@"(SoundW {0}{1})",テキスト,ファイル名);
        }
        /// <summary>
        /// Normalizes a trigger word in three passes. Full-width digits and Latin letters become
        /// half-width. Half-width katakana and the listed ASCII symbol ranges become full-width.
        /// Lowercase ASCII then becomes uppercase. For example, "ｎｙａ" becomes "nya" in the first
        /// pass, is untouched by the second, and becomes "NYA" in the third.
        /// </summary>
        private string 文字置換(string 単語) {
            Regex 半角 = new Regex("[０-９Ａ-Ｚａ-ｚ]+");
            単語 = 半角.Replace(単語,new MatchEvaluator(半角化));
            // The third range in this class starts with "[", and "-" is matched as an alternative
            // on its own, so runs of hyphens also widen.
            Regex 全角 = new Regex("([｡-ﾟ]|[:-@!-*[-^{-~｡-･]|-)+");
            単語 = 全角.Replace(単語,new MatchEvaluator(全角化));
            Regex 大文字 = new Regex("[a-z]+");
            単語 = 大文字.Replace(単語,new MatchEvaluator(大文字化));
            return 単語;
        }
        private string 半角化(Match 文字) {
            // Locale ID 0 is passed to StrConv in all three evaluators.
            return Microsoft.VisualBasic.Strings.StrConv(文字.Value,Microsoft.VisualBasic.VbStrConv.Narrow,0);
        }
        private string 全角化(Match 文字) {
            return Microsoft.VisualBasic.Strings.StrConv(文字.Value,Microsoft.VisualBasic.VbStrConv.Wide,0);
        }
        private string 大文字化(Match 文字) {
            return Microsoft.VisualBasic.Strings.StrConv(文字.Value,Microsoft.VisualBasic.VbStrConv.Uppercase,0);
        }
        /// <summary>
        /// タグ単純置換用テキスト書き出し
        /// </summary>
        /// <param name="格納パス"></param>
        private void 差分テキスト書き出し(string 格納パス) {
            // Reads only ※未処理, which is why the caller writes the text before moving the files.
            IEnumerable<string> filelist = Directory.EnumerateFiles(格納パス + @"\※未処理\","【*】*『*』.wav");
            // The field is reset here, so 探索文字列コピー afterwards reflects only this batch.
            SElist = new List<SElist>();
            foreach(var @file in filelist) {
                単純置換本処理(格納パス,@file);
            }
            // Append mode keeps earlier entries in ReplaceTag.dic. Running this twice on the same
            // pending files before they move would therefore add the same lines again.
            using(StreamWriter writer = new StreamWriter(string.Format(@"{0}\ReplaceTag.dic",設定項目["棒読み位置"]),true,Encoding.GetEncoding("UTF-8"))) {
                foreach(var 項目 in SElist) {
                    // Each line has four tab-separated fields: priority, type, search text and
                    // replacement.
                    writer.WriteLine(項目.優先 + "\t" + 項目.種類 + "\t" + 項目.探索 + "\t" + 項目.置換);
                }
            }
        }
        /// <summary>
        /// Walks every genre folder that does not start with ※, or the root when genre folders are
        /// off, collecting one entry per matching WAV file. It then overwrites ReplaceTag.dic.
        /// </summary>
        private void 全処理テキスト書き出し(string 格納パス) {
            SElist = new List<SElist>();
            if(設定項目["ジャンル分け"] == "あり") {
                string reading;
                foreach(string フォルダ in Directory.EnumerateDirectories(格納パス + @"\")) {
                    reading = Path.GetFileName(フォルダ);
                    if(reading.Substring(0,1) != "※") {
                        IEnumerable<string> filelist = Directory.EnumerateFiles(格納パス + @"\" + reading + @"\","【*】*『*』.wav");
                        foreach(var @file in filelist) {
                            単純置換本処理(格納パス,@file);
                        }
                    }
                }
            }
            else {
                IEnumerable<string> filelist = Directory.EnumerateFiles(格納パス + @"\","【*】*『*』.wav");
                foreach(var @file in filelist) {
                    単純置換本処理(格納パス,@file);
                }
            }
            // The false argument truncates the file, so entries for files that no longer exist
            // drop out of the dictionary.
            using(StreamWriter writer = new StreamWriter(string.Format(@"{0}\ReplaceTag.dic",設定項目["棒読み位置"]),false,Encoding.GetEncoding("UTF-8"))) {
                foreach(var 項目 in SElist) {
                    writer.WriteLine(項目.優先 + "\t" + 項目.種類 + "\t" + 項目.探索 + "\t" + 項目.置換);
                }
            }
        }
        /// <summary>
        /// Builds one dictionary entry from a file name. The genre, the raw word between 『』, the
        /// normalized search text, a length-based priority and the play command are all derived
        /// here. 単語 keeps the raw word for clipboard copying, while 探索 holds the normalized form
        /// that is written to the dictionary.
        /// </summary>
        private void 単純置換本処理(string 格納パス,string ファイルパス) {
            string ファイル名 = Path.GetFileName(ファイルパス);
            string ジャンル = ジャンル名(ファイル名);
            string 反応文字列 = 反応文字抜出(ファイル名);
            string 置換文字列 = 文字置換(反応文字列);
            string 優先 = 優先度(置換文字列);
            // Every entry written by the simple pass uses the same fixed type code.
            string 種類 = "N";
            string 置き換え = this.置き換え(ファイル名,ジャンル,格納パス);
            SElist.Add(new SElist() {
                単語 = 反応文字列,
                優先 = 優先,
                種類 = 種類,
                探索 = 置換文字列,
                置換 = 置き換え
            });
        }
        //未処理移動
        private int 未処理移動(string 格納パス) {
            // Moves each pending WAV into its destination and counts the files skipped because the
            // name already exists there. Skipped files stay in ※未処理, so they are picked up again
            // on the next run.
            int 移動不可 = 0;
            if(設定項目["ジャンル分け"] == "あり") {
                IEnumerable<string> filelist = Directory.EnumerateFiles(格納パス + @"\※未処理\","【*】*『*』.wav");
                foreach(string @file in filelist) {
                    string ファイル名 = Path.GetFileName(@file);
                    string ジャンル = ジャンル名(ファイル名);
                    if(File.Exists(格納パス + @"\" + ジャンル + @"\" + ファイル名)) {
                        移動不可++;
                    }
                    else {
                        // The genre folder is created on demand from the name's 【】 part, so a new
                        // genre needs no manual setup.
                        Directory.CreateDirectory(格納パス + @"\" + ジャンル);
                        File.Move(@file,格納パス + @"\" + ジャンル + @"\" + ファイル名);
                    }
                }
            }
            else {
                IEnumerable<string> filelist = Directory.EnumerateFiles(格納パス + @"\※未処理\","【*】*『*』.wav");
                foreach(string @file in filelist) {
                    string ファイル名 = Path.GetFileName(@file);
                    if(File.Exists(格納パス + @"\" + ファイル名)) {
                        移動不可++;
                    }
                    else {
                        File.Move(@file,格納パス + @"\" + ファイル名);
                    }
                }
            }
            return 移動不可;
        }
        /// <summary>
        /// ReplaceTagRegex書き込み
        /// </summary>
        private void タグ正規表現書込() {
            // Appends one regex rule per child of the TagRegex.xml root. The file name in each
            // entry supplies both the genre and the play command, in the same form the simple pass
            // uses.
            string ファイル名;
            string ジャンル;
            string 反応文字列;
            string 優先;
            string 置換文字列;
            string 置き換え;
            string 格納パス = SE格納パス();
            List<TagRegex> タグ正規置換 = new List<TagRegex>();
            foreach(var x in XDocument.Load(@"Config/TagRegex.xml").Elements("タグ正規表現").Nodes().OfType<XElement>()) {
                ファイル名 = x.Element("ファイル名").Value;
                ジャンル = ジャンル名(ファイル名);
                反応文字列 = x.Element("探索文字列").Value;
                優先 = x.Element("優先度").Value;
                置換文字列 = x.Element("正規表現").Value;
                置き換え = this.置き換え(ファイル名,ジャンル,格納パス);
                タグ正規置換.Add(new TagRegex() {
                    探索 = 反応文字列,
                    優先 = 優先,
                    正規表現 = 置換文字列,
                    置換 = 置き換え
                });
            }
            // Opened in append mode, so this must run after the caller has rewritten the fixed
            // header lines.
            using(StreamWriter writer = new StreamWriter(string.Format(@"{0}\ReplaceTagRegex.dic",設定項目["棒読み位置"]),true,Encoding.GetEncoding("UTF-8"))) {
                foreach(var 項目 in タグ正規置換) {
                    writer.WriteLine(項目.優先 + "\t" + 項目.探索 + "\t" + 項目.正規表現 + "\t" + 項目.置換);
                }
            }
        }
        /// <summary>
        /// Appends two kinds of NG-word rules to the regex dictionary. NG回避 entries are assembled
        /// from up to five characters with optional separator characters between them. 別文字置換
        /// entries use their stored regex as given. In both cases the priority is the length of the
        /// NG word.
        /// </summary>
        private void NGワード書込() {
            string 格納パス = SE格納パス();
            string 探索文字列;
            string NG単語文字列;
            string 一文字目;
            string 二文字目;
            string 三文字目;
            string 四文字目;
            string 五文字目;
            string 置き換え;
            string 置換文字列;
            string 回避可能文字;

            List<TagRegex> タグ正規置換 = new List<TagRegex>();
            XDocument ngword = XDocument.Load(@"Config/NGword.xml");
            foreach(var x in ngword.Elements("NGワード").Elements("NG回避")
                .Nodes().OfType<XElement>()) {
                探索文字列 = x.Element("探索文字列").Value;
                NG単語文字列 = x.Element("NG単語").Value.Length.ToString();
                置き換え = x.Element("置き換え").Value;
                // The allowed-separator alternation from settings is wrapped as an optional group,
                // so each separator is allowed but not required between characters.
                回避可能文字 = @"(" + 設定項目["NG回避許可文字"] + ")?";
                一文字目 = x.Element("一文字目").Value;
                二文字目 = 回避可能文字 + x.Element("二文字目").Value;
                // For example, 一文字目 "A", 二文字目 "B" and an empty 三文字目 give "A(<separators>)?B". The
                // nesting means that a later character is used only when every earlier optional
                // character is non-empty.
                置換文字列 = 一文字目 + 二文字目;
                if(x.Element("三文字目").Value != "") {
                    三文字目 = 回避可能文字 + x.Element("三文字目").Value;
                    置換文字列 = 置換文字列 + 三文字目;
                    if(x.Element("四文字目").Value != "") {
                        四文字目 = 回避可能文字 + x.Element("四文字目").Value;
                        置換文字列 = 置換文字列 + 四文字目;
                        if(x.Element("五文字目").Value != "") {
                            五文字目 = 回避可能文字 + x.Element("五文字目").Value;
                            置換文字列 = 置換文字列 + 五文字目;
                        }
                    }
                }
                タグ正規置換.Add(new TagRegex() {
                    探索 = 探索文字列,
                    優先 = NG単語文字列,
                    正規表現 = 置換文字列,
                    置換 = 置き換え
                });
            }
            foreach(var x in ngword.Elements("NGワード").Elements("別文字置換")
                .Nodes().OfType<XElement>()) {
                探索文字列 = x.Element("探索文字列").Value;
                NG単語文字列 = x.Element("NG単語").Value.Length.ToString();
                置き換え = x.Element("置き換え").Value;
                置換文字列 = x.Element("正規表現").Value;
                タグ正規置換.Add(new TagRegex() {
                    探索 = 探索文字列,
                    優先 = NG単語文字列,
                    正規表現 = 置換文字列,
                    置換 = 置き換え
                });
            }
            using(StreamWriter writer = new StreamWriter(string.Format(@"{0}\ReplaceTagRegex.dic",設定項目["棒読み位置"]),true,Encoding.GetEncoding("UTF-8"))) {
                foreach(var 項目 in タグ正規置換) {
                    writer.WriteLine(項目.優先 + "\t" + 項目.探索 + "\t" + 項目.正規表現 + "\t" + 項目.置換);
                }
            }
        }
        /// <summary>
        /// Reports every missing HTML-related file in one message. The basic config is checked
        /// first, and the function returns early without the other checks when it is missing.
        /// </summary>
        private bool 必要ファイル確認() {
            bool 確認 = false;
            string text = "";
            if(!File.Exists("Config/Config.xml")) {
                MessageBox.Show("『設定』→『基本設定』を確認してください。");
            }
            else {
                if(!File.Exists("Config/HTML.xml")) {
                    text = @"『設定』→『HTML作成』→『ジャンル別設定』を設定してください。" + "\n\r";
                }
                if(!File.Exists("Config/HTMLpage.xml")) {
                    text += @"『設定』→『HTML作成』→『ページ設定』を設定してください。" + "\n\r";
                }
                if(!File.Exists("Config/NGword.xml")) {
                    text += @"『設定』→『NGワード』を設定してください。";
                }
                if(text == "") {
                    確認 = true;
                }
                else {
                    MessageBox.Show(text);
                }
            }
            return 確認;
        }
        /// <summary>
        /// Reads every child of the HTMLpage.xml root as one page. Each child must have all five
        /// elements, because .Value is read from each of them directly.
        /// </summary>
        private List<ページ設定> ページ設定生成() {
            List<ページ設定> ページ設定 = new List<ページ設定>();
            foreach(var x in XDocument.Load("Config/HTMLpage.xml").Elements("ページ設定")
                .Nodes().OfType<XElement>()) {
                ページ設定.Add(new ページ設定() {
                    ページ名 = x.Element("ページ名").Value,
                    英名 = x.Element("英名").Value,
                    テキストA = x.Element("テキストA").Value,
                    テキストB = x.Element("テキストB").Value,
                    テキストC = x.Element("テキストC").Value,
                });
            }
            return ページ設定;
        }
        /// <summary>
        /// Reads the per-genre HTML settings. キャラ名 must parse with Convert.ToBoolean, for example
        /// "true" or "False". Which page a genre goes on is decided later by matching ページ against a
        /// page's ページ名.
        /// </summary>
        private List<HTML作成> HTML作成生成() {
            List<HTML作成> HTML作成 = new List<HTML作成>();
            foreach(var x in XDocument.Load("Config/HTML.xml").Elements("HTML作成")
                .Nodes().OfType<XElement>()) {
                HTML作成.Add(new HTML作成() {
                    ジャンル名 = x.Element("ジャンル名").Value,
                    英名 = x.Element("英名").Value,
                    順序 = x.Element("順序").Value,
                    ページ = x.Element("ページ").Value,
                    列数 = x.Element("列数").Value,
                    キャラ名 = Convert.ToBoolean(x.Element("キャラ名").Value),
                    テキストA = x.Element("テキストA").Value,
                    テキストB = x.Element("テキストB").Value,
                    テキストC = x.Element("テキストC").Value
                });
            }
            return HTML作成;
        }
        /// <summary>
        /// Loads only the NG回避 entries, for use when rewriting the HTML comment text. The 別文字置換
        /// entries are used only in the regex dictionary.
        /// </summary>
        private List<NG回避> NGワード生成() {
            List<NG回避> Ngword = new List<NG回避>();
            foreach(var x in XDocument.Load("Config/NGword.xml").Elements("NGワード").Elements("NG回避")
                .Nodes().OfType<XElement>()) {
                Ngword.Add(new NG回避() {
                    NG単語 = x.Element("NG単語").Value,
                    一文字目 = x.Element("一文字目").Value,
                    二文字目 = x.Element("二文字目").Value,
                    三文字目 = x.Element("三文字目").Value,
                    四文字目 = x.Element("四文字目").Value,
                    五文字目 = x.Element("五文字目").Value,
                    探索文字列 = x.Element("探索文字列").Value,
                    置き換え = x.Element("置き換え").Value,
                });
            }
            return Ngword;
        }
        /// <summary>
        /// Reloads HTMLcode.xml on each call and returns the text of the named element under
        /// HTMLコード/コード.
        /// </summary>
        private string HTMLコード生成(string 引用) {
            return XDocument.Load(@"Config/HTMLcode.xml").Element("HTMLコード").Element("コード").Element(引用).Value;
        }
        /// <summary>
        /// Builds one page by concatenating the genre blocks whose ページ equals this page's name, in
        /// HTML.xml order. It also builds the in-page jump menu in the configured style. If no
        /// genre produces content, the page template is never filled and an empty string tells the
        /// caller to drop the page.
        /// </summary>
        private string HTMLページ別生成(string 格納パス,List<HTML作成> HTML作成,ページ設定 ページ,string 各ページ,string 各ジャンル) {
            string ジャンルリスト = "";
            string HTML = "";
            string ジャンル;
            string jump = "";
            string ページ内ジャンプ = "";
            int ジャンル数 = 0;
            // The list and dropdown styles need an opening wrapper before the items and a closing
            // one after the loop. The horizontal and vertical styles need neither.
            if(設定項目["ページ内ジャンプ"] == "縦（リスト）") {
                jump += "<ul>\r\n";
            }
            else if(設定項目["ページ内ジャンプ"] == "プルタブ") {
                jump += "<form>\r\n<select name=\"jump\">\r\n<option value=\"\"></option>\r\n";
            }
            foreach(var 作成 in HTML作成) {
                if(ページ.ページ名 == 作成.ページ) {
                    List<string> 生成結果 = HTMLジャンル別生成(作成,格納パス,各ジャンル);
                    ジャンル = 生成結果[0];
                    if(ジャンル != "") {
                        ジャンル数++;
                        // Only the most recent genre's initial-letter jump is kept. It is used
                        // when the page has exactly one genre, in which case the genre menu is
                        // replaced by letter links.
                        ページ内ジャンプ = 生成結果[1];
                        ジャンルリスト = ジャンルリスト + ジャンル;
                        if(設定項目["ページ内ジャンプ"] == "横並び") {
                            jump = jump + string.Format(@"<a href=""#{0}"">{1}</a>　",作成.英名,ジャンプ表示文字列(作成)) + "\r\n";
                        }
                        else if(設定項目["ページ内ジャンプ"] == "縦並び") {
                            jump = jump + string.Format(@"<a href=""#{0}"">{1}</a><br>",作成.英名,ジャンプ表示文字列(作成)) + "\r\n";
                        }
                        else if(設定項目["ページ内ジャンプ"] == "縦（リスト）") {
                            jump = jump + string.Format(@"<li><a href=""#{0}"">{1}</a></li>",作成.英名,ジャンプ表示文字列(作成)) + "\r\n";
                        }
                        else if(設定項目["ページ内ジャンプ"] == "プルタブ") {
                            jump = jump + string.Format(@"<option value=""#{0}"">{1}</option>",作成.英名,ジャンプ表示文字列(作成)) + "\r\n";
                        }
                    }
                }
            }
            if(設定項目["ページ内ジャンプ"] == "縦（リスト）") {
                jump += "</ul>";
            }
            else if(設定項目["ページ内ジャンプ"] == "プルタブ") {
                jump += "</select>\r\n<input type=button onClick=\"top.location.href=jump.value\" value=\"移動\">\r\n</form >";
            }
            if(ジャンルリスト != "") {
                HTML = 各ページ;
                HTML = HTML.Replace("{ジャンルリスト}",ジャンルリスト);
                HTML = HTML.Replace("{ページ名}",ページ.ページ名);
                HTML = HTML.Replace("{英名}",ページ.英名);
                HTML = HTML.Replace("{ジャンル数}",ジャンル数.ToString());
                HTML = HTML.Replace("{テキストA}",ページ.テキストA);
                HTML = HTML.Replace("{テキストB}",ページ.テキストB);
                HTML = HTML.Replace("{テキストC}",ページ.テキストC);
                // Date and time placeholders are filled from the clock at generation time, reading
                // DateTime.Now separately for each part.
                HTML = HTML.Replace("{年}",DateTime.Now.Year.ToString());
                HTML = HTML.Replace("{月}",DateTime.Now.Month.ToString());
                HTML = HTML.Replace("{日}",DateTime.Now.Day.ToString());
                HTML = HTML.Replace("{時}",DateTime.Now.Hour.ToString());
                HTML = HTML.Replace("{分}",DateTime.Now.Minute.ToString());
                HTML = HTML.Replace("{秒}",DateTime.Now.Second.ToString());
                if(ジャンル数 == 1) {
                    HTML = HTML.Replace("{ページ内ジャンプ}",ページ内ジャンプ);
                }
                else {
                    HTML = HTML.Replace("{ページ内ジャンプ}",jump);
                }
            }
            return HTML;
        }

        /// <summary>
        /// Picks which genre field labels the jump link, based on settings. An unrecognized setting
        /// gives an empty label.
        /// </summary>
        private string ジャンプ表示文字列(HTML作成 ジャンル) {
            switch(設定項目["ジャンプ文字列選択"]) {
                case "ジャンル名": {
                        return ジャンル.ジャンル名;
                    }
                case "テキストA": {
                        return ジャンル.テキストA;
                    }
                case "テキストB": {
                        return ジャンル.テキストB;
                    }
                case "テキストC": {
                        return ジャンル.テキストC;
                    }
                default: {
                        return "";
                    }
            }

        }

        /// <summary>
        /// Builds one genre block and its initial-letter jump links, returned as a two-item list:
        /// block first, jumps second. With genre folders on it lists every WAV in the genre folder.
        /// Otherwise it lists root files whose name starts with the genre in 【】. An empty result
        /// yields an empty block, which the caller treats as having no content.
        /// </summary>
        private List<string> HTMLジャンル別生成(HTML作成 ジャンル,string 格納パス,string HTMLジャンル) {
            List<単語リスト> 単語リスト = new List<単語リスト>();
            List<string> 生成結果 = new List<string>();
            string path;
            string 検索パターン;
            string ジャンル生成;
            if(設定項目["ジャンル分け"] == "あり") {
                path = string.Format(@"{0}\{1}\",格納パス,ジャンル.ジャンル名);
                検索パターン = "*.wav";
            }
            else {
                path = 格納パス + @"\";
                検索パターン = string.Format(@"【{0}】*.wav",ジャンル.ジャンル名);
            }
            IEnumerable<string> filelist = Directory.EnumerateFiles(path,検索パターン);
            string ジャンプ = "";
            foreach(string @file in filelist) {
                string name = 項目抜き出し(@file,"キャラ名");
                string 単語 = 項目抜き出し(@file,"コメント");
                string 頭文字 = "";
                // The grouping letter comes from the character name when the genre shows names,
                // and from the comment otherwise. This matches the sort key applied below, so
                // entries with the same letter stay next to each other.
                if(ジャンル.キャラ名) {
                    頭文字 = 頭文字処理(name);
                }
                else {
                    頭文字 = 頭文字処理(単語);
                }
                単語リスト.Add(new 単語リスト {
                    キャラ名 = 項目抜き出し(@file,"キャラ名"),
                    コメント = 項目抜き出し(@file,"コメント"),
                    頭文字 = 頭文字
                });
            }
            if(単語リスト.Count > 0) {
                if(ジャンル.キャラ名) {
                    // Sorting happens before the NG-word replacement, so the order follows the
                    // original comment text rather than the masked text.
                    単語リスト = 単語リスト.OrderBy(x => x.キャラ名).ThenBy(x => x.コメント).ToList();
                }
                else {
                    単語リスト = 単語リスト.OrderBy(x => x.コメント).ToList();
                }
                // NG words are masked after sorting and grouping, so the inserted <span> markup
                // changes neither the order nor the initial letters.
                単語リスト = NGワード置き換え(単語リスト);
                ジャンル生成 = string.Format("<div id={0} class=\"genre\">",ジャンル.英名);
                ジャンル生成 += string.Format("\r\n{0}\r\n</div>\r\n\r\n",HTMLジャンル);
                // A blank column count becomes "1" on the shared settings object, so it also
                // appears as 1 in {列数} and is not blank on later use within this run.
                if(ジャンル.列数 == "") {
                    ジャンル.列数 = "1";
                }
                string HTML = HTML生成(単語リスト,ジャンル.英名,Convert.ToInt32(ジャンル.列数),ジャンル.キャラ名);
                ジャンプ = ジャンプ作成(単語リスト,ジャンル.英名);
                ジャンル生成 = ジャンル生成.Replace("{ジャンル名}",ジャンル.ジャンル名);
                ジャンル生成 = ジャンル生成.Replace("{英名}",ジャンル.英名);
                ジャンル生成 = ジャンル生成.Replace("{順序}",ジャンル.順序);
                ジャンル生成 = ジャンル生成.Replace("{ページ}",ジャンル.ページ);
                ジャンル生成 = ジャンル生成.Replace("{列数}",ジャンル.列数);
                ジャンル生成 = ジャンル生成.Replace("{SE数}",単語リスト.Count.ToString());
                ジャンル生成 = ジャンル生成.Replace("{テキストA}",ジャンル.テキストA);
                ジャンル生成 = ジャンル生成.Replace("{テキストB}",ジャンル.テキストB);
                ジャンル生成 = ジャンル生成.Replace("{テキストC}",ジャンル.テキストC);
                ジャンル生成 = ジャンル生成.Replace("{SEリスト}",HTML);
            }
            else {
                ジャンル生成 = "";
            }
            生成結果.Add(ジャンル生成);
            生成結果.Add(ジャンプ);
            return 生成結果;
        }
        /// <summary>
        /// Lays the entries out row by row, with 列数 cells per row, and pads the last row with empty
        /// cells. For example, 5 entries with 2 columns give 3 rows, and the last row holds one
        /// entry and one empty cell. An anchor with the initial-letter id is emitted only on the
        /// first cell of each letter group, which is where the jump links point.
        /// </summary>
        private string HTML生成(List<単語リスト> 項目リスト,string 英名,int 列数,bool キャラ名) {
            string HTML;
            string jump = "";
            HTML = "<table class=\"se_table\"><colgroup><col></colgroup>\r\n";
            int start = 0;
            while(項目リスト.Count > start) {
                HTML += "<tr>";
                for(int length = 0; length < 列数; ++length) {
                    if(項目リスト.Count > start) {
                        // jump holds the previous cell's letter group. An id is written only when
                        // the group changes, so each anchor id appears once per table as long as
                        // the list is sorted by the same key.
                        if(項目リスト[start].頭文字 != jump) {
                            jump = 項目リスト[start].頭文字;
                            HTML += string.Format("<td><a id=\"{0}\"></a>",jump);
                        }
                        else {
                            HTML += "<td>";
                        }
                        if(キャラ名) {
                            HTML += string.Format("{0}『{1}』</td>",項目リスト[start].キャラ名,項目リスト[start].コメント);
                        }
                        else {
                            HTML += string.Format("・{0}</td>",項目リスト[start].コメント);
                        }
                    }
                    else {
                        HTML += "<td></td>";
                    }
                    start++;
                }
                HTML += "</tr>\r\n";
            }
            HTML += "</tbody></table>";
            return HTML;
        }
        /// <summary>
        /// Classifies the first character after converting it to half-width katakana, so hiragana
        /// and full-width katakana fall into the same kana rows. Uppercase ASCII and digits count
        /// as alphanumeric. Other printable ASCII and the given range count as symbol. Half-width
        /// kana are grouped by consonant row, and anything left over is treated as kanji. The
        /// returned keys double as anchor ids and as keys in ジャンプ作成.
        /// </summary>
        private string 頭文字処理(string 単語) {
            string text = Microsoft.VisualBasic.Strings.StrConv(単語,Microsoft.VisualBasic.VbStrConv.Narrow | Microsoft.VisualBasic.VbStrConv.Katakana,0);
            if(Regex.IsMatch(text,"^[A-Z0-9]")) {
                return "alphanumeric";
            }
            // Lowercase ASCII letters fail the uppercase check above and land in this printable
            // range, so they are grouped as symbol.
            if(Regex.IsMatch(text,"^[ -~]")) {
                return "symbol";
            }
            if(Regex.IsMatch(text,"^[…-】]")) {
                return "symbol";
            }
            if(Regex.IsMatch(text,"^[ｱ-ｵ]")) {
                return "Line-a";
            }
            if(Regex.IsMatch(text,"^[ｶ-ｺ]")) {
                return "Line-ka";
            }
            if(Regex.IsMatch(text,"^[ｻ-ｿ]")) {
                return "Line-sa";
            }
            if(Regex.IsMatch(text,"^[ﾀ-ﾄ]")) {
                return "Line-ta";
            }
            if(Regex.IsMatch(text,"^[ﾅ-ﾉ]")) {
                return "Line-na";
            }
            if(Regex.IsMatch(text,"^[ﾊ-ﾎ]")) {
                return "Line-ha";
            }
            if(Regex.IsMatch(text,"^[ﾏ-ﾓ]")) {
                return "Line-ma";
            }
            if(Regex.IsMatch(text,"^[ﾔ-ﾖ]")) {
                return "Line-ya";
            }
            if(Regex.IsMatch(text,"^[ﾗ-ﾛ]")) {
                return "Line-ra";
            }
            if(Regex.IsMatch(text,"^[ﾜｦﾝ]")) {
                return "Line-wa";
            }
            return "kanji";
        }

        /// <summary>
        /// Emits one link for each letter group that occurs in the list, in the enumeration order
        /// of the dictionary. The keys must match the values returned by 頭文字処理, or that group gets
        /// no link. The result is empty when nothing matches.
        /// </summary>
        private string ジャンプ作成(List<単語リスト> 項目リスト,string 英名) {
            string jump = "";
            List<string> 一覧 = new List<string>();
            Dictionary<string,string> ジャンプ項目 = new Dictionary<string,string>()
         {
        {"symbol","記号" },
        {"alphanumeric","英数" },
        {"Line-a","あ" },
        {"Line-ka","か" },
        {"Line-sa","さ" },
        {"Line-ta","た" },
        {"Line-na","な" },
        {"Line-ha","は" },
        {"Line-ma","ま" },
        {"Line-ya","や" },
        {"Line-ra","ら" },
        {"Line-wa","わ" },
        {"kanji","漢字" }
         };
            foreach(単語リスト 単語リスト in 項目リスト) {
                一覧.Add(単語リスト.頭文字);
            }
            foreach(KeyValuePair<string,string> item in ジャンプ項目) {
                if(一覧.Contains(item.Key)) {
                    jump += string.Format("<a href=\"#{0}\">{1}</a>　",item.Key,item.Value);
                }
            }
            if(jump != "") {
                jump += "\r\n";
            }
            return jump;
        }
        /// <summary>
        /// Cuts either the character name, between 】 and 『, or the comment, between 『 and 』, out of
        /// the file name. For "【猫】タマ『にゃ』.wav" that gives "タマ" or "にゃ". Any other selector leaves
        /// start and length at 0, which yields an empty string.
        /// </summary>
        private string 項目抜き出し(string @file,string 抜き出し) {
            string ファイル名 = Path.GetFileName(@file);
            int start = 0;
            int length = 0;
            if(抜き出し == "キャラ名") {
                start = ファイル名.IndexOf("】") + 1;
                length = ファイル名.IndexOf("『") - start;
            }
            else if(抜き出し == "コメント") {
                start = ファイル名.IndexOf("『") + 1;
                length = ファイル名.IndexOf("』") - start;
            }
            ファイル名 = ファイル名.Substring(start,length);
            return ファイル名;
        }
        /// <summary>
        /// Applies each NG回避 pattern in turn to every comment and wraps the replacement in
        /// &lt;span&gt;. Each pass builds a new list from the previous one, so later patterns also
        /// see the text inserted by earlier ones. Character names and initial letters are copied
        /// unchanged.
        /// </summary>
        private List<単語リスト> NGワード置き換え(List<単語リスト> 項目リスト) {
            List<NG回避> NGワード = NGワード生成();
            string 回避可能文字 = string.Format(@"({0})?",設定項目["NG回避許可文字"]);
            foreach(NG回避 oNgword in NGワード) {
                List<単語リスト> 単語リスト = new List<単語リスト>();
                string 置換文字列 = oNgword.一文字目 + 回避可能文字 + oNgword.二文字目;
                if(oNgword.三文字目 != "") {
                    置換文字列 += 回避可能文字 + oNgword.三文字目;
                    if(oNgword.四文字目 != "") {
                        置換文字列 += 回避可能文字 + oNgword.四文字目;
                        if(oNgword.五文字目 != "") {
                            置換文字列 += 回避可能文字 + oNgword.五文字目;
                        }
                    }
                }
                foreach(単語リスト o単語 in 項目リスト) {
                    単語リスト.Add(new 単語リスト {
                        キャラ名 = o単語.キャラ名,
                        コメント = Regex.Replace(o単語.コメント,置換文字列,
                            string.Format(@"<span>{0}</span>",oNgword.置き換え)),
                        頭文字 = o単語.頭文字
                    });
                }
                項目リスト = 単語リスト;
            }
            return 項目リスト;
        }
        /// <summary>
        /// ジャンプ作成
        /// </summary>
        private static string ページリスト作成(List<ページ一覧> ページ一覧) {
            string ページリスト = "";
            if(設定項目["ジャンプ配置"] == "横並び") {
                foreach(var ページ in ページ一覧) {
                    ページリスト = ページリスト + string.Format(@"<a href=""{0}.html"">{1}</a>　",ページ.英名,ページ.ページ名) + "\r\n";
                }
            }
            else if(設定項目["ジャンプ配置"] == "縦並び") {
                foreach(var ページ in ページ一覧) {
                    ページリスト = ページリスト + string.Format(@"<a href=""{0}.html"">{1}</a><br>",ページ.英名,ページ.ページ名) + "\r\n";
                }
            }
            else {
                ページリスト = "<ul>\r\n";
                foreach(var ページ in ページ一覧) {
                    ページリスト = ページリスト + string.Format(@"<li><a href=""{0}.html"">{1}</a></li>",ページ.英名,ページ.ページ名) + "\r\n";
                }
                ページリスト += "</ul>";
            }
            return ページリスト;
        }
        /// <summary>
        /// html生成
        /// </summary>
        private void ページ出力(List<ページ一覧> ページ一覧,string ページリスト) {
            string path;
            string 英名;
            foreach(var 出力 in ページ一覧) {
                英名 = 出力.英名.Replace(" ","_");
                string 結果 = 出力.HTML.Replace("{ページリスト}",ページリスト);
                if(設定項目["HTML出力パス"] == "") {
                    Directory.CreateDirectory("HTML出力");
                    path = string.Format(@"HTML出力/{0}.html",英名);
                }
                else {
                    path = string.Format(@"{0}/{1}.html",設定項目["HTML出力パス"],英名);
                }
                StreamWriter write = new StreamWriter(path,
                    false,
                    Encoding.GetEncoding("UTF-8"));
                write.Write(結果);
                write.Close();
            }
        }

        /// <summary>
        /// ファイル名修正初期化
        /// </summary>
        void 修正一覧初期化() {
            // Binds a concrete List<修正用語>, because later handlers cast ItemsSource back to that
            // type with as.
            List<修正用語> items = new List<修正用語>();
            ファイル名修正_dg.ItemsSource = items;
        }

        /// <summary>
        /// 修正一覧取込
        /// </summary>
        private void 修正一覧取込(object sender,RoutedEventArgs e) {
            // Uses the WinForms file dialog, so only the chosen path passes back into the WPF
            // window.
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "XMLファイル(*.xml)|*.xml";
            //ダイアログのタイトル
            ofd.Title = "開くファイルを設定してください。";
            ofd.RestoreDirectory = true;
            System.Windows.Forms.DialogResult dr = ofd.ShowDialog();
            if(dr == System.Windows.Forms.DialogResult.OK) {
                SE修正一覧取込(ofd.FileName);
                MessageBox.Show("SE修正一覧取り込みが完了しました。");
            }
        }
        /// <summary>
        /// Reads each child of the SE修正一覧出力 root as a rename pair, whatever the child's element
        /// name. This round-trips with SE修正一覧出力, which writes 修正用語 children. The grid is replaced
        /// wholesale, and the file's base name becomes the default export name.
        /// </summary>
        private void SE修正一覧取込(string path) {
            List<修正用語> items = new List<修正用語>();
            foreach(var x in XDocument.Load(path).Elements("SE修正一覧出力").Nodes().OfType<XElement>()) {
                items.Add(new 修正用語() {
                    修正前 = x.Element("修正前").Value,
                    矢印 = "→",
                    修正後 = x.Element("修正後").Value
                });
            }
            ファイル名修正_dg.ItemsSource = items;
            ファイル名_txtbox.Text = Path.GetFileNameWithoutExtension(path);
        }
        /// <summary>
        /// 修正実行
        /// </summary>
        private void 修正実行(object sender,RoutedEventArgs e) {
            if(System.Windows.Forms.MessageBox.Show("修正を実行しますか？","確認",System.Windows.Forms.MessageBoxButtons.OKCancel)
                        == System.Windows.Forms.DialogResult.OK) {
                修正実行開始();
            }
        }
        /// <summary>
        /// Performs each rename in grid order, then rebinds the grid to a new list that carries
        /// each row's result code. Rows whose 修正前 contains * are treated as wildcard patterns, and
        /// the others as single file names.
        /// </summary>
        private void 修正実行開始() {
            List<修正用語> items = ファイル名修正_dg.ItemsSource as List<修正用語>;
            // Relies on the grid source always being a List<修正用語>, which the initializer and the
            // import both ensure.
            if(items.Count != 0) {
                string 格納パス = SE格納パス();
                List<修正用語> added = new List<修正用語>();
                string 判定;
                foreach(修正用語 contents in items) {
                    判定 = "";
                    if(contents.修正前.Contains("*")) {
                        判定 = ワイルド修正(格納パス,contents);
                    }
                    else {
                        判定 = 単体修正(格納パス,contents);
                    }
                    added.Add(new 修正用語 {
                        判定 = 判定,
                        修正前 = contents.修正前,
                        矢印 = "→",
                        修正後 = contents.修正後
                    });
                }
                ファイル名修正_dg.ItemsSource = added;
            }
            else {
                MessageBox.Show("修正リストが空白です。");
            }
        }
        /// <summary>
        /// Renames every file matching the 修正前 wildcard by replacing a fixed part of its name.
        /// Files whose new name already exists go to ※未処理 under the new name instead. The result is
        /// the number of normal moves, prefixed with "!" when any file was diverted.
        /// </summary>
        private string ワイルド修正(string 格納パス,修正用語 content) {
            string path;
            string before;
            string after;
            string 移動先;
            string before_genre;
            string after_genre;
            int move = 0;
            bool 重複あり = false;
            if(設定項目["ジャンル分け"] == "あり") {
                // With genre folders on, both patterns must start with a 【genre】 part. The source
                // folder comes from 修正前, and the destination folder comes from 修正後.
                before_genre = ジャンル名(content.修正前);
                after_genre = ジャンル名(content.修正後);
                path = string.Format(@"{0}\{1}",格納パス,before_genre);
            }
            else {
                before_genre = "";
                after_genre = "";
                path = 格納パス;
            }
            if(Directory.Exists(path)) {
                foreach(var @file in Directory.EnumerateFiles(path,content.修正前)) {
                    // The replaced text runs from the second character up to the *. For example,
                    // "【猫】*" becomes "猫】", and "【犬】*" becomes "犬】". The opening bracket is
                    // therefore kept and the genre part is swapped.
                    before = content.修正前.Substring(1,content.修正前.IndexOf("*") - 1);
                    after = content.修正後.Substring(1,content.修正後.IndexOf("*") - 1);
                    if(設定項目["ジャンル分け"] == "あり") {
                        移動先 = string.Format(@"{0}\{1}\{2}",格納パス,after_genre,Path.GetFileName(@file).Replace(before,after));
                        Directory.CreateDirectory(string.Format(@"{0}\{1}",格納パス,after_genre));
                    }
                    else {
                        移動先 = string.Format(@"{0}\{1}",格納パス,Path.GetFileName(@file).Replace(before,after));
                    }
                    string 未処理移動先 = string.Format(@"{0}\※未処理\{1}",格納パス,Path.GetFileName(@file).Replace(before,after));
                    if(!File.Exists(移動先)) {
                        File.Move(@file,移動先);
                        move++;
                    }
                    else {
                        File.Move(@file,未処理移動先);
                        重複あり = true;
                    }
                }
            }
            string 結果;
            if(重複あり) {
                結果 = string.Format("!{0}件",move);
            }
            else {
                結果 = string.Format("{0}件",move);
            }
            return 結果;
        }
        /// <summary>
        /// Renames one exact file. The result is "○" when it moved, "△" when the target existed and
        /// the file went to ※未処理 under the new name, and "×" when the source file was not found.
        /// </summary>
        private string 単体修正(string 格納パス,修正用語 content) {
            string before;
            string after;
            string before_genre;
            string after_genre;
            string mkdir;
            if(設定項目["ジャンル分け"] == "あり") {
                before_genre = ジャンル名(content.修正前);
                after_genre = ジャンル名(content.修正後);
                before = string.Format(@"{0}\{1}\{2}",格納パス,before_genre,content.修正前);
                after = string.Format(@"{0}\{1}\{2}",格納パス,after_genre,content.修正後);
                mkdir = string.Format(@"{0}\{1}",格納パス,after_genre);
            }
            else {
                before = string.Format(@"{0}\{1}",格納パス,content.修正前);
                after = string.Format(@"{0}\{1}",格納パス,content.修正後);
                mkdir = "";
            }
            string others = string.Format(@"{0}\※未処理\{1}",格納パス,content.修正後);
            if(File.Exists(before)) {
                if(設定項目["ジャンル分け"] == "あり") {
                    // The destination genre folder is created only once the source is confirmed to
                    // exist, so a failed lookup leaves no empty folder behind.
                    Directory.CreateDirectory(mkdir);
                }
                if(!File.Exists(after)) {
                    File.Move(before,after);
                    return "○";
                }
                else {
                    File.Move(before,others);
                    return "△";
                }
            }
            else {
                return "×";
            }
        }

        /// <summary>
        /// 修正一覧出力
        /// </summary>
        private void 修正一覧出力(object sender,RoutedEventArgs e) {
            // Export needs a base name, because the file is saved as <name>.xml in the chosen
            // folder.
            if(ファイル名_txtbox.Text != "") {
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                fbd.Description = "SE名修正一覧を出力する場所を\r\n選択してください。";
                System.Windows.Forms.DialogResult dr = fbd.ShowDialog();
                if(dr == System.Windows.Forms.DialogResult.OK) {
                    SE修正一覧出力(fbd.SelectedPath);
                }
            }
            else {
                MessageBox.Show("ファイル名を指定してください。");
            }
        }
        /// <summary>
        /// Saves only the before and after names from the current grid, dropping result codes and
        /// arrows, so the file can be imported again. An existing file is overwritten only after
        /// the user confirms.
        /// </summary>
        private void SE修正一覧出力(string path) {
            List<修正用語> items = ファイル名修正_dg.ItemsSource as List<修正用語>;
            XDocument doc = new XDocument(
                new XDeclaration("1.0","UTF-8",null),
                new XElement("SE修正一覧出力"));
            foreach(修正用語 item in items) {
                doc.Element("SE修正一覧出力").Add(
                                            new XElement("修正用語",
                                            new XElement("修正前",item.修正前),
                                            new XElement("修正後",item.修正後)
                                            ));
            }
            path = string.Format(@"{0}\{1}.xml",path,ファイル名_txtbox.Text);

            if(!File.Exists(path)) {
                doc.Save(path);
                MessageBox.Show("SE修正一覧出力が完了しました。");
            }
            else if(System.Windows.Forms.MessageBox.Show(
                "同一ファイル名が存在します。\r\n上書き保存しますか？",
                "確認",
                System.Windows.Forms.MessageBoxButtons.OKCancel)
                        == System.Windows.Forms.DialogResult.OK) {
                doc.Save(path);
                MessageBox.Show("SE修正一覧出力が完了しました。");
            }
        }

        /// <summary>
        /// ファイル名生成
        /// </summary>
        private void ファイル名生成(object sender,RoutedEventArgs e) {
            // The default export name is a fixed prefix plus today's date as yyyyMMdd.
            string 日付 = DateTime.Now.ToString("yyyyMMdd");
            ファイル名_txtbox.Text = "SEファイル名修正_" + 日付;
        }

        /// <summary>
        /// 重複チェック開始
        /// </summary>
        private void 重複チェック開始(object sender,RoutedEventArgs e) {
            // Checks the words of the WAV files in ※チェック用 against every word already in the store.
            // It moves each file into チェック完, renaming it with a [n] suffix when the word is taken.
            // The run is refused while チェック完 still holds WAV files, which keeps the results of
            // separate runs apart.
            string 格納パス = SE格納パス();
            if(File.Exists("Config/Config.xml")) {
                if(Directory.Exists(格納パス + @"/※チェック用") && Directory.EnumerateFiles(格納パス + @"/※チェック用","*.wav").Any()) {
                    if(!(Directory.Exists(格納パス + @"/※チェック用/チェック完")
                        && Directory.EnumerateFiles(格納パス + @"/※チェック用/チェック完","*.wav").Any())) {
                        string 移動先 = 格納パス + @"/※チェック用/チェック完/";
                        List<string> 単語リスト = 単語リスト作成(格納パス);
                        List<重複チェック> added = new List<重複チェック>();
                        Directory.CreateDirectory(格納パス + @"/※チェック用/チェック完");
                        string reading;
                        string 置換;
                        string 反応文字列;
                        string 単語置換;
                        foreach(string read in Directory.EnumerateFiles(格納パス + @"/※チェック用/","*.wav")) {
                            reading = Path.GetFileName(read);
                            反応文字列 = 単語抜出(read);
                            // The word's bracket style is passed on, so the suffix goes inside the
                            // closing bracket. For example, "【ねこ】" can become "【ねこ[2]】".
                            if(反応文字列.Contains("【")) {
                                単語置換 = 単語重複チェック(単語リスト,反応文字列,"【","】");
                            }
                            else if(反応文字列.Contains("≪")) {
                                単語置換 = 単語重複チェック(単語リスト,反応文字列,"≪","≫");
                            }
                            else {
                                単語置換 = 単語重複チェック(単語リスト,反応文字列,"","");
                            }
                            // An unchanged word means no conflict, so the file moves under its own
                            // name and the grid shows an empty 修正後.
                            if(反応文字列 == 単語置換) {
                                置換 = "";
                                File.Move(read,移動先 + reading);
                            }
                            else {
                                置換 = reading.Replace(string.Format(@"『{0}』",反応文字列),string.Format(@"『{0}』",単語置換));
                                File.Move(read,移動先 + 置換);
                            }
                            // The chosen word is added to the list so that later files in the same
                            // batch are also checked against it. Two copies of one word in a batch
                            // therefore get different numbers.
                            単語リスト.Add(単語置換);
                            added.Add(new 重複チェック {
                                修正前 = reading,
                                修正後 = 置換
                            });
                        }
                        重複チェック_dg.ItemsSource = added;
                        MessageBox.Show("重複チェックが完了しました。");
                    }
                    else {
                        MessageBox.Show("『※チェック用/チェック完』フォルダに音声ファイルがあるため、処理を開始できません。" + "\r\n"
                            + @"『チェック完』フォルダから音声ファイルを移動させてください。");
                    }
                }
                else {
                    MessageBox.Show(@"『※チェック用』フォルダに音声ファイルがありません。");
                }
            }
            else {
                MessageBox.Show("設定を確認してください。");
            }
        }
        /// <summary>
        /// Strips any existing [n] suffix and the surrounding brackets to get the bare word, then
        /// picks the first free numbered form. For example, with "ねこ" already in the list, the
        /// input "ねこ" gives "ねこ[2]", or "ねこ[3]" when "ねこ[2]" is also taken. If the bare form is
        /// free but the input carried [1], then [1] is kept.
        /// </summary>
        private string 単語重複チェック(List<string> 単語リスト,string 単語,string 記号A,string 記号B) {
            string 置換;
            bool 余り = false;
            // The > 0 test ignores a match at index 0, which is fine here because a word never
            // starts with its suffix.
            if(単語.IndexOf("[1]") > 0) {
                余り = true;
            }

            if(記号A == "") {
                if(単語.IndexOf("[") > 0) {
                    単語 = 単語.Substring(0,単語.IndexOf("["));
                }
            }
            else {
                if(単語.IndexOf("[") > 0) {
                    // A bracketed word starts with the opening symbol, so the bare word begins at
                    // index 1. For example, "【ねこ[1]】" gives "ねこ".
                    単語 = 単語.Substring(1,単語.IndexOf("[") - 1);
                }
                else {
                    // Without a suffix, the first and last characters are taken to be the bracket
                    // pair.
                    単語 = 単語.Substring(1,単語.Length - 2);
                }
            }
            置換 = 記号A + 単語 + 記号B;

            // A word is also treated as taken when its [1] form exists, so a new copy never reuses
            // the plain name next to a numbered one.
            if(単語リスト.Contains(置換) ||
                単語リスト.Contains(記号A + 単語 + @"[1]" + 記号B)) {
                置換 = 記号A + 単語 + @"[2]" + 記号B;
                int 番号 = 1;
                while(単語リスト.Contains(置換)) {
                    番号++;
                    置換 = 記号A + 単語 + @"[" + 番号 + @"]" + 記号B;
                }
            }
            else if(余り) {
                置換 = 記号A + 単語 + @"[1]" + 記号B;
            }
            return 置換;
        }

        /// <summary>
        /// Collects the word between 『』 from every WAV in the store, skipping folders whose names
        /// start with ※ when genre folders are on. Unlike the other scans, this one uses the *.wav
        /// pattern without the 【】『』 name check, so each file name must still contain 『 and 』.
        /// </summary>
        private List<string> 単語リスト作成(string 格納パス) {
            string reading;
            List<string> 単語リスト = new List<string>();
            if(設定項目["ジャンル分け"] == "あり") {
                foreach(var 個別ファイル in Directory.EnumerateDirectories(格納パス + @"/")) {
                    reading = Path.GetFileName(個別ファイル);
                    if(reading.Substring(0,1) != "※") {
                        foreach(var リード in Directory.EnumerateFiles(格納パス + @"/" + reading + @"/","*.wav")) {
                            単語リスト.Add(単語抜出(リード));
                        }
                    }
                }
            }
            else {
                foreach(var リード in Directory.EnumerateFiles(格納パス + @"/","*.wav")) {
                    単語リスト.Add(単語抜出(リード));
                }
            }
            return 単語リスト;
        }
        /// <summary>
        /// Same extraction as 反応文字抜出, but it takes a full path and strips the folder part first.
        /// </summary>
        private string 単語抜出(string ファイルパス) {
            string ファイル名 = Path.GetFileName(ファイルパス);
            int start = ファイル名.IndexOf("『");
            int end = ファイル名.IndexOf("』");
            return ファイル名.Substring(start + 1,end - start - 1);
        }


        /// <summary>
        /// Opens a fixed web address with the default handler, and the next two handlers do the
        /// same.
        /// </summary>
        private void コミュリンク(object sender,RoutedEventArgs e) {
            Process.Start("https://community.example/selist");
        }
        private void リストリンク(object sender,RoutedEventArgs e) {
            Process.Start("https://selist.example/selist_top.html");
        }
        private void Twitterリンク(object sender,RoutedEventArgs e) {
            Process.Start("https://social.example/selist_author");
        }
    }
}
