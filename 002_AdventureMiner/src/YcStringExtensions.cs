using UnityEngine;
 
public static class YcStringExtensions {
    /// <summary>
    /// Transform string to color (Not recommend)
    /// </summary>
    /// <param name="that"></param>
    public static Color ToColor(this string that) {
        // Expects the hex digits without a leading '#', which is added here.
        ColorUtility.TryParseHtmlString("#"+that, out var color);
        return color;
    }
    /// <summary>
    /// Transform text to capital style text
    /// </summary>
    /// <param name="that"></param>
    public static string ToCapitalize(this string that) {
        // Needs at least one character because of Substring(0, 1). For example, "hELLO" gives
        // "Hello".
        return that.Substring(0, 1).ToUpper() + that.Substring(1).ToLower();
    }
    /// <summary>
    /// Remove big text and combine as sentence
    /// </summary>
    /// <param name="that"></param>
    public static string AddSpacesToSentence(this string that)
    {
        if (string.IsNullOrEmpty(that))
            return that;

        // Split the sentence into words
        var words = that.Split(' ');

        for (int i = 0; i < words.Length; i++)
        {
            var word = words[i];
            
            // Skip words that start with two capital letters
            if (word.Length > 1 && char.IsUpper(word[0]) && char.IsUpper(word[1]))
                continue;

            var newWord = "";

            for (var j = 0; j < word.Length; j++)
            {
                // A space goes before a capital only when it is not the first letter and is
                // followed by lowercase or the end. For example, "maxHealthPoints" gives "max
                // Health Points".
                if (char.IsUpper(word[j]) && newWord.Length > 0 && (j+1 >= word.Length || !char.IsUpper(word[j+1])))
                    newWord += " " + word[j];
                else
                    newWord += word[j];
            }

            words[i] = newWord;
        }

        return string.Join(" ", words);
    }
 
    /// <summary>
    /// Remove big text and combine as sentence (Camel Case Letter)
    /// </summary>
    /// <param name="that"></param>
    public static string ToCamelCase(this string that)
    {
        if (string.IsNullOrEmpty(that))
            return that;

        // Split the sentence into words
        var words = that.Split(' ');

        for (var i = 0; i < words.Length; i++)
        {
            var word = words[i];
            
            // Check if the first letter is lowercase
            if (word.Length == 0 || !char.IsLower(word[0]))
                continue;

            var newWord = "";

            for (var j = 0; j < word.Length; j++)
            {
                // If the character is uppercase, append it without a space
                if (char.IsUpper(word[j]))
                    newWord += word[j];
                else
                {
                    // The first letter of the word becomes a capital, the others stay as they are
                    newWord += j == 0 ? char.ToUpper(word[j]) : word[j];
                }
            }

            words[i] = newWord;
        }

        return string.Join(" ", words);
    }
 

    public static string EnumToString(this string that) {
        // Spaces are inserted first, so the second pass works on separate words.
        return that.AddSpacesToSentence().ToCamelCase();
    }

}
