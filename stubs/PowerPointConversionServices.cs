// Stand-in for PowerPoint Conversion Services, which can't be had here: only the members the page
// calls. The conversion is handed on to LibreOffice.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.SharePoint;
using Stubs;

namespace Microsoft.Office.Server.PowerPoint.Conversion
{
    public class PdfRequest
    {
        private readonly Stream input;
        private readonly string extension;
        private readonly Stream output;

        public PdfRequest(Stream input, string extension, Stream output)
        {
            this.input = input;
            this.extension = extension;
            this.output = output;
        }

        public IAsyncResult BeginConvert(SPServiceContext context, AsyncCallback callback, object state)
        {
            return Task.Run(() => LibreOffice.Convert(input, "presentation" + extension, output, "pdf"));
        }

        // Waits until the conversion has finished; fails as the service would when it made no PDF.
        public void EndConvert(IAsyncResult result)
        {
            if (!((Task<bool>)result).Result)
            {
                throw new InvalidOperationException("The presentation could not be converted to PDF.");
            }
        }
    }
}
