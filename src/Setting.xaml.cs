/*
 * Runs a settings window that loads the values kept in MainWindow.設定項目 and five XML files under
 * the relative Config folder into its controls and grids, and writes them all back when the user
 * confirms. The constructor fills every control once. 設定確認 checks the basic settings and marks bad
 * fields in pink, and 設定完了 and 適用 save only when it reports no error. 設定保存 copies the controls
 * into MainWindow.設定項目, calls MainWindow.設定書込, rewrites each XML file from the grids' lists and
 * then makes sure two work subfolders exist.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Linq;
using System.Xml.Linq;

namespace SEListMaker
{
    /// <summary>
    /// Setting.xaml の相互作用ロジック
    /// </summary>
    public partial class Setting : Window
    {
        public Setting()
        {
            InitializeComponent();

            // 設定読込 runs first so the basic-settings controls hold the stored values. The other
            // loaders each fill a single grid or text box and do not depend on one another.
            設定読込();
            タグ正規表現生成();
            NGワード生成();
            HTML作成生成();
            ページ設定生成();
            HTMLコード生成();
        }

        #region 初期読込関係
        private void 設定読込()
        {
            // Only the two known strings select a radio button. Any other stored value leaves both
            // unchecked, and 設定確認 then reports the audio-location group as an error until the user
            // picks one.
            if (MainWindow.設定項目["音声ファイル位置"] == "棒読みSOUNDフォルダ直下")
            {
                // Disabling the SE folder controls here does the same work as 棒読み直下ON, so the
                // controls start in the state that handler would give them.
                棒読みSOUNDフォルダ直下.IsChecked = true;
                SE格納フォルダパス_lbl.IsEnabled = false;
                SE格納フォルダパス_txtbox.IsEnabled = false;
                SE格納フォルダパス_btn.IsEnabled = false;
                ジャンル別フォルダ分け済み.IsEnabled = false;
            }
            else if(MainWindow.設定項目["音声ファイル位置"] == "任意の場所")
            {
                任意の場所.IsChecked = true;
            }
            SE格納フォルダパス_txtbox.Text = MainWindow.設定項目["SE格納パス"];
            if (MainWindow.設定項目["ジャンル分け"] == "あり")
            {
                ジャンル別フォルダ分け済み.IsChecked = true;
            }
            棒読みちゃんパス_txtbox.Text = MainWindow.設定項目["棒読み位置"];
            if (MainWindow.設定項目["応答用置換"] == "必要")
            {
                応答用必要.IsChecked = true;
            }
            else if (MainWindow.設定項目["応答用置換"] == "不要")
            {
                応答用不要.IsChecked = true;
            }
            if (MainWindow.設定項目["声色変更"] == "必要")
            {
                声色変更必要.IsChecked = true;
            }
            else if (MainWindow.設定項目["声色変更"] == "不要")
            {
                声色変更不要.IsChecked = true;
            }
            NG回避許可文字_txtbox.Text = MainWindow.設定項目["NG回避許可文字"];
            HTML出力パス_txtbox.Text = MainWindow.設定項目["HTML出力パス"];
            // The combo boxes receive the stored strings through Text, and 設定保存 reads them back
            // through Text, so the values round-trip as plain strings.
            ジャンプ文字列選択_cbox.Text = MainWindow.設定項目["ジャンプ文字列選択"];
            ページ間ジャンプ配置_cbox.Text = MainWindow.設定項目["ジャンプ配置"];
            ページ内ジャンプ配置_cbox.Text = MainWindow.設定項目["ページ内ジャンプ"];

        }

        #region タグ正規表現
        private void タグ正規表現生成()
        {
            // The list is assigned to the grid even when the file is missing, so the grid always
            // has a List to edit and 正規表現保存 can always cast ItemsSource back to it.
            List<タグ正規表現> タグ正規表現 = new List<タグ正規表現>();
            if (File.Exists("Config/TagRegex.xml"))
            {
                XDocument xdoc = XDocument.Load("Config/TagRegex.xml");
                // Every child node of the root becomes one row, and each row needs all four child
                // elements, because .Value is read from each of them directly.
                foreach (XElement xmlline in xdoc.Elements("タグ正規表現").Nodes())
                {
                    タグ正規表現.Add(new タグ正規表現
                    {
                        ファイル名 = xmlline.Element("ファイル名").Value,
                        優先度 = xmlline.Element("優先度").Value,
                        探索文字列 = xmlline.Element("探索文字列").Value,
                        正規表現 = xmlline.Element("正規表現").Value
                    });
                }
            }
            タグ正規表現_dg.ItemsSource = タグ正規表現;
        }
        #endregion

        #region NGワード回避
        private void リセット(object sender, RoutedEventArgs e)
        {
            // Restores a fixed default for the allowed-characters field. The text is a regex
            // alternation of single characters separated by "|", with "." and "/" escaped.
            NG回避許可文字_txtbox.Text = @"\.|＊|・|\/|？|☆|★";
        }


        private void NGワード生成()
        {
            List<NG回避> NG回避 = new List<NG回避>();
            List<別文字置換> 別文字置換 = new List<別文字置換>();

            if (File.Exists("Config/NGword.xml"))
            {
                XDocument xdoc = XDocument.Load("Config/NGword.xml");
                // The file holds two sections under one root, NG回避 and 別文字置換, and each section
                // fills its own grid. NGワード保存 writes the same two sections in the same order.
                foreach (XElement NGxmlline in xdoc.Elements("NGワード").Elements("NG回避").Nodes())
                {
                    NG回避.Add(new NG回避
                    {
                        NG単語 = NGxmlline.Element("NG単語").Value,
                        一文字目 = NGxmlline.Element("一文字目").Value,
                        二文字目 = NGxmlline.Element("二文字目").Value,
                        三文字目 = NGxmlline.Element("三文字目").Value,
                        四文字目 = NGxmlline.Element("四文字目").Value,
                        五文字目 = NGxmlline.Element("五文字目").Value,
                        探索文字列 = NGxmlline.Element("探索文字列").Value,
                        置き換え = NGxmlline.Element("置き換え").Value
                    });
                }
                foreach (XElement Betsuxmlline in xdoc.Elements("NGワード").Elements("別文字置換").Nodes())
                {
                    別文字置換.Add(new 別文字置換
                    {
                        NG単語 = Betsuxmlline.Element("NG単語").Value,
                        正規表現 = Betsuxmlline.Element("正規表現").Value,
                        探索文字列 = Betsuxmlline.Element("探索文字列").Value,
                        置き換え = Betsuxmlline.Element("置き換え").Value
                    });
                }
            }
            NG回避_dg.ItemsSource = NG回避;
            別文字置換_dg.ItemsSource = 別文字置換;
        }
        #endregion

        #region HTML作成
        private void HTML作成生成()
        {
            // The genre list from MainWindow decides which rows appear. XML entries for genres
            // that are not in it are dropped from the grid, and so from the file on the next save.
            List<string> ジャンル名一覧 = MainWindow.ジャンル一覧生成();
            List<HTML作成> HTML作成 = new List<HTML作成>();

            if (File.Exists("Config/HTML.xml"))
            {
                XDocument xdoc = XDocument.Load("Config/HTML.xml");
                foreach (XElement genrexmlline in xdoc.Elements("HTML作成").Nodes())
                {
                    // Each matching genre is removed from the list right after it is added, so a
                    // second XML entry with the same ジャンル名 fails Contains and is skipped. For
                    // example, with genres [A, B] and XML entries A, A, C, the grid gets one A row
                    // from the XML, C is dropped, and B is left for the default loop.
                    if (ジャンル名一覧.Contains(genrexmlline.Element("ジャンル名").Value))
                    {

                        HTML作成.Add(new HTML作成
                        {
                            ジャンル名 = genrexmlline.Element("ジャンル名").Value,
                            英名 = genrexmlline.Element("英名").Value,
                            順序 = genrexmlline.Element("順序").Value,
                            ページ = genrexmlline.Element("ページ").Value,
                            列数 = genrexmlline.Element("列数").Value,
                            キャラ名 = Convert.ToBoolean(genrexmlline.Element("キャラ名").Value),
                            テキストA = genrexmlline.Element("テキストA").Value,
                            テキストB = genrexmlline.Element("テキストB").Value,
                            テキストC = genrexmlline.Element("テキストC").Value,
                        });
                        ジャンル名一覧.Remove(genrexmlline.Element("ジャンル名").Value);
                    }
                }
            }
            // Genres with no XML entry get a row holding only the name, with キャラ名 on. The other
            // string fields stay null, and saving writes them as empty elements that read back as
            // "".
            foreach (string ジャンル名 in ジャンル名一覧)
            {
                HTML作成.Add(new HTML作成
                {
                    ジャンル名 = ジャンル名,
                    キャラ名 = true
                });
            }

            HTML作成_dg.ItemsSource = HTML作成;
        }
        #endregion

        #region ページ設定
        private void ページ設定生成()
        {
            List<ページ設定> ページ設定 = new List<ページ設定>();
            if (File.Exists("Config/HTMLpage.xml"))
            {
                XDocument xdoc = XDocument.Load("Config/HTMLpage.xml");
                foreach (XElement xmlline in xdoc.Elements("ページ設定").Nodes())
                {
                    ページ設定.Add(new ページ設定
                    {
                        ページ名 = xmlline.Element("ページ名").Value,
                        英名 = xmlline.Element("英名").Value,
                        テキストA = xmlline.Element("テキストA").Value,
                        テキストB = xmlline.Element("テキストB").Value,
                        テキストC = xmlline.Element("テキストC").Value
                    });
                }
            }
            ページ設定_dg.ItemsSource = ページ設定;
        }
        #endregion

        #region HTMLコード
        private void HTMLコード生成()
        {
            if (File.Exists("Config/HTMLcode.xml"))
            {
                XDocument xdoc = XDocument.Load("Config/HTMLcode.xml");
                // Only the first コード element under the HTMLコード root is read. HTMLコード保存 writes
                // exactly one such element.
                XElement コードElement = xdoc.Element("HTMLコード").Element("コード");
                HTMLTopページ_txtbox.Text = コードElement.Element("Topページ").Value;
                HTML各ページ_txtbox.Text = コードElement.Element("各ページ").Value;
                HTML各ジャンル_txtbox.Text = コードElement.Element("各ジャンル").Value;
            }
        }
        #endregion


        #endregion

        #region 基本設定
        /// <summary>
        /// Picking the SOUND-folder option greys out the custom SE folder path and the
        /// genre-subfolder flag, because those apply only to the 任意の場所 option.
        /// </summary>
        private void 棒読み直下ON(object sender, RoutedEventArgs e)
        {
            SE格納フォルダパス_lbl.IsEnabled = false;
            SE格納フォルダパス_txtbox.IsEnabled = false;
            SE格納フォルダパス_btn.IsEnabled = false;
            ジャンル別フォルダ分け済み.IsEnabled = false;
        }

        private void 棒読み直下OFF(object sender, RoutedEventArgs e)
        {
            SE格納フォルダパス_lbl.IsEnabled = true;
            SE格納フォルダパス_txtbox.IsEnabled = true;
            SE格納フォルダパス_btn.IsEnabled = true;
            ジャンル別フォルダ分け済み.IsEnabled = true;
        }

        private void SE格納フォルダ選択(object sender, RoutedEventArgs e)
        {
            // A WinForms folder dialog is used from WPF. The text box changes only when the user
            // confirms with OK, and a cancelled dialog keeps the old path.
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "フォルダーを選択してください。";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SE格納フォルダパス_txtbox.Text = fbd.SelectedPath;
            }
        }

        private void 棒読みフォルダ選択(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "フォルダーを選択してください。";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                棒読みちゃんパス_txtbox.Text = fbd.SelectedPath;
            }
        }

        private void HTML出力フォルダ選択(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "フォルダーを選択してください。";
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                HTML出力パス_txtbox.Text = fbd.SelectedPath;
            }
        }
        #endregion

        #region 設定完了・キャンセル・適用
        private void 設定完了(object sender, RoutedEventArgs e)
        {
            // 設定確認 returns true when it finds an error, so the settings are saved and the window
            // closed only on false.
            if (設定確認() == false)
            {
                設定保存();
                Close();
            }
            else
            {
                MessageBox.Show("基本設定で未設定もしくはエラーがあります。\r\n基本設定を確認してください。");
            }
        }

        private void キャンセル(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Same check and save as 設定完了, but the window stays open so the user can keep editing.
        /// </summary>
        private void 適用(object sender, RoutedEventArgs e)
        {
            if (設定確認() == false)
            {
                設定保存();
            }
            else
            {
                MessageBox.Show("基本設定で未設定もしくはエラーがあります。\r\n基本設定を確認してください。");
            }
        }


        /// <summary>
        /// Returns true if any check fails. Every check first resets its control to white, so
        /// highlights from an earlier failed run clear once the field is fixed. The method also
        /// trims one trailing backslash from the three path boxes, so "C:\SE\" is saved as "C:\SE".
        /// </summary>
        private bool 設定確認()
        {
            bool エラー判定 = false;
            SolidColorBrush 通常時ブラシ = new SolidColorBrush(Colors.White);
            SolidColorBrush エラー時ブラシ = new SolidColorBrush(Colors.LightPink);

            // When the SOUND-folder option is chosen, the SE folder path is not checked. Any
            // earlier path error marking is cleared here, because the path check below runs only
            // for 任意の場所.
            if (棒読みSOUNDフォルダ直下.IsChecked == true)
            {
                音声ファイル位置.Background = 通常時ブラシ;
                ファイルパスエラー.Visibility = Visibility.Hidden;
                SE格納フォルダパス_txtbox.Background = 通常時ブラシ;
            }
            else if (任意の場所.IsChecked == true)
            {
                音声ファイル位置.Background = 通常時ブラシ;
            }
            else
            {
                音声ファイル位置.Background = エラー時ブラシ;
                エラー判定 = true;
            }

            if (任意の場所.IsChecked == true)
            {
                // The empty-string test comes before Substring because Length - 1 would be -1 on
                // an empty box. Only one trailing backslash is removed, so "C:\SE\\" becomes
                // "C:\SE\".
                if (SE格納フォルダパス_txtbox.Text != "" && SE格納フォルダパス_txtbox.Text.Substring(SE格納フォルダパス_txtbox.Text.Length - 1, 1) == @"\")
                {
                    SE格納フォルダパス_txtbox.Text = SE格納フォルダパス_txtbox.Text.Substring(0, SE格納フォルダパス_txtbox.Text.Length - 1);
                }
                // An empty path fails Directory.Exists, so choosing 任意の場所 with no folder entered
                // counts as an error.
                if (Directory.Exists(SE格納フォルダパス_txtbox.Text))
                {
                    ファイルパスエラー.Visibility = Visibility.Hidden;
                    SE格納フォルダパス_txtbox.Background = 通常時ブラシ;
                }
                else
                {
                    ファイルパスエラー.Visibility = Visibility.Visible;
                    SE格納フォルダパス_txtbox.Background = エラー時ブラシ;
                    エラー判定 = true;
                }
            }

            if (棒読みちゃんパス_txtbox.Text != "" && 棒読みちゃんパス_txtbox.Text.Substring(棒読みちゃんパス_txtbox.Text.Length - 1, 1) == @"\")
            {
                棒読みちゃんパス_txtbox.Text = 棒読みちゃんパス_txtbox.Text.Substring(0, 棒読みちゃんパス_txtbox.Text.Length - 1);
            }

            // The Bouyomi path is checked no matter which audio location is chosen, so an empty or
            // missing folder always blocks saving.
            if (Directory.Exists(棒読みちゃんパス_txtbox.Text))
            {
                棒読みパスエラー.Visibility = Visibility.Hidden;
                棒読みちゃんパス_txtbox.Background = 通常時ブラシ;
            }
            else
            {
                棒読みパスエラー.Visibility = Visibility.Visible;
                棒読みちゃんパス_txtbox.Background = エラー時ブラシ;
                エラー判定 = true;
            }

            if (応答用必要.IsChecked == true || 応答用不要.IsChecked == true)
            {
                応答.Background = 通常時ブラシ;
            }
            else
            {
                応答.Background = エラー時ブラシ;
                エラー判定 = true;
            }

            if (声色変更必要.IsChecked == true || 声色変更不要.IsChecked == true)
            {
                声色.Background = 通常時ブラシ;
            }
            else
            {
                声色.Background = エラー時ブラシ;
                エラー判定 = true;
            }
            // The HTML output path is only trimmed. Its existence is not checked, and it never
            // sets the error flag.
            if (HTML出力パス_txtbox.Text != "" && HTML出力パス_txtbox.Text.Substring(HTML出力パス_txtbox.Text.Length - 1, 1) == @"\")
            {
                HTML出力パス_txtbox.Text = HTML出力パス_txtbox.Text.Substring(0, HTML出力パス_txtbox.Text.Length - 1);
            }

            return エラー判定;
        }


        private void 設定保存()
        {
            // If neither radio button is checked, the stored 音声ファイル位置 keeps its old value. The
            // same holds for the two other radio pairs below. 設定確認 normally rules this case out
            // before saving.
            if (棒読みSOUNDフォルダ直下.IsChecked == true)
            {
                MainWindow.設定項目["音声ファイル位置"] = "棒読みSOUNDフォルダ直下";
            }
            else if (任意の場所.IsChecked == true)
            {
                MainWindow.設定項目["音声ファイル位置"] = "任意の場所";
            }

            MainWindow.設定項目["SE格納パス"] = SE格納フォルダパス_txtbox.Text;

            // The genre flag is always written, as "あり" or "なし", even when the checkbox is
            // disabled for the SOUND-folder option.
            if (ジャンル別フォルダ分け済み.IsChecked == true)
            {
                MainWindow.設定項目["ジャンル分け"] = "あり";
            }
            else
            {
                MainWindow.設定項目["ジャンル分け"] = "なし";
            }

            MainWindow.設定項目["棒読み位置"] = 棒読みちゃんパス_txtbox.Text;

            if (応答用必要.IsChecked == true)
            {
                MainWindow.設定項目["応答用置換"] = "必要";
            }
            else if (応答用不要.IsChecked == true)
            {
                MainWindow.設定項目["応答用置換"] = "不要";
            }

            if (声色変更必要.IsChecked == true)
            {
                MainWindow.設定項目["声色変更"] = "必要";
            }
            else if (声色変更不要.IsChecked == true)
            {
                MainWindow.設定項目["声色変更"] = "不要";
            }

            MainWindow.設定項目["NG回避許可文字"] = NG回避許可文字_txtbox.Text;
            MainWindow.設定項目["HTML出力パス"] = HTML出力パス_txtbox.Text;
            MainWindow.設定項目["ジャンプ文字列選択"] = ジャンプ文字列選択_cbox.Text;
            MainWindow.設定項目["ジャンプ配置"] = ページ間ジャンプ配置_cbox.Text;
            MainWindow.設定項目["ページ内ジャンプ"] = ページ内ジャンプ配置_cbox.Text;

            // The dictionary must be filled before 設定書込 runs, which is why the assignments above
            // come first. The XML writers that follow read only the grids and text boxes, so their
            // order among themselves does not matter.
            MainWindow.設定書込();
            正規表現保存();
            NGワード保存();
            HTML作成保存();
            ページ設定保存();
            HTMLコード保存();

            // The base folder comes from MainWindow.SE格納パス after the new settings are written, so
            // it reflects what was just saved. Each missing work subfolder is reported in a
            // message box and then created.
            string SE格納パス = MainWindow.SE格納パス();
            if (!Directory.Exists($@"{SE格納パス}\※未処理"))
            {
                MessageBox.Show($"{SE格納パス}に\r\n『※未処理』フォルダが存在しないため、\r\n『※未処理』フォルダを作成します。");
                // Creation joins with "/" while the check above uses "\". Windows accepts both
                // separators, so both refer to the same folder.
                Directory.CreateDirectory(SE格納パス + "/※未処理");
            }
            if (!Directory.Exists($@"{SE格納パス}\※チェック用"))
            {
                MessageBox.Show($"{SE格納パス}に\r\n『※チェック用』フォルダが存在しないため、\r\n『※チェック用』フォルダを作成します。");
                Directory.CreateDirectory($"{SE格納パス}/※チェック用");
            }

        }

        private void 正規表現保存()
        {
            // The cast relies on ItemsSource still being the List that タグ正規表現生成 assigned. The file
            // is rebuilt from that list each time, so rows removed from the list are gone from the
            // file.
            List<タグ正規表現> タグ正規表現 = (List<タグ正規表現>)タグ正規表現_dg.ItemsSource;

            var xdoc = new XDocument
            (
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("タグ正規表現")
            );

            foreach (タグ正規表現 maperxmldata in タグ正規表現)
            {
                xdoc.Element("タグ正規表現").Add
                (
                    new XElement("単語",
                        new XElement("ファイル名", maperxmldata.ファイル名),
                        new XElement("優先度", maperxmldata.優先度),
                        new XElement("探索文字列", maperxmldata.探索文字列),
                        new XElement("正規表現", maperxmldata.正規表現)
                    )
                );
            }

            // CreateDirectory does nothing if Config already exists. It makes sure Save has a
            // folder to write into on the first save.
            Directory.CreateDirectory("Config");
            xdoc.Save("Config/TagRegex.xml");
        }

        private void NGワード保存()
        {
            List<NG回避> NG回避 = (List<NG回避>)NG回避_dg.ItemsSource;
            List<別文字置換> 別文字置換 = (List<別文字置換>)別文字置換_dg.ItemsSource;

            var xdoc = new XDocument
            (
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("NGワード")
            );
            // Both lists are sorted by NG単語 with the default string comparer before writing, so
            // the file order can differ from the grid order. The grid's own lists are not
            // reordered.
            NG回避 = NG回避.OrderBy(x => x.NG単語).ToList();
            別文字置換 = 別文字置換.OrderBy(x => x.NG単語).ToList();

            // The section element has to exist before the loop, because each row is added through
            // Element("NG回避"), which would otherwise return null.
            xdoc.Element("NGワード").Add(new XElement("NG回避"));
            foreach (NG回避 NGmaperxmldata in NG回避)
            {
                xdoc.Element("NGワード").Element("NG回避").Add
                (
                    new XElement("単語",
                        new XElement("NG単語", NGmaperxmldata.NG単語),
                        new XElement("一文字目", NGmaperxmldata.一文字目),
                        new XElement("二文字目", NGmaperxmldata.二文字目),
                        new XElement("三文字目", NGmaperxmldata.三文字目),
                        new XElement("四文字目", NGmaperxmldata.四文字目),
                        new XElement("五文字目", NGmaperxmldata.五文字目),
                        new XElement("探索文字列", NGmaperxmldata.探索文字列),
                        new XElement("置き換え", NGmaperxmldata.置き換え)
                    )
                );

            }
            xdoc.Element("NGワード").Add(new XElement("別文字置換"));
            foreach (別文字置換 Betsumaperxmldata in 別文字置換)
            {
                xdoc.Element("NGワード").Element("別文字置換").Add
                (
                    new XElement("単語",
                        new XElement("NG単語", Betsumaperxmldata.NG単語),
                        new XElement("正規表現", Betsumaperxmldata.正規表現),
                        new XElement("探索文字列", Betsumaperxmldata.探索文字列),
                        new XElement("置き換え", Betsumaperxmldata.置き換え)
                    )
                );
            }

            Directory.CreateDirectory("Config");
            xdoc.Save("Config/NGword.xml");
        }

        private void HTML作成保存()
        {
            var xdoc = new XDocument
            (
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("HTML作成")
            );
            List<HTML作成> HTML作成 = (List<HTML作成>)HTML作成_dg.ItemsSource;
            // Rows are ordered by page number, then page text, then order number. Any text that is
            // not an integer sorts after all numbers as int.MaxValue. For example, pages "10", "2"
            // and "A" come out as 2, 10, A, while a plain string sort would put "10" before "2".
            // Rows with the same page are ordered by 順序 the same way.
            HTML作成 = HTML作成.OrderBy(x => int.TryParse(x.ページ, out int ページ番号) ? ページ番号 : int.MaxValue).ThenBy(x => x.ページ)
                .ThenBy(x => int.TryParse(x.順序, out int 順序番号) ? 順序番号 : int.MaxValue).ToList();

            foreach (HTML作成 maperxmldata in HTML作成)
            {
                xdoc.Element("HTML作成").Add
                (
                    new XElement("ジャンル",
                        new XElement("ジャンル名", maperxmldata.ジャンル名),
                        new XElement("英名", maperxmldata.英名),
                        new XElement("順序", maperxmldata.順序),
                        new XElement("ページ", maperxmldata.ページ),
                        new XElement("列数", maperxmldata.列数),
                        new XElement("キャラ名", maperxmldata.キャラ名.ToString()),
                        new XElement("テキストA", maperxmldata.テキストA),
                        new XElement("テキストB", maperxmldata.テキストB),
                        new XElement("テキストC", maperxmldata.テキストC)
                    )
                );
            }

            Directory.CreateDirectory("Config");
            xdoc.Save("Config/HTML.xml");
        }

        private void ページ設定保存()
        {
            var xdoc = new XDocument
            (
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("ページ設定")
            );
            // Unlike the NG and HTML lists, page rows are written in grid order with no sorting.
            List<ページ設定> ページ設定 = (List<ページ設定>)ページ設定_dg.ItemsSource;
            foreach (ページ設定 maperxmldata in ページ設定)
            {
                xdoc.Element("ページ設定").Add
                (
                    new XElement("ページ",
                        new XElement("ページ名", maperxmldata.ページ名),
                        new XElement("英名", maperxmldata.英名),
                        new XElement("テキストA", maperxmldata.テキストA),
                        new XElement("テキストB", maperxmldata.テキストB),
                        new XElement("テキストC", maperxmldata.テキストC)
                    )
                );
            }
            Directory.CreateDirectory("Config");
            xdoc.Save("Config/HTMLpage.xml");
        }

        private void HTMLコード保存()
        {
            var xdoc = new XDocument
            (
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("HTMLコード")
            );
            // One コード element holds all three template texts. The text box contents are stored as
            // element text, so any markup in them is escaped when saved and restored by .Value
            // when loaded.
            xdoc.Element("HTMLコード").Add
            (
                new XElement("コード",
                    new XElement("Topページ", HTMLTopページ_txtbox.Text),
                    new XElement("各ページ", HTML各ページ_txtbox.Text),
                    new XElement("各ジャンル", HTML各ジャンル_txtbox.Text)
                )
            );
            Directory.CreateDirectory("Config");
            xdoc.Save("Config/HTMLcode.xml");
        }
        #endregion
    }
}
