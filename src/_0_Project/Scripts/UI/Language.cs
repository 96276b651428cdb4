/*
 * Provides a static lookup of localized strings loaded from a Resources text file. The static
 * constructor loads LanguageLocation.英文 first, and GetValue returns the key itself when no entry
 * exists.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多语言
/// </summary>
public static class Language
{
  static Language()
  {
    Dict = new Dictionary<string, string>();
    SetLocation(LanguageLocation.英文);
  }

  public static void SetLocation(LanguageLocation location)
  {
    string filename = location.ToString().ToLower();
    TextAsset txt = Resources.Load<TextAsset>("Language/" + filename);
    // A missing file leaves the current table unchanged, since Clear runs only after a successful
    // load.
    if (txt == null)
    {
      Debug.LogError("cannot load location txt file=/Resources/Language/" + filename);
      return;
    }
    Dict.Clear();

    string[] loclist = txt.text.Split('\n');
    for (int i = 0; i < loclist.Length; i++)
    {
      if (string.IsNullOrEmpty(loclist[i]))
      {
        continue;
      }
      // Each line is key=value. Text after a second '=' is dropped, escapes such as \n are
      // unescaped, and a repeated key makes Dictionary.Add throw.
      string[] list = loclist[i].Split('=');
      Dict.Add(list[0], Regex.Unescape(list[1]));
    }
  }

  public static string GetValue(string key)
  {
    if (!Dict.ContainsKey(key))
    {
      return key;
    }
    return Dict[key];
  }

  static Dictionary<string, string> Dict;
}
