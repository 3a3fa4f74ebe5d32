using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TwoSided.DataObjects;

namespace TwoSided.Tools
{
    /// <summary>
    /// Tells the type of an archive file, by its name first and by its first bytes where the name says nothing.
    /// </summary>
    public class ArchiveFileRecognizer
    {
        private static Regex _isRarSplit = new Regex("\\.r\\d\\d$", RegexOptions.IgnoreCase);

        public ArchiveFileRecognizer()
        {
        }

        /// <summary>
        /// .par2 gives PAR2, .rar RAR, .zip ZIP, .r00/.r01/... SPLIT, anything else UNKNOWN.
        /// </summary>
        public static ArchiveFileTypeEnum DetermineArchiveTypeFromName(string aFileName)
        {
            string tmpExtension = Path.GetExtension(aFileName).ToLower();

            if (tmpExtension == ".par2")
            {
                return ArchiveFileTypeEnum.PAR2;
            }
            if (tmpExtension == ".rar")
            {
                return ArchiveFileTypeEnum.RAR;
            }
            if (tmpExtension == ".zip")
            {
                return ArchiveFileTypeEnum.ZIP;
            }
            if (_isRarSplit.IsMatch(aFileName))
            {
                return ArchiveFileTypeEnum.SPLIT;
            }
            return ArchiveFileTypeEnum.UNKNOWN;
        }

        /// <summary>
        /// Sets the file's FileType from its name, or from its signature when the name gives UNKNOWN.
        /// </summary>
        public void DetermineArchiveType(ArchiveFile anArchiveFile)
        {
            anArchiveFile.FileType = DetermineArchiveTypeFromName(anArchiveFile.FileInfo.Name);
            if (anArchiveFile.FileType != ArchiveFileTypeEnum.UNKNOWN)
            {
                return;
            }

            byte[] Header = new byte[8];
            int HeaderLength;
            FileStream Myfs = anArchiveFile.FileInfo.OpenRead();
            try
            {
                HeaderLength = Myfs.Read(Header, 0, Header.Length);
            }
            finally
            {
                Myfs.Close();
            }
            string Signature = Encoding.GetEncoding(28591).GetString(Header, 0, HeaderLength);

            if (Signature.StartsWith("Rar!\x1a\x07"))
            {
                anArchiveFile.FileType = ArchiveFileTypeEnum.RAR;
            }
            else if (Signature.StartsWith("PK\x03\x04"))
            {
                anArchiveFile.FileType = ArchiveFileTypeEnum.ZIP;
            }
            else if (Signature == "PAR2\0PKT")
            {
                anArchiveFile.FileType = ArchiveFileTypeEnum.PAR2;
            }
        }
    }
}
