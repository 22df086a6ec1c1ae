// Stand-in for UniClipboard, which reaches the device's clipboard: the clipboard is kept in memory.
public static class UniClipboard
{
    static string text = "";
    public static void SetText(string str) => text = str ?? "";
    public static string GetText() => text;
}
