/*
 * Loads a banned-word list from the "filter" language asset and checks or masks text against it.
 * Masking replaces each occurrence with asterisks of the same length, so string positions do not
 * move. The string-returning FilterWords leaves text alone strictly between the first "[url=" and
 * the next "]".
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class FilterManager
{

    private static List<string> mFilterWords = new List<string>();

    public static void Init(Action completeCallback)
	{
        // The completion callback runs whether or not the asset loaded.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.LanguagePath, "filter"), false, (VarStore store) =>
        {
            TextAsset text = store[0] as TextAsset;

            if (text != null)
            {
                ParseWords(text.text);
            }
            else
            {
                LogSystem.LogWarning("Config error , not found filter!");
            }

            ResourceManager.UnloadAsset(store);
            if (completeCallback != null) completeCallback();
        }, null);
	}

    private static void ParseWords(string strContent)
	{
	    mFilterWords.Clear();
        // Only CRLF splits lines, and empty lines are dropped, so each remaining line is one
        // banned word.
        string[] lines = strContent.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            mFilterWords.Add(lines[i]);
        }
    }

    public static bool IsContainFilterWords(string strWord)
    {
        if (strWord == null)
        {
            // A null input counts as containing a banned word.
            return true;
        }
        for (int i = 0, count = mFilterWords.Count; i < count; i++)
        {
            if (strWord.Contains(mFilterWords[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ¹ýÂËÉÌÒµÅäÖÃµÄ¹Ø¼ü×Ö
    /// </summary>
    public static bool FilterWords(ref string strWord)
    {
        // Masks every occurrence, including text inside url tags, and reports whether anything
        // matched. Example: "abc" with banned "b" becomes "a*c" and returns true.
        bool comtenghiw = false;
        for (int i = 0, count = mFilterWords.Count; i < count; i++)
        {
            if (strWord.Contains(mFilterWords[i]))
            {
                string tempstr = new string('*',mFilterWords[i].Length);
                strWord=strWord.Replace(mFilterWords[i], tempstr);
                comtenghiw = true;
            }
        }
        return comtenghiw;
    }

    public static string FilterWords(string strWord)
    {
        int start = 0;
        int end = 0;
        bool isTitle = HasUrl(strWord, ref start, ref end);
        if (isTitle)
        {
            for (int i = 0, count = mFilterWords.Count; i < count; i++)
            {
                if (strWord.Contains(mFilterWords[i]))
                {
                    string tempstr = new string('*',mFilterWords[i].Length);
                    strWord = Replace(strWord, mFilterWords[i], tempstr, 0, start, end);
                }
            }
        }
        else
        {
            for (int i = 0, count = mFilterWords.Count; i < count; i++)
            {
                if (strWord.Contains(mFilterWords[i]))
                {
                    string tempstr = new string('*',mFilterWords[i].Length);
                    strWord = strWord.Replace(mFilterWords[i], tempstr);
                }
            }
        } 
        return strWord;
    }

    /// <summary>
    /// Searches for the next occurrence from startIndex and recurses until none is left. An
    /// occurrence strictly between start and end is skipped by moving one character on. Any other
    /// occurrence is masked in place, and the url bounds are looked up again before the next
    /// search.
    /// </summary>
    private static string Replace(string word, string replace, string title, int startIndex, int start, int end)
    {
        int index = word.IndexOf(replace, startIndex);
        if (index < 0) return word;

        if (index > start && index < end)
        {
            startIndex = index + 1;
        }
        else
        {
            startIndex = index;

            word = word.Remove(index, replace.Length);

            word = word.Insert(index, title);

            HasUrl(word, ref start, ref end);
        }
        return Replace(word, replace, title, startIndex, start, end);
    }

    private static bool HasUrl(string word, ref int start, ref int end)
    {
        // start is the index of "[url=" and end is the first "]" after its five characters. When
        // no "]" follows, end is -1, nothing counts as inside the tag, and every match is masked.
        int length = word.IndexOf("[url=");
        if (length != -1)
        {
            start = length;
            length += 5;
            end = word.IndexOf("]", length);
            return true;
        }
        else
        {
            return false;
        }
    }
}
