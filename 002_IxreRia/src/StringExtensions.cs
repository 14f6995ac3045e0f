/// <summary>
/// Looks up a key's translated text through Smart Localization's LanguageManager, and builds a
/// level's keyboard from its answer.
/// </summary>
public static class StringExtensions
{
    public static string Localize(this string key)
    {
        return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
    }

    const string Letters = "abcdefghijklmnopqrstuvwxyz";

    /// <summary>
    /// The answer's letters plus random letters, shuffled, n long. An answer longer than n keeps
    /// only its first n letters.
    /// </summary>
    public static string Keyboard(this string answer, int n)
    {
        System.Text.StringBuilder keys = new System.Text.StringBuilder(answer.Length > n ? answer.Substring(0, n) : answer);
        while (keys.Length < n)
        {
            keys.Append(Letters[UnityEngine.Random.Range(0, Letters.Length)]);
        }
        for (int i = keys.Length - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            char c = keys[i];
            keys[i] = keys[j];
            keys[j] = c;
        }
        return keys.ToString();
    }
}

/// <summary>Random ids made of digits and letters.</summary>
public static class RandomIdGenerator
{
    const string Base62 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

    public static string GetBase62(int length)
    {
        System.Text.StringBuilder id = new System.Text.StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            id.Append(Base62[UnityEngine.Random.Range(0, Base62.Length)]);
        }
        return id.ToString();
    }
}
