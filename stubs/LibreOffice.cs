// The conversion behind the Word and PowerPoint stand-ins: hands a document on to LibreOffice.
using System;
using System.Diagnostics;
using System.IO;

namespace Stubs
{
    /// <summary>
    /// Writes the input into a new temporary folder, runs soffice headless on it, copies back any
    /// converted file, then deletes the folder.
    /// </summary>
    internal static class LibreOffice
    {
        // True only when soffice made the file.
        public static bool Convert(Stream input, string fileName, Stream output, string format)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var inputPath = Path.Combine(folder, fileName);
                using (var file = File.Create(inputPath))
                {
                    input.CopyTo(file);
                }

                var arguments = $"--headless --convert-to {format} --outdir \"{folder}\" \"{inputPath}\"";
                using (var soffice = Process.Start(new ProcessStartInfo("soffice", arguments) { UseShellExecute = false }))
                {
                    soffice.WaitForExit();
                }

                var outputPath = Path.ChangeExtension(inputPath, format);
                if (!File.Exists(outputPath))
                {
                    return false;
                }

                using (var file = File.OpenRead(outputPath))
                {
                    file.CopyTo(output);
                }

                return true;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
