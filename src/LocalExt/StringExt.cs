/*
 * String extension methods for parsing, file extensions and joining paths. Two text-fitting
 * helpers pick a Japanese or an English limit from LanguageChecker.IsJapanese: Kaigyou inserts
 * line breaks and Shouryaku truncates with an ellipsis.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using UnityEngine;

namespace LocalExt
{
    public static class StringExt
    {


        public static int ToInt(this string s)
        {
            // Throws on text that is not a plain integer, as int.Parse does.
            return int.Parse(s);
        }

        public static bool IsExt(this string s, string ext)
        {
            // Case-insensitive, and expects the extension without a dot: "A.PNG".IsExt("png") is
            // true.
            return s.ToLower().EndsWith("." + ext.ToLower());
        }

        public static string NameRemovedExt(this string s)
        {
            // Cuts at the last dot, so "a.b.txt" gives "a.b". Text without a dot is returned
            // unchanged.
            if (!s.Contains("."))
            {
                return s;
            }
            return s.Substring(0, s.LastIndexOf('.'));
        }
       
        public static string AddPath(this string s, string path)
        {
            // Reads the last character, so s must not be empty. "dir".AddPath("f") and
            // "dir/".AddPath("f") both give "dir/f".
            if (s[s.Length - 1] != '/')
            {
                s += "/";
            }
            return s + path;
        }
       
        public static string ReplaceExt(this string s, string newExt)
        {
            // newExt must not be empty; "img.png".ReplaceExt("jpg") gives "img.jpg".
            if (newExt[0] != '.')
            {
                newExt = "." + newExt;
            }
            return s.NameRemovedExt() + newExt;
        }

        public static string ToFileProtocol(this string s)
        {
            if (s.StartsWith("file://"))
            {
                return s;
            }
            else
            {
                return "file://" + s;
            }
        }

        public static string Kaigyou(this string msg, int lineJa, int lineEn)
        {
            if (LanguageChecker.IsJapanese)
            {
                // A counter starts at 1 and advances once per character. It restarts at 0 on a
                // character that matches the first character of Environment.NewLine. Whenever it
                // is a nonzero multiple of lineJa, a newline is inserted before the current
                // character. A negative limit skips wrapping, and a limit of 0 with a non-empty
                // message makes the modulo divide by zero.
                if (lineJa >= 0)
                {
                    int num = lineJa;             //1行当たりに収める文字数は、MAX何文字までか。

                    if (msg.Length > num)
                    {
                        System.Int32 cnt = 1;
                        for (int i = 0; i < msg.Length; i++)
                        {
                            //ここで\n記号を見つけたら一時的にカウントをゼロにします
                            if (Environment.NewLine[0] == msg[i])
                            {
                                cnt = 0;
                            }
                            if ((cnt != 0) && ((cnt % num) == 0))
                            {
                                msg = msg.Insert(i, Environment.NewLine);
                            }
                            cnt++;
                        }
                    }
                }
            }
            else
            {
                // cp is the last space reached, ct is where the current line starts, and i is the
                // next space. When the stretch from ct to i exceeds lineEn, the space at cp
                // becomes a newline. Example with a one-character newline and lineEn 10: "aaaa
                // bbbb cccc dddd" has spaces at 4, 9 and 14. At i = 14 the stretch is 14, which is
                // more than 10, so index 9 becomes a newline, giving "aaaa bbbb\ncccc dddd".
                if (lineEn >= 0)
                {
                    int num = lineEn;
                    if (msg.Length > num)
                    {
                        System.Int32 i = 0, pos = 0, ct = 0, cp = 0, ln = 0;
                        while (i != -1)
                        {
                            //次の行に分かち書きの位置を探し、新しい行の候補を挿入する
                            i = msg.IndexOf(' ', cp + 1);       //ここまできた「場所」を覚えておき、次のループでその場所から再開する
                            pos = msg.IndexOf(Environment.NewLine, cp + 1); //ここまできた「場所」を覚えておき、次のループでその場所から再開する
                            // A newline found before the next space restarts the line count just
                            // after it.
                            if (pos < i && pos != -1)
                            {
                                //強制改行が見つかった
                                System.Int32 pp = pos;
                                ln = 0;
                                i = pp;
                                cp = pp;
                                ct = cp + 1;
                            }
                            else
                            {
                                //強制改行なし
                                ln = i - ct;
                                if (ln > num && msg[cp] == ' ')
                                {
                                    msg = msg.Remove(cp, 1);
                                    msg = msg.Insert(cp, Environment.NewLine);
                                    ct = cp + 1;    //insert直後の位置から計算
                                }
                                if (i >= 0)
                                {
                                    cp = i;
                                }
                            }
                        }
                        //次の行にもし1行分の文字数を超える文字列があったら、分かち書きの位置に改行を挿入する
                        if (msg.Length - ct > num && msg[cp] == ' ')
                        {
                            msg = msg.Remove(cp, 1);
                            msg = msg.Insert(cp, Environment.NewLine);
                        }
                    }
                }
            }
            return msg;
        }


        public static string Shouryaku(this string msg, int lineJa, int lineEn)
        {

            System.Int32 num = 0;
            if (LanguageChecker.IsJapanese)
            {
                num = lineJa;
            }
            else
            {
                num = lineEn;
            }

            // Keeps the first num characters and appends an ellipsis, so "abcdef" with a limit of
            // 4 gives "abcd…", one character longer than the limit.
            if( msg.Length > num )
            {
                msg = msg.Substring(0, num);
                msg += "…";
            }
            return msg;
        }
    };

}
