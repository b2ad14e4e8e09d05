using System.Collections.Generic;
using System.IO;

namespace EvreVo
{
    /// <summary>
    /// One upload to the log server: form fields, and a file when UploadStream is set.
    /// </summary>
    public class UploadParameterType
    {
        public string Url = "";
        public Dictionary<string, string> PostParameters = new Dictionary<string, string>();
        public string FileNameValue = "";
        public Stream UploadStream = null;
        public int nRetry = 0;
    }
}
