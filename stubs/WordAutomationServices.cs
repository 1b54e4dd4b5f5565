// Stand-in for Word Automation Services, which can't be had here: only the members the page calls.
// The conversion is handed on to LibreOffice.
using System.IO;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Stubs;

namespace Microsoft.Office.Word.Server.Service
{
    public class WordServiceApplicationProxy : SPServiceApplicationProxy
    {
    }
}

namespace Microsoft.Office.Word.Server.Conversions
{
    public enum SaveFormat
    {
        PDF
    }

    public class ConversionJobSettings
    {
        public bool UpdateFields { get; set; }
        public SaveFormat OutputFormat { get; set; }
    }

    public class ConversionItemInfo
    {
        public bool Succeeded { get; set; }
    }

    public class SyncConverter
    {
        public SyncConverter(Service.WordServiceApplicationProxy proxy)
        {
        }

        public SPUserToken UserToken { get; set; }
        public ConversionJobSettings Settings { get; } = new ConversionJobSettings();

        /// <summary>
        /// This stub ignores UpdateFields, the proxy and UserToken, which the real service uses;
        /// only OutputFormat reaches LibreOffice.
        /// </summary>
        public ConversionItemInfo Convert(Stream input, Stream output)
        {
            var format = Settings.OutputFormat.ToString().ToLowerInvariant();
            return new ConversionItemInfo { Succeeded = LibreOffice.Convert(input, "document", output, format) };
        }
    }
}
