namespace minoNia.Net
{
    public class Mime
    {
        /// <summary>
        /// Tipo MIME pela extensao do arquivo, e.g. "text/html" for "Anexo.htm" and
        /// "application/octet-stream" for an unknown extension.
        /// </summary>
        /// <param name="fileName">Nome do arquivo</param>
        public static string GetType(string fileName)
        {
            return System.Web.MimeMapping.GetMimeMapping(fileName);
        }
    }
}
