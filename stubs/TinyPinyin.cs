// Stands in for TinyPinyin, which can't be had here. Its table holds only the characters that
// Countries.json, the example and the tests use; another Chinese character throws KeyNotFoundException.
namespace TinyPinyin;

public static class PinyinHelper
{
    private static readonly Dictionary<char, string> Table = new()
    {
        ['中'] = "ZHONG", ['国'] = "GUO", ['日'] = "RI", ['本'] = "BEN", ['美'] = "MEI", ['法'] = "FA",
        ['北'] = "BEI", ['京'] = "JING", ['市'] = "SHI"
    };

    public static bool IsChinese(char c) => c is >= '\u4e00' and <= '\u9fff';

    public static string GetPinyin(string str, string separator)
        => string.Join(separator, str.Select(c => IsChinese(c) ? Table[c] : c.ToString()));
}
