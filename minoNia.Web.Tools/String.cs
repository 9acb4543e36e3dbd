using System.Globalization;
using System.Text;

namespace minoNia.Text
{
    public class String
    {
        /// <summary>
        /// Troca as letras acentuadas pela letra simples, e.g. "Relatório de exportação.pdf"
        /// becomes "Relatorio de exportacao.pdf"; other characters stay.
        /// </summary>
        /// <param name="text">Texto a ser limpo</param>
        public static string ReplaceSpecialASCIICharacter(string text)
        {
            var result = new StringBuilder();

            foreach (char c in text.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    result.Append(c);

            return result.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
