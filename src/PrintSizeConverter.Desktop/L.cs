using System.Globalization;
using System.Resources;

namespace PrintSizeConverter.Desktop;

/// <summary>The interface texts in the chosen language, and that choice kept from one start to the next.</summary>
internal static class L
{
    private static readonly ResourceManager _strings = new("PrintSizeConverter.Desktop.Strings", typeof(L).Assembly);
    private static readonly string _choiceFile = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrintSizeConverter", "language.txt");

    public static readonly (string Code, string Native)[] Languages = [("en", "English"), ("fr", "Français")];

    /// <summary>The code in use: the saved choice, else the system's language where it is listed, else English.</summary>
    public static string Current { get; private set; } = Listed(Saved()) ?? Listed(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? "en";

    public static string T(string key, params object[] args)
    {
        // A missing key shows the key itself.
        string text = _strings.GetString(key, CultureInfo.GetCultureInfo(Current)) ?? key;
        // Arguments are formatted with the system culture, not the chosen language.
        return args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
    }

    /// <summary>Keeps the choice for the next window and the next start.</summary>
    public static void Save(string code)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_choiceFile)!);
        File.WriteAllText(_choiceFile, code);
        // Current changes only after the file is written. I/O errors propagate to the caller.
        Current = code;
    }

    private static string? Saved() => File.Exists(_choiceFile) ? File.ReadAllText(_choiceFile).Trim() : null;

    /// <summary>
    /// Array.Find returns a default tuple when nothing matches. Its Code is null, so the next
    /// fallback is used.
    /// </summary>
    private static string? Listed(string? code) => Array.Find(Languages, l => l.Code == code).Code;
}
