/*
 * Lets any string be passed through TextProcessor's lookup, optionally filling %s placeholders
 * with the given values.
 */
using UnityEngine;

public static class StringGetTextExtension {
    public static string Translate(this string str) {
        return TextProcessor.GetText(str);
    }

    public static string Translate(this string str, params string[] sub) {
        return TextProcessor.GetText(str, sub);
    }
}
