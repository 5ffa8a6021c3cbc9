/*
 * Plain data holders with public get/set auto-properties and no methods, so they carry values but
 * do no work themselves. Every property is a string that starts as null, except HTML作成.キャラ名, a
 * Boolean that starts false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace SEListMaker
{
    /// <summary>
    /// Nothing here checks the values, so empty or null strings are kept as given.
    /// </summary>
    public class SElist
    {
        // 属性(プロパティ)でデータを定義
        public string 単語 { get; set; }
        public string 優先 { get; set; }
        public string 種類 { get; set; }
        public string 探索 { get; set; }
        public string 置換 { get; set; }
    }
    public class TagRegex
    {
        public string 優先 { get; set; }
        public string 探索 { get; set; }
        public string 正規表現 { get; set; }
        public string 置換 { get; set; }
    }
    /// <summary>
    /// Unlike TagRegex, it has ファイル名 and a 優先度 field and no 置換 field.
    /// </summary>
    public class タグ正規表現
    {
        public string ファイル名 { get; set; }
        public string 優先度 { get; set; }
        public string 探索文字列 { get; set; }
        public string 正規表現 { get; set; }
    }
    /// <summary>
    /// The five per-character fields are stored separately from NG単語; nothing here ties them to
    /// that word or to its length.
    /// </summary>
    public class NG回避
    {
        public string NG単語 { get; set; }
        public string 一文字目 { get; set; }
        public string 二文字目 { get; set; }
        public string 三文字目 { get; set; }
        public string 四文字目 { get; set; }
        public string 五文字目 { get; set; }
        public string 探索文字列 { get; set; }
        public string 置き換え { get; set; }
    }
    public class 別文字置換
    {
        public string NG単語 { get; set; }
        public string 正規表現 { get; set; }
        public string 探索文字列 { get; set; }
        public string 置き換え { get; set; }
    }
    public class 修正用語
    {
        public string 判定 { get; set; }
        public string 修正前 { get; set; }
        public string 矢印 { get; set; }
        public string 修正後 { get; set; }
    }
    /// <summary>
    /// Holds only the before and after pair, without the 判定 and 矢印 fields of 修正用語.
    /// </summary>
    public class 重複チェック
    {
        public string 修正前 { get; set; }
        public string 修正後 { get; set; }
    }
    public class HTML作成
    {
        public string ジャンル名 { get; set; }
        public string 英名 { get; set; }
        public string 順序 { get; set; }
        public string ページ { get; set; }
        public string 列数 { get; set; }
        /// <summary>
        /// Unlike the other settings, this is a Boolean.
        /// </summary>
        public Boolean キャラ名 { get; set; }
        public string テキストA { get; set; }

        public string テキストB { get; set; }

        public string テキストC { get; set; }
    }

    public class ページ設定
    {
        public string ページ名 { get; set; }
        public string 英名 { get; set; }
        public string テキストA { get; set; }

        public string テキストB { get; set; }

        public string テキストC { get; set; }
    }

    public class 単語リスト
    {
        public string キャラ名 { get; set; }
        public string コメント { get; set; }
        public string 頭文字 { get; set; }
    }
    /// <summary>
    /// The HTML is held as one plain string.
    /// </summary>
    public class ページ一覧
    {
        public string ページ名 { get; set; }
        public string 英名 { get; set; }
        public string HTML { get; set; }
    }



}
