/*
 * Serves a PDF version of a SharePoint list item's Word or PowerPoint file as a download.
 * Page_Load reads ListId and ItemId from the query string and resolves the item's file in the
 * current web. It picks a converter by file extension and passes the resulting bytes to
 * WriteFileToHttpResponse. A missing or unparsable parameter, a missing file, an unsupported
 * extension or a null conversion result ends the method without writing a response.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.Office.Server.PowerPoint.Conversion;
using Microsoft.Office.Word.Server.Conversions;

namespace PdfConversion.Layouts.PdfConversion
{
    public class Convert : LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var strListId = Request.QueryString["ListId"];
            var strItemId = Request.QueryString["ItemId"];

            // Both parameters must be present, and each later check also returns without output.
            if (string.IsNullOrEmpty(strListId) || string.IsNullOrEmpty(strItemId))
            {
                return;
            }

            Guid listGuid = Guid.Empty;
            int itemId = 0;

            if (!Guid.TryParse(strListId, out listGuid) || !int.TryParse(strItemId, out itemId))
            {
                return;
            }

            var list = SPContext.Current.Web.Lists[listGuid];
            var item = list.GetItemById(itemId);

            if (item.File == null || !item.File.Exists)
            {
                return;
            }

            // The extension match ignores case, so "Report.DOCX" counts as Word, while ".docm"
            // matches neither type.
            var isWordFile = item.File.Name.EndsWith(".doc", StringComparison.OrdinalIgnoreCase) || item.File.Name.EndsWith(".docx", StringComparison.OrdinalIgnoreCase);
            var isPowerPointFile = item.File.Name.EndsWith(".ppt", StringComparison.OrdinalIgnoreCase) || item.File.Name.EndsWith(".pptx", StringComparison.OrdinalIgnoreCase);

            if (!isWordFile && !isPowerPointFile)
            {
                return;
            }

            byte[] fileData = null;

            if (isWordFile)
            {
                fileData = GetWordFileAsPdf(SPContext.Current.Site, item.File);
            }
            else
            {
                fileData = GetPowerPointFileAsPdf(SPContext.Current.Site, item.File);
            }

            if (fileData == null)
            {
                return;
            }

            // Replaces only the last extension, so "deck.v2.pptx" becomes "deck.v2.pdf"; the
            // extension checks above guarantee that a dot exists.
            var fileName = item.File.Name.Substring(0, item.File.Name.LastIndexOf('.')) + ".pdf";

            WriteFileToHttpResponse(fileData, "application/pdf", fileName);
        }

        public static void WriteFileToHttpResponse(byte[] data, string contentType, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Buffer = true;
            response.ContentType = contentType;
            // Sends both a quoted plain filename and a UTF-8 percent-encoded filename* so that
            // non-ASCII names survive in clients that read either form.
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"; filename*=UTF-8''" + Uri.EscapeDataString(fileName));
            response.ContentEncoding = Encoding.Default;
            response.BinaryWrite(data);
            response.Flush();
            // Ending the response after the flush stops further page output from being appended to
            // the PDF bytes.
            response.End();
        }

        public static byte[] GetWordFileAsPdf(SPSite site, SPFile file)
        {
            using (var fileStream = file.OpenBinaryStream())
            {
                using (var memoryStream = new MemoryStream())
                {
                    // Uses the first Word service application proxy in the web application's proxy
                    // group; if there is none, null is returned and nothing is converted.
                    var proxy = site.WebApplication.ServiceApplicationProxyGroup.Proxies
                        .Where(p => p is Microsoft.Office.Word.Server.Service.WordServiceApplicationProxy)
                        .FirstOrDefault();

                    if (proxy == null)
                    {
                        return null;
                    }

                    // Runs as the site's user token, updates document fields first, and writes PDF
                    // output into memoryStream.
                    var converter = new SyncConverter((Microsoft.Office.Word.Server.Service.WordServiceApplicationProxy)proxy)
                    {
                        UserToken = site.UserToken,
                        Settings =
                        {
                            UpdateFields = true,
                            OutputFormat = SaveFormat.PDF
                        }
                    };

                    var result = converter.Convert(fileStream, memoryStream);

                    // A failed conversion falls through to the final return of null, which
                    // Page_Load treats as nothing to send.
                    if (result.Succeeded)
                    {
                        return memoryStream.ToArray();
                    }
                }
            }

            return null;
        }

        public static byte[] GetPowerPointFileAsPdf(SPSite site, SPFile file)
        {
            using (var fileStream = file.OpenBinaryStream())
            {
                using (var memoryStream = new MemoryStream())
                {
                    // Passes the source extension with its dot, for example ".pptx".
                    var request = new PdfRequest(fileStream, file.Name.Substring(file.Name.LastIndexOf('.')), memoryStream);
                    // EndConvert is called right after BeginConvert and waits for the conversion
                    // to finish.
                    var asyncResult = request.BeginConvert(SPServiceContext.GetContext(site), null, null);
                    request.EndConvert(asyncResult);

                    return memoryStream.ToArray();
                }
            }
        }
    }
}
