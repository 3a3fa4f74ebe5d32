/*
 * Checks the archive collections against real files. Each test gets a fresh temporary folder,
 * created in the constructor and deleted with its contents in Dispose. Helpers write files that
 * start with chosen bytes, build PAR2 files out of File Description packets, and look up an
 * archive by name. One test groups a mixed folder and checks the figures of the archives it finds.
 * The others check adding and removing archives, merging a disk file into its PAR2 entry, and
 * dropping a repeated PAR2 name.
 */
using System;
using System.IO;
using System.Text;
using TwoSided.Collections;
using TwoSided.DataObjects;
using Xunit;

namespace TwoSided.Tests
{
    public class ArchiveCollectionTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps tests that run side by side out of each other's
        /// folders.
        /// </summary>
        private string _Folder = Path.Combine(Path.GetTempPath(), "twosided-" + Guid.NewGuid().ToString("N"));

        public ArchiveCollectionTests()
        {
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        /// <summary>
        /// Writes aLength bytes that are zero except for aStart at the front; Write("docs.zip",
        /// "PK\x03\x04", 80) gives an 80-byte file that opens with the ZIP signature the recognizer
        /// looks for.
        /// </summary>
        private string Write(string aName, string aStart, int aLength)
        {
            byte[] Data = new byte[aLength];
            // Latin-1 turns each character into one byte, so escapes such as \x1a become single
            // bytes; an aStart longer than aLength makes GetBytes throw.
            Encoding.GetEncoding(28591).GetBytes(aStart, 0, aStart.Length, Data, 0);
            string FullName = Path.Combine(_Folder, aName);
            File.WriteAllBytes(FullName, Data);
            return FullName;
        }

        /// <summary>
        /// Lays out a packet the way par2.ParseFile reads it: the magic at offset 0, the total
        /// length at 8, 32 zero bytes, the 16-character type at 48, and then the body.
        /// </summary>
        private static byte[] Packet(string aType, byte[] aBody)
        {
            MemoryStream Packet = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(Packet);
            Writer.Write(Encoding.ASCII.GetBytes("PAR2\0PKT"));
            // The length counts the 64-byte header as well, so a 56-byte body gives 120.
            Writer.Write((ulong)(64 + aBody.Length));
            Writer.Write(new byte[32]);
            Writer.Write(Encoding.ASCII.GetBytes(aType));
            Writer.Write(aBody);
            return Packet.ToArray();
        }

        /// <summary>
        /// A PAR2 file with a File Description packet for each name, each length taken from the
        /// file on disk (100 for a file not there), then a packet of another type.
        /// </summary>
        private string WritePar2(string aName, int aFillerLength, params string[] aListedNames)
        {
            MemoryStream Par2 = new MemoryStream();
            foreach (string ListedName in aListedNames)
            {
                string OnDisk = Path.Combine(_Folder, ListedName);
                byte[] Name = Encoding.ASCII.GetBytes(ListedName);
                // The body has 56 bytes before the name, and the space for the name is rounded up
                // to a multiple of 4; "backup.001" has 10 characters and gets 12, and the parser
                // trims the two zero bytes left over.
                byte[] Body = new byte[56 + (Name.Length + 3) / 4 * 4];
                // Offset 48 of the body is where the parser reads the length of the listed file.
                BitConverter.GetBytes((ulong)(File.Exists(OnDisk) ? new FileInfo(OnDisk).Length : 100)).CopyTo(Body, 48);
                Name.CopyTo(Body, 56);
                Par2.Write(Packet("PAR 2.0\0FileDesc", Body), 0, Body.Length + 64);
            }
            // A packet of another type, which the parser steps over; its body makes the file
            // aFillerLength bytes bigger.
            byte[] Filler = Packet("PAR 2.0\0RecvSlic", new byte[aFillerLength]);
            Par2.Write(Filler, 0, Filler.Length);
            string FullName = Path.Combine(_Folder, aName);
            File.WriteAllBytes(FullName, Par2.ToArray());
            return FullName;
        }

        private static Archive Find(ArchiveCollection anArchiveCollection, string aName)
        {
            foreach (Archive anArchive in anArchiveCollection)
            {
                if (anArchive.ArchiveName == aName)
                {
                    return anArchive;
                }
            }
            return null;
        }

        [Fact]
        public void FindNewArchivesGroupsAFolder()
        {
            string PartOne = Write("movie.part01.rar", "Rar!\x1a\x07\0", 300);
            Write("movie.part02.rar", "Rar!\x1a\x07\0", 300);
            Write("movie.part03.rar", "Rar!\x1a\x07\0", 120);
            Write("sample.avi", "RIFF", 50);
            string Par2Index = WritePar2("movie.par2", 0, "movie.part01.rar", "movie.part02.rar", "movie.part03.rar", "movie.part04.rar", "sample.avi");
            WritePar2("movie.vol00+01.par2", 400, "movie.part01.rar", "movie.part02.rar", "movie.part03.rar", "movie.part04.rar", "sample.avi");
            string Zip = Write("docs.zip", "PK\x03\x04", 80);
            // A name ending in .001 gives UNKNOWN by name, so the RAR signature decides the type;
            // the later pieces start with zeros.
            string FirstPiece = Write("film.rar.001", "Rar!\x1a\x07\0", 60);
            Write("film.rar.002", "", 60);
            Write("film.rar.003", "", 10);
            // Numbered pieces with no signature, guarded by backup.par2, are expected to come out
            // as PAR2_SPLIT.
            Write("backup.001", "", 40);
            Write("backup.002", "", 40);
            Write("backup.003", "", 20);
            WritePar2("backup.par2", 0, "backup.001", "backup.002", "backup.003");
            // notes.1 fits no pattern and must not become an archive.
            Write("notes.1", "", 5);
            // Mixed case in the name still yields the lowercase archive name "show".
            string ShowPartOne = Write("Show.Part01.rar", "Rar!\x1a\x07\0", 30);
            Write("Show.Part02.rar", "Rar!\x1a\x07\0", 30);
            string Other = Path.Combine(_Folder, "other");
            Directory.CreateDirectory(Other);
            // The same file name in a subfolder must form its own archive there.
            File.Copy(Path.Combine(_Folder, "sample.avi"), Path.Combine(Other, "sample.avi"));

            // Reverse order puts each folder's own files and a later volume first.
            string[] FileNames = Directory.GetFiles(_Folder, "*", SearchOption.AllDirectories);
            Array.Sort(FileNames);
            Array.Reverse(FileNames);
            ArchiveFileCollection Pool = new ArchiveFileCollection();
            foreach (string FileName in FileNames)
            {
                Pool.Add(new ArchiveFile(new FileInfo(FileName)));
            }
            ArchiveCollection Archives = new ArchiveCollection();
            Archives.FindNewArchivesInFilesCollection(ref Pool);

            Assert.Equal(6, Archives.Count);
            Assert.Null(Find(Archives, "notes"));

            Archive Movie = Find(Archives, "movie");
            Assert.Equal(ArchiveFileTypeEnum.RAR, Movie.ArchiveType);
            Assert.Equal(PartOne, Movie.ArchiveFileName);
            Assert.Equal(Par2Index, Movie.PARFileName);
            Assert.Equal(7, Movie.Count);
            Assert.Equal(3, Movie.NumberOfArchiveFiles);
            Assert.Equal(720, Movie.SizeOfAllArchiveFilesCombined);
            Assert.Equal(2, Movie.NumberOfPar2Files);
            // Both PAR2 files carry the same five listing packets and differ only in the 400-byte
            // filler body, so the total is twice the index length plus 400.
            Assert.Equal(new FileInfo(Par2Index).Length * 2 + 400, Movie.SizeOfAllPar2FilesCombined);

            Archive Docs = Find(Archives, "docs");
            Assert.Equal(ArchiveFileTypeEnum.ZIP, Docs.ArchiveType);
            Assert.Equal(Zip, Docs.ArchiveFileName);
            Assert.Equal(80, Docs.SizeOfAllArchiveFilesCombined);

            Archive Film = Find(Archives, "film.rar");
            Assert.Equal(ArchiveFileTypeEnum.RAR, Film.ArchiveType);
            Assert.Equal(FirstPiece, Film.ArchiveFileName);
            Assert.Equal(3, Film.Count);

            Archive Backup = Find(Archives, "backup");
            Assert.Equal(ArchiveFileTypeEnum.PAR2_SPLIT, Backup.ArchiveType);
            Assert.Equal(4, Backup.Count);
            Assert.Equal(1, Backup.NumberOfPar2Files);

            Assert.Equal(ShowPartOne, Find(Archives, "show").ArchiveFileName);
            Assert.Equal(Other, Find(Archives, "sample").FolderName);
        }

        [Fact]
        public void AddAndRemoveArchives()
        {
            ArchiveCollection Archives = new ArchiveCollection();
            Archives.Add(new Archive());
            Archives.Add(new ArchiveFile(new FileInfo(Path.Combine(_Folder, "a.zip"))), "a", _Folder);

            Assert.Equal("a", Archives.Item(1).ArchiveName);
            Assert.Single(Archives.Item(1).ArchiveFiles);
            // There are two archives, at 0 and 1, so index 2 is out of range and Remove reports
            // false instead of throwing.
            Assert.False(Archives.Remove(2));
            Assert.True(Archives.Remove(0));
            Assert.Single(Archives);
        }

        [Fact]
        public void DiskFileMergesIntoItsPar2ListedEntry()
        {
            ArchiveFileCollection Files = new ArchiveFileCollection();
            Files.Add("a.r00", 10, _Folder);
            // The same listed name added again keeps a single entry, and the merged entry ends up
            // with the length 12.
            Files.Add("a.r00", 12, _Folder);
            Assert.Equal(ArchiveFileTypeEnum.SPLIT, Files.Item(0).FileType);
            ArchiveFile OnDisk = new ArchiveFile(new FileInfo(Write("a.r00", "", 12)));
            Files.Add(OnDisk);
            // A second FileInfo for the same path must not add another entry, and the first disk
            // object stays in place.
            Files.Add(new ArchiveFile(new FileInfo(OnDisk.FileInfo.FullName)));

            Assert.Single(Files);
            Assert.Same(OnDisk, Files.Item(0));
            Assert.Equal(12, OnDisk.PAR2_FileInfo.FileLength);
        }

        [Fact]
        public void ParFileCollectionDropsADuplicateName()
        {
            ParFileCollection ParFiles = new ParFileCollection();
            ParFiles.Add(new ParFile("a.rar", 1, _Folder));
            // Only the first ParFile with a given name is kept, so its length of 1 survives.
            ParFiles.Add(new ParFile("a.rar", 2, _Folder));

            Assert.Single(ParFiles);
            Assert.Equal(1, ParFiles.Item(0).FileLength);
        }
    }
}
