/*
 * Holds a file name together with a stream of that file's content.
 */
namespace minoNia.Web.Tools
{
    public class Attachments
    {
        private string _FileName;
        private System.IO.Stream _FileContent;

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        public System.IO.Stream FileContent
        {
            get { return _FileContent; }
            // Stores the given stream reference without checks, so null is accepted and the stream
            // is not copied.
            set { _FileContent = value; }
        }
    }
}
