/*
 * Turns the first argument into one of six commands, and each command is accepted only with its
 * exact argument count; anything else prints the usage line and exits with 2. The scan command
 * groups the files of one folder into archives and prints each archive with its files. The keys,
 * encrypt, decrypt, sign and verify commands pass their arguments to the RSA helpers and print
 * what comes back. Those helpers report trouble through ErrorMessage, passed by reference, and any
 * text left in it sets the exit code to 1.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TwoSided.Collections;
using TwoSided.DataObjects;
using RSA = TwoSided.Tools.RSA;

namespace TwoSided.Example
{
    /// <summary>
    /// Runs the library's jobs from the command line, doing the caller's part and printing what comes back.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Windows Forms dialogs, such as the SaveFileDialog that the keys command hands over, need
        /// a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            string ErrorMessage = "";
            string Command = args.Length > 0 ? args[0] : "";

            if (Command == "scan" && args.Length == 2)
            {
                Scan(args[1]);
            }
            else if (Command == "keys" && args.Length == 2)
            {
                Console.WriteLine(RSA.GenerateKeyPairAndSave(int.Parse(args[1]), new SaveFileDialog()) ? "saved" : "failed");
            }
            else if (Command == "encrypt" && args.Length == 3)
            {
                // The command line puts the key file first, but the helper takes the text first,
                // so args[2] and args[1] swap places here and in the three commands after it.
                Console.WriteLine(RSA.Encrypt(args[2], args[1], ref ErrorMessage));
            }
            else if (Command == "decrypt" && args.Length == 3)
            {
                Console.WriteLine(RSA.Decrypt(args[2], args[1], ref ErrorMessage));
            }
            else if (Command == "sign" && args.Length == 3)
            {
                Console.WriteLine(RSA.Sign(args[2], args[1], ref ErrorMessage));
            }
            else if (Command == "verify" && args.Length == 4)
            {
                Console.WriteLine(RSA.Verify(args[2], args[1], args[3], ref ErrorMessage));
            }
            else
            {
                Console.Error.WriteLine("usage: scan FOLDER | keys BITS | encrypt KEYFILE TEXT | decrypt KEYFILE CIPHERTEXT | sign KEYFILE TEXT | verify KEYFILE TEXT SIGNATURE");
                return 2;
            }

            // Only the RSA calls write ErrorMessage, so scan and keys end with 0 here whatever
            // they printed.
            if (ErrorMessage != "")
            {
                Console.Error.WriteLine(ErrorMessage);
                return 1;
            }
            return 0;
        }

        private static void Scan(string aFolder)
        {
            ArchiveFileCollection Pool = new ArchiveFileCollection();
            // Directory.GetFiles lists only the folder's own files, not the files of its
            // subfolders.
            foreach (string FileName in Directory.GetFiles(aFolder))
            {
                Pool.Add(new ArchiveFile(new FileInfo(FileName)));
            }

            ArchiveCollection Archives = new ArchiveCollection();
            Archives.FindNewArchivesInFilesCollection(ref Pool);

            foreach (Archive anArchive in Archives)
            {
                Console.WriteLine("{0}: {1}", anArchive.ArchiveName, anArchive.ArchiveType);
                Console.WriteLine("  archive file: {0}", anArchive.ArchiveFileName);
                Console.WriteLine("  PAR2 file: {0}", anArchive.PARFileName);
                Console.WriteLine("  archive files: {0}, {1} bytes", anArchive.NumberOfArchiveFiles, anArchive.SizeOfAllArchiveFilesCombined);
                Console.WriteLine("  PAR2 files: {0}, {1} bytes", anArchive.NumberOfPar2Files, anArchive.SizeOfAllPar2FilesCombined);
                foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                {
                    // A null FileInfo marks an entry built from a PAR2 listing alone, so its name
                    // has to come from PAR2_FileInfo.
                    if (anArchiveFile.FileInfo != null)
                    {
                        Console.WriteLine("    {0} {1}", anArchiveFile.FileType, anArchiveFile.FileInfo.Name);
                    }
                    else
                    {
                        Console.WriteLine("    {0} {1} (listed by PAR2, not there)", anArchiveFile.FileType, anArchiveFile.PAR2_FileInfo.FileName);
                    }
                }
            }
        }
    }
}
