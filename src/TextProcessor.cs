/*
 * Keeps a static table that maps source strings to translations read from a gettext .po file, and
 * answers lookups with the translation or else the key itself. LoadLanguage has to run first:
 * until it fills the table, or after it is called with no name, GetText returns its input
 * unchanged. The parser collects msgid and msgstr lines plus quoted continuation lines, and stores
 * each pair when a line of any other kind ends the entry. Optional %s arguments are filled in
 * order after the lookup.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

public class TextProcessor : MonoBehaviour {
    private enum FillingState
    {
      NONE,
      KEY,
      VALUE
    };

    private static TextProcessor instance;
    private static Hashtable textTable;

    private static bool EnabledTextAppend;
    private static string fullpath;
    private static string defaultFileName = "default";

    private TextProcessor() {}

    private static TextProcessor Instance
    {
        get
        {
            // Lazily creates a GameObject carrying this component the first time it is asked for;
            // LoadLanguage triggers this.
            if (instance == null) {
                var defaultMgr = new GameObject ("Default TextProcessor");
                instance = (TextProcessor) defaultMgr.AddComponent (typeof(TextProcessor));
            }

            return instance;
        }
    }

    public static void LoadLanguage(string filename = null, bool enabledTextAppend = true) {
        GetInstance();
        EnabledTextAppend = enabledTextAppend;
        TextAsset langFile = null;
        string file = null;
        EnabledTextAppend = false;

        // A null name discards the table, so GetText falls back to returning keys.
        if (filename == null) {
            Debug.Log ("[TextManager] loading default language.");
            textTable = null;
            return;
        }

        // For example, "ru" becomes Languages/ru.po, loaded through Resources.Load as a TextAsset.
        string str = "Languages/" + filename + ".po";
        langFile = (TextAsset)Resources.Load(str, typeof(TextAsset));
        // A missing file is only logged and leaves the previously loaded table in place.
        if (langFile == null) {
            Debug.LogError ("[TextManager] " + str + " file not found.");
            file = null;
        } else {
            Debug.Log("[TextManager] loading: " + str);
            file = langFile.text;
        }

        if (file != null) {
            FillHashTable (file);
        }
    }

    public static string GetText(string key) {
        if (key != null && textTable != null) {
            if (textTable.ContainsKey (key)) {
                string value = (string)textTable [key];

                // An empty msgstr means untranslated, so the key itself is returned.
                if (value.Length > 0) {
                    key = value;
                }
            } else if (EnabledTextAppend) {
                AddKey (key);
            }
        }

        return key;
    }

    public static string GetText(string key, params string[] subs) {
        string text = GetText (key);
        return Substitute (text, subs);
    }

    /// <summary>
    /// Each pass fills the first %s with the next value. For example, "%s of %s" with "3" and "5"
    /// gives "3 of 5". Without a %s the value is dropped; braces in the text stay as they are.
    /// </summary>
    private static string Substitute(string original, string[] substituted) {

        if (substituted.Length > 0) {
            original = ReplaceFirst (original.Replace ("{", "{{").Replace ("}", "}}"), "%s", "{0}");
            original = string.Format (original, substituted [0]);
            List<string> subs = new List<string> (substituted);
            subs.RemoveAt (0);
            substituted = subs.ToArray ();

            // Recurses once per argument, consuming the values from the front until none remain.
            return Substitute(original, substituted);
        } else {
            return original;
        }
    }

    /// <summary>
    /// Splices replace in at the first occurrence only, so "a%sb%s" becomes "a{0}b%s"; text without
    /// search comes back unchanged.
    /// </summary>
    private static string ReplaceFirst(string text, string search, string replace) {
        int pos = text.IndexOf (search);

        if (pos < 0) {
            return text;
        }

        return text.Substring (0, pos) + replace + text.Substring (pos + search.Length);
    }

    private static TextProcessor GetInstance() {
        return Instance;
    }

    private static void FillHashTable(string text) {
        if (textTable == null) {
            textTable = new Hashtable ();
        }

        // Clearing first makes each load replace, rather than merge with, the previous language.
        textTable.Clear ();

        using (var sr = new StringReader (text)) {
            ExtractKeyValue (sr);
        }
    }

    private static void ExtractKeyValue(StringReader reader) {
        FillingState fillState = FillingState.NONE;
        string key = string.Empty;
        string value = string.Empty;

        string str;

        while ((str = reader.ReadLine ()) != null) {
            if (str.StartsWith ("msgid \"")) {
                // Drops the 7-character prefix and the closing quote, assuming the line ends in a
                // quote; for example, msgid "Hi" yields Hi.
                key = str.Substring (7, (str.Length - 8));
                fillState = FillingState.KEY;
            } else if (str.StartsWith ("msgstr \"")) {
                value = str.Substring (8, (str.Length - 9));
                fillState = FillingState.VALUE;
            } else if (str.StartsWith ("\"")) {
                switch (fillState) {
                case FillingState.KEY:
                    // Continuation lines lose their first and last characters (the quotes) and are
                    // appended to whichever field was started last.
                    key = key + (str.Substring (1, (str.Length - 2)));
                    break;
                case FillingState.VALUE:
                    value = value + (str.Substring (1, (str.Length - 2)));
                    break;
                default:
                    break;
                }
            } else {
                // Any other line, such as a blank or a # comment, ends the entry: the pair is
                // stored and both strings are reset.
                fillState = FillingState.NONE;
                AddToHashTable (key, value);
                key = value = string.Empty;
            }
        }

        // Stores the final entry when the file ends without a trailing blank line.
        AddToHashTable (key, value);
    }

    private static void AddToHashTable(string key, string val) {
        // Empty keys are skipped, which drops the .po header entry. A msgid repeated within one
        // file makes Hashtable.Add throw.
        if (key != string.Empty) {
            // A literal backslash-n in the file becomes a real newline, so keys match strings that
            // contain line breaks.
            key = key.Replace ("\\n", "\n");
            val = val.Replace ("\\n", "\n");

            textTable.Add (key, val);
        }
    }

    /// <summary>
    /// Writes an empty entry for an unknown key to the file at fullpath, turning newlines back into
    /// \n. It then records the key with an empty value, so later lookups find it and it is appended
    /// only once.
    /// </summary>
    private static void AddKey(string key) {
        Debug.Log ("[TextProcessor] Appended key " + key);

        using (StreamWriter sw = File.AppendText(fullpath)) {
            string k = key.Replace ("\n", "\\n");
            k = string.Format ("msgid \"{0}\"", k);

            sw.WriteLine ("\n");
            sw.WriteLine (k);
            sw.WriteLine ("msgstr \"\"\n");
        }

        AddToHashTable (key, string.Empty);
    }
}
