using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
namespace AbLiteRegistration
{
    /// <summary>
    /// Using SharpZipLib. Unzips zipped file directly into a string (that may be XML)
    /// </summary>
    class SharpZipLibHelper
    {
        /// <summary>
        /// Unzips a file from a zip archive and returns it as a string
        /// </summary>
        /// <param name="nameOfFileInZip">name of the entry to read</param>
        /// <param name="password">password of the zip archive</param>
        /// <param name="path">path of the zip archive</param>
        public static string GetZippedTextFileAsString
            (string nameOfFileInZip, string password, string path)
        {
            string retString = String.Empty;

            using (ZipInputStream zipStream =
                new ZipInputStream(File.OpenRead(path)))
            {
                zipStream.Password = password;
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(entry.Name);
                    if (fileName != String.Empty && fileName == nameOfFileInZip)
                    {
                        int size = 2048 * 2048;
                        byte[] data = new byte[size];
                        size = zipStream.Read(data, 0, size);
                        if (size > 0)
                        {

                            StreamReader reader =
                                new StreamReader(new MemoryStream(data), new UTF8Encoding());
                            retString = reader.ReadToEnd();
                        }
                    }
                }
            }
            return retString.TrimEnd('\0');
        }

        /// <summary>
        /// Writes inText as a single entry into a zip file at path,
        /// optionally protected by a password
        /// </summary>
        public static void WriteTextToZipFile
            (string inText, string nameOfFileInZip, string password, string path)
        {
            MemoryStream outputMemStream = new MemoryStream();
            ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);


            if (!string.IsNullOrEmpty(password))
            {
                zipStream.Password = password;
            }
            ZipEntry entry = new ZipEntry(nameOfFileInZip);
            zipStream.PutNextEntry(entry);

            byte[] byteRep = Encoding.UTF8.GetBytes(inText);
            zipStream.Write(byteRep, 0, byteRep.Length);
            zipStream.CloseEntry();

            zipStream.Finish();
            zipStream.Close();
            outputMemStream.Close();

            byte[] byteArray = outputMemStream.ToArray();

            FileStream fs = new FileStream(path, System.IO.FileMode.Create);
            fs.Write(byteArray, 0, byteArray.Length);
            fs.Close();
            outputMemStream.Dispose();
            zipStream.Dispose();
            fs.Dispose();
        }
    }
}
