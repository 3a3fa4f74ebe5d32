using System;
using System.IO;
using System.Text;
using TwoSided.DataObjects;

namespace TwoSided.Tools
{
    /// <summary>
    /// Reads the File Description packets of an archive's PAR2 files and adds the files they list to the archive.
    /// </summary>
    public class par2
    {
        private const int HeaderLength = 64;
        private const string PacketMagic = "PAR2\0PKT";
        private const string FileDescriptionType = "PAR 2.0\0FileDesc";

        private bool _NoUpdateEvent;

        public par2()
        {
        }

        public bool NoUpdateEvent
        {
            get
            {
                return _NoUpdateEvent;
            }
            set
            {
                _NoUpdateEvent = value;
            }
        }

        /// <summary>
        /// Adds every file that the archive's PAR2 files describe; a file that is not PAR2, or is cut
        /// off inside a packet, adds what came before it.
        /// </summary>
        public void Parse(ref Archive anArchive)
        {
            // Adding files grows ArchiveFiles, so it is walked by index; the files added have no
            // FileInfo and are passed over.
            for (int i = 0; i < anArchive.ArchiveFiles.Count; i++)
            {
                ArchiveFile anArchiveFile = anArchive.ArchiveFiles.Item(i);
                if (anArchiveFile.FileInfo != null && anArchiveFile.FileType == ArchiveFileTypeEnum.PAR2)
                {
                    ParseFile(anArchive, anArchiveFile.FileInfo);
                }
            }
        }

        private void ParseFile(Archive anArchive, FileInfo aPar2FileInfo)
        {
            Encoding Latin1 = Encoding.GetEncoding(28591);
            BinaryReader Reader = new BinaryReader(aPar2FileInfo.OpenRead());
            try
            {
                long Position = 0;
                long FileLength = Reader.BaseStream.Length;

                while (Position + HeaderLength <= FileLength)
                {
                    byte[] Header = Reader.ReadBytes(HeaderLength);
                    long PacketLength = (long)BitConverter.ToUInt64(Header, 8);

                    if (Latin1.GetString(Header, 0, 8) != PacketMagic ||
                        PacketLength < HeaderLength || PacketLength > FileLength - Position)
                    {
                        return;
                    }

                    if (Latin1.GetString(Header, 48, 16) == FileDescriptionType && PacketLength >= HeaderLength + 56)
                    {
                        byte[] Body = Reader.ReadBytes((int)(PacketLength - HeaderLength));
                        ulong FileSize = BitConverter.ToUInt64(Body, 48);
                        string FileName = Encoding.UTF8.GetString(Body, 56, Body.Length - 56).TrimEnd('\0');

                        anArchive.ArchiveFiles.Add(FileName, FileSize, aPar2FileInfo.DirectoryName);
                    }

                    Position += PacketLength;
                    Reader.BaseStream.Seek(Position, SeekOrigin.Begin);
                }
            }
            finally
            {
                Reader.Close();
            }
        }
    }
}
