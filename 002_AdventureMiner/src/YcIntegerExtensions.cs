/*
 * Formats integers for display, either shortened with a K, M or B suffix or grouped with commas.
 */
using UnityEngine;
 
public static class YcIntegerExtensions {
    private static System.Globalization.CultureInfo ci =
        System.Globalization.CultureInfo.InvariantCulture;
    /// <summary>
    /// transform number to 'x.xB','x.xM' or 'x.xK'
    /// </summary>
    /// <param name="num">number value</param>
    /// <returns>'x.xB','x.xM' or 'x.xK'</returns>
    public static string ToStringWithSuffix(this int num) {
        // Negative numbers are formatted as their positive value with a leading minus sign.
        if (num < 0) {
            var number = num * -1;
            return "-" + number.ToStringWithSuffix();
        }
        if (num < 1000) return num.ToString();
        // The "0.#" format keeps at most one decimal and drops a zero one, so 1500 gives "1.5K"
        // and 1000 gives "1K"; invariant culture always uses a dot.
        if (num < 1000000) return (num / 1000f).ToString("0.#", ci) + "K";
        if (num < 1000000000) return (num / 1000000f).ToString("0.#", ci) + "M";
        return (num / 1000000000f).ToString("0.#", ci) + "B";
    }
 
    /// <summary>
    /// transform number to '1,000'
    /// </summary>
    /// <param name="num">number value</param>
    /// <returns>'1,000'</returns>
    public static string ToDisplay(this int num) {
        var str = num.ToString();
        var answer = "";
        var count = 0;
        // Walks digits right to left and adds a comma after every third one, unless it would
        // follow a minus sign, so -123456 gives "-123,456".
        for (var i = str.Length-1; i >= 0; i--) {
            count++;
            answer = str[i] + answer;
            if (count == 3 && i != 0 && str[i - 1] != '-') {
                answer = "," + answer;
                count = 0;
            }
        }
 
        return answer;
    }
}
