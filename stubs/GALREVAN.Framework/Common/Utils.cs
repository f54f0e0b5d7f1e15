// A small working replacement of the maker's framework package, which no registry serves.
using System.Globalization;
using System.Text;

namespace GALREVAN.Framework.Common;

public static class Utils
{
    /// <summary>
    /// Strips the Vietnamese diacritics ("Hà Nội" becomes "Ha Noi", đ and Đ become d and D);
    /// null or blank text comes back as it came.
    /// </summary>
    public static string? RemoveVietnameseSign(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return text;
        }

        var unsigned = text.Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
            .ToArray();
        return new string(unsigned).Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormC);
    }
}
