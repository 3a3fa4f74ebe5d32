/*
 * Sorts a pool of ArchiveFile entries into Archive groups, each keyed by a base name derived from
 * the file name together with the folder, and then settles each group's type, main file and size
 * totals. FindNewArchivesInFilesCollection drives the whole run: it drops pool files whose
 * extension is exactly ".1", groups the PAR2 files, runs the par2 parser over PAR2-like groups,
 * pulls in pool files named by those groups' PAR2 entries, then groups the remaining non-PAR2
 * files. Between steps, files already placed in an archive are removed from the pool, so a file
 * placed by one step is not grouped again by a later one. Post-processing runs in a fixed order
 * because each pass reads the ArchiveType or FileType values written by the pass before it.
 */
using System;
using System.Collections;
using System.IO;
using TwoSided.DataObjects;
using TwoSided.Tools;
using System.Text.RegularExpressions;

namespace TwoSided.Collections
{
    /// <summary>
    /// Summary description for ArchiveCollection.
    /// </summary>
    public class ArchiveCollection : CollectionBase
    {
        //global member for the archive name
        private string _Name;

        /// <summary>
        /// Matches only strings made entirely of one or more digits: "001" matches, while "",
        /// "par2" and "1a" do not.
        /// </summary>
        private static Regex _isNumber = new Regex("^\\d+$");

        public ArchiveCollection()
        {
        }

        /// <summary>
        /// Casts the stored object back to Archive; an index outside 0..Count-1 throws from the
        /// underlying list rather than returning null.
        /// </summary>
        public Archive Item(int Index)
        {
            return (Archive)List[Index];
        }


        public void Add(Archive anArchive)
        {
            List.Add(anArchive);
        }


        /// <summary>
        /// Starts a new group holding a single file. The grouping passes call this only after
        /// GetArchiveIndexForFile has found no archive with the same name and folder, so within
        /// those passes each name/folder pair gets one archive.
        /// </summary>
        public void Add(ArchiveFile myArchiveFile, string strArchiveName, string strFolderName)
        {
            Archive myArchive = new Archive();

            myArchive.FolderName = strFolderName;
            myArchive.ArchiveName = strArchiveName;

            myArchive.ArchiveFiles.Add(myArchiveFile);

            List.Add(myArchive);
        }

        /// <summary>
        /// Unlike List.RemoveAt, an out-of-range index is reported by returning false instead of
        /// throwing.
        /// </summary>
        public Boolean Remove(int index)
        {
            // Check to see if there is anything at 
            // the specified index
            if (index > Count - 1 || index < 0)
            {
                return false;
            }
            else
            {
                // Remove the archive from the List
                List.RemoveAt(index);
                return true;
            }
        }




        /// <summary>
        /// The order of steps matters. PAR2 files are grouped first so the parser can run on their
        /// groups before any other file is grouped. Each RemoveFilesAlreadyUsed call then strips
        /// files that now sit in an archive, so later steps only see files that are still
        /// unassigned. The collection is changed in place: the parameter is never reassigned.
        /// </summary>
        public void FindNewArchivesInFilesCollection(ref ArchiveFileCollection myFileCollection)
        {
            //first we have to throw out files with the extension .1
            RemoveFilesWithExtension_X(myFileCollection, ".1");

            //remove already grouped files
            RemoveFilesAlreadyUsed(myFileCollection);

            //gather the PAR2 only 
            GetArchives_PAR2Only(myFileCollection);

            //now find the files that these PAR2's belong to
            par2 Par2Parser = new par2();
            Par2Parser.NoUpdateEvent = true;

            for (int i = 0; i < Count; i++)
            {
                Archive anArchive = this.Item(i);
                if (anArchive != null)
                {
                    // Archives of any other type are not parsed.
                    if (anArchive.ArchiveType == ArchiveFileTypeEnum.PAR2 || anArchive.ArchiveType == ArchiveFileTypeEnum.PAR2_SPLIT || anArchive.ArchiveType == ArchiveFileTypeEnum.UNKNOWN)
                    {
                        Par2Parser.Parse(ref anArchive);
                    }
                }
            }

            // Runs again after parsing, so pool files that are now in an archive are gone before
            // the name matching below.
            RemoveFilesAlreadyUsed(myFileCollection);

            // Adds pool files whose names appear in the PAR2 entries of the groups built so far.
            GetFilesAssociatedTroughPar2FileInfo(myFileCollection);


            // Drops the files just pulled in, so the next step won't group them a second time.
            RemoveFilesAlreadyUsed(myFileCollection);

            // Every file still left in the pool that isn't typed PAR2 is grouped by its derived
            // name and folder.
            GetArchives_AllButPAR2(myFileCollection);


            // Runs only after all grouping is done, because its passes read the final file lists.
            this.postProcessFindArchives();
        }


        /// <summary>
        /// For each PAR2-only entry (PAR2_FileInfo set, FileInfo null), adds every pool file of the
        /// PAR2 set's folder whose name matches case-insensitively. The inner loop reads
        /// ArchiveFiles.Count each pass, so files added here are also visited; they have FileInfo
        /// set and are skipped.
        /// </summary>
        private void GetFilesAssociatedTroughPar2FileInfo(ArchiveFileCollection myFileCollection)
        {
            foreach (Archive anArchive in this)
            {
                //zeg dat je aan het verzamelen bent voor deze archive,
                //dan moet je eerst kijken of dat archief een par2 file heeft,
                for (int j = 0; j < anArchive.ArchiveFiles.Count; j++)
                {
                    ArchiveFile myArchiveFile = anArchive.ArchiveFiles.Item(j);
                    if (myArchiveFile != null)
                    {
                        if (myArchiveFile.PAR2_FileInfo != null && myArchiveFile.FileInfo == null)
                        {
                            //kijk of je dan de filename hebt gevonden in verwijzingen
                            ////in par2 verwijzingen, dan moet je het daar
                            //v.d archivefilecollection erbij toevoegen-ook assignen
                            foreach (ArchiveFile aFile in myFileCollection)
                            {
                                // The folder names are compared exactly, including case, unlike
                                // the file names. Matched pool files stay in the pool here; the
                                // caller's following RemoveFilesAlreadyUsed takes them out.
                                if (myArchiveFile.PAR2_FileInfo.FileName.ToLower() == aFile.FileInfo.Name.ToLower() &&
                                    myArchiveFile.PAR2_FileInfo.FolderName == aFile.FileInfo.DirectoryName)
                                {
                                    anArchive.ArchiveFiles.Add(aFile);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Scans every file of every archive, comparing full paths exactly. Entries without
        /// FileInfo, such as PAR2-only entries, never match. The file passed in must have FileInfo
        /// set, as its FullName is read.
        /// </summary>
        private Boolean IsFileAleadyInArchive(ArchiveFile myArchiveFile)
        {
            foreach (Archive anArchive in this)
            {
                foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                {
                    if (anArchiveFile != null && anArchiveFile.FileInfo != null)
                    {
                        if (myArchiveFile.FileInfo.FullName == anArchiveFile.FileInfo.FullName)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Has the same steps as GetArchives_PAR2Only, with the type test reversed. Files without
        /// FileInfo are skipped. For example, "Movie.RAR" and "Movie.r00" in one folder both get
        /// the name "movie", so they end up in one archive, which is the PAR2 group for "movie" if
        /// one was made earlier.
        /// </summary>
        private void GetArchives_AllButPAR2(ArchiveFileCollection myFileCollection)
        {

            ArchiveFileRecognizer myRecognizer = new ArchiveFileRecognizer();

            int archiveIndex = 0;

            string strArchiveName;
            string strFolderName;


            //assign to an archive or create one if not available yet
            foreach (ArchiveFile testme in myFileCollection)
            {
                if (testme.FileInfo != null)
                {
                    strArchiveName = GetArchiveName(testme.FileInfo);
                    strFolderName = testme.FileInfo.DirectoryName;

                    // This call must come before the FileType test below, which reads the type it
                    // sets.
                    myRecognizer.DetermineArchiveType(testme);



                    if (testme.FileType != ArchiveFileTypeEnum.PAR2)
                    {
                        // Returns -1 when no archive has both this name and this folder, and then
                        // a new archive is created.
                        archiveIndex = GetArchiveIndexForFile(strArchiveName, strFolderName);

                        if (archiveIndex > -1)
                        {
                            ((Archive)this.List[archiveIndex]).ArchiveFiles.Add(testme);
                        }
                        else
                        {
                            this.Add(testme, strArchiveName, strFolderName);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs before the parser and before any non-PAR2 file is grouped, so every PAR2 group
        /// exists by the time other files look for a matching name and folder.
        /// </summary>
        private void GetArchives_PAR2Only(ArchiveFileCollection myFileCollection)
        {

            ArchiveFileRecognizer myRecognizer = new ArchiveFileRecognizer();

            int archiveIndex = 0;

            string strArchiveName;
            string strFolderName;


            //assign to an archive or create one if not available yet
            foreach (ArchiveFile testme in myFileCollection)
            {
                if (testme.FileInfo != null)
                {
                    strArchiveName = GetArchiveName(testme.FileInfo);
                    strFolderName = testme.FileInfo.DirectoryName;

                    myRecognizer.DetermineArchiveType(testme);


                    // Only PAR2-typed files are grouped here; all other files wait in the pool for
                    // GetArchives_AllButPAR2.
                    if (testme.FileType == ArchiveFileTypeEnum.PAR2)
                    {
                        archiveIndex = GetArchiveIndexForFile(strArchiveName, strFolderName);

                        if (archiveIndex > -1)
                        {
                            ((Archive)this.List[archiveIndex]).ArchiveFiles.Add(testme);
                        }
                        else
                        {
                            this.Add(testme, strArchiveName, strFolderName);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// FindHighestRankedZipOrRar sets RAR or ZIP types and the PAR2 counts first.
        /// SetArchiveTypeToPAR2_if_noZIPRARSPLIT then marks the remaining PAR2 groups, the split
        /// fix reads those archive types, and the totals come last so they count files retyped to
        /// SPLIT.
        /// </summary>
        private void postProcessFindArchives()
        {

            //go thourght archives
            FindHighestRankedZipOrRar();

            SetArchiveTypeToPAR2_if_noZIPRARSPLIT();

            FixSplitFilesErroneuoslyFlaggedAsRarZipPar2();

            CalculateArchiveFileSizeTotals();

        }




        /// <summary>
        /// The totals are reset for each archive, so running this twice gives the same values. Only
        /// ZIP, RAR and SPLIT files with FileInfo are counted. For example, a RAR file of 100
        /// bytes, a RAR file of 50 bytes and a PAR2 file give 150 bytes and 2 files.
        /// </summary>
        private void CalculateArchiveFileSizeTotals()
        {
            foreach (Archive anArchive in this)
            {
                anArchive.SizeOfAllArchiveFilesCombined = 0;
                anArchive.NumberOfArchiveFiles = 0;

                foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                {
                    if (anArchiveFile.FileInfo != null)
                    {
                        if (anArchiveFile.FileType == ArchiveFileTypeEnum.ZIP ||
                            anArchiveFile.FileType == ArchiveFileTypeEnum.RAR ||
                                anArchiveFile.FileType == ArchiveFileTypeEnum.SPLIT)
                        {
                            anArchive.SizeOfAllArchiveFilesCombined += anArchiveFile.FileInfo.Length;
                            anArchive.NumberOfArchiveFiles++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks again at RAR, ZIP and PAR2 archives with more than one file, and turns them into
        /// SPLIT or PAR2_SPLIT sets when the mix of file types says the files are numbered pieces.
        /// The counters are reset for each archive.
        /// </summary>
        private void FixSplitFilesErroneuoslyFlaggedAsRarZipPar2()
        {

            int NumberOfPar2FilesFound;
            int NumberOfRarFilesFound;
            int NumberOfZipFilesFound;
            int NumberOfSplitFilesFound;

            int NumberOfUnknownsFound;
            int NumberOfUnknownsFoundWithNumberExtension;

            bool SplitSituationFound;
            bool ParSplitSituationFound;

            string myString;

            foreach (Archive anArchive in this)
            {
                if (anArchive.ArchiveFiles.Count > 1)
                {
                    if (anArchive.ArchiveType == ArchiveFileTypeEnum.RAR ||
                        anArchive.ArchiveType == ArchiveFileTypeEnum.ZIP ||
                            anArchive.ArchiveType == ArchiveFileTypeEnum.PAR2)

                    {
                        NumberOfPar2FilesFound = 0;
                        NumberOfRarFilesFound = 0;
                        NumberOfZipFilesFound = 0;
                        NumberOfSplitFilesFound = 0;

                        NumberOfUnknownsFound = 0;
                        NumberOfUnknownsFoundWithNumberExtension = 0;


                        //count totals of all possible types
                        foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                        {
                            if (anArchiveFile.FileInfo != null)
                            {

                                switch (anArchiveFile.FileType)
                                {
                                    case ArchiveFileTypeEnum.RAR:

                                        NumberOfRarFilesFound++;
                                        break;
                                    case ArchiveFileTypeEnum.ZIP:

                                        NumberOfZipFilesFound++;
                                        break;
                                    case ArchiveFileTypeEnum.PAR2:

                                        NumberOfPar2FilesFound++;
                                        break;

                                    case ArchiveFileTypeEnum.SPLIT:

                                        NumberOfSplitFilesFound++;
                                        break;

                                    case ArchiveFileTypeEnum.UNKNOWN:

                                        NumberOfUnknownsFound++;

                                        //check if we have an unknown file that has a numnber extension
                                        if (Utils.IsNumeric(anArchiveFile.FileInfo.Extension) && anArchiveFile.FileInfo.Extension.Length >= 3)
                                        {
                                            NumberOfUnknownsFoundWithNumberExtension++;
                                            break;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                }
                            }
                        }

                        SplitSituationFound = false;

                        //here're the cases that classify a file as composite . 
                        //so let's figure that out
                        if (anArchive.ArchiveType == ArchiveFileTypeEnum.RAR)
                        {
                            // A RAR archive counts as split when it has exactly one RAR file plus
                            // two or more SPLIT files.
                            if (NumberOfRarFilesFound == 1 && NumberOfSplitFilesFound > 1)
                            {
                                SplitSituationFound = true;
                            }
                        }
                        if (anArchive.ArchiveType == ArchiveFileTypeEnum.ZIP)
                        {
                            if (NumberOfZipFilesFound == 1 && NumberOfSplitFilesFound > 1)
                            {
                                SplitSituationFound = true;
                            }
                        }
                        if (anArchive.ArchiveType == ArchiveFileTypeEnum.PAR2)
                        {
                            // A PAR2 set with more than two numbered unknown files, for example
                            // three, counts as split.
                            if (NumberOfUnknownsFoundWithNumberExtension > 2)
                            {
                                SplitSituationFound = true;
                            }
                        }
                        // This applies to any of the three archive types when there are no RAR,
                        // ZIP or SPLIT files, at least one unknown file, and every unknown file is
                        // numbered.
                        if (NumberOfRarFilesFound == 0 && NumberOfZipFilesFound == 0 && NumberOfSplitFilesFound == 0 && NumberOfUnknownsFound > 0 && NumberOfUnknownsFoundWithNumberExtension == NumberOfUnknownsFound)
                        {

                            SplitSituationFound = true;
                        }




                        //then detect if it's a split situation for a PAR2 file set
                        ParSplitSituationFound = NumberOfRarFilesFound == 0 && NumberOfZipFilesFound == 0 && NumberOfSplitFilesFound == 0 && NumberOfUnknownsFound > 0 && NumberOfUnknownsFoundWithNumberExtension == NumberOfUnknownsFound && anArchive.ArchiveType == ArchiveFileTypeEnum.PAR2;



                        // This is the condition above, limited to PAR2 archives. Example: a.par2
                        // with a.001 and a.002, both unknown and numbered, gives PAR2_SPLIT. Add
                        // a.003 and an unnumbered a.nfo: the rule for more than two numbered files
                        // still holds, but not all unknowns are numbered, so the archive becomes
                        // SPLIT instead.
                        if (ParSplitSituationFound)
                        {
                            anArchive.ArchiveType = ArchiveFileTypeEnum.PAR2_SPLIT;
                        }

                        // A PAR2_SPLIT archive is kept apart from the SPLIT relabelling, which
                        // would otherwise overwrite its type and retype its files.
                        if (SplitSituationFound && !ParSplitSituationFound)
                        {
                            anArchive.ArchiveType = ArchiveFileTypeEnum.SPLIT;
                            foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                            {
                                if (anArchiveFile.FileInfo != null)
                                {
                                    // After the dot is removed, only all-digit extensions are
                                    // retyped: ".001" becomes "001" and is set to SPLIT, while
                                    // ".rar" or ".par2" keep their type.
                                    myString = anArchiveFile.FileInfo.Extension.Replace(".", "");
                                    if (IsInteger(myString))
                                    {
                                        anArchiveFile.FileType = ArchiveFileTypeEnum.SPLIT;
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets PAR2 only when an archive has at least one PAR2 file and no ZIP, RAR or SPLIT file;
        /// otherwise the type is left as it was. Only FileType is read, so entries without FileInfo
        /// are counted as well.
        /// </summary>
        private void SetArchiveTypeToPAR2_if_noZIPRARSPLIT()
        {
            foreach (Archive anArchive in this)
            {
                if (anArchive.ArchiveFiles.Count > 0)
                {
                    Boolean foundpar2 = false;
                    Boolean founRARorSPLITorZIP = false;
                    foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                    {
                        if (anArchiveFile.FileType == ArchiveFileTypeEnum.PAR2)
                        {
                            foundpar2 = true;
                        }
                        if (anArchiveFile.FileType == ArchiveFileTypeEnum.ZIP ||
                             anArchiveFile.FileType == ArchiveFileTypeEnum.RAR ||
                                anArchiveFile.FileType == ArchiveFileTypeEnum.SPLIT)
                        {
                            founRARorSPLITorZIP = true;
                            // Once a ZIP, RAR or SPLIT file is seen, the PAR2 result no longer
                            // matters, so the scan stops there.
                            break;
                        }
                    }

                    if (!founRARorSPLITorZIP)
                    {
                        if (foundpar2)
                        {
                            anArchive.ArchiveType = ArchiveFileTypeEnum.PAR2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each archive this records the file count and the PAR2 totals, then picks the main
        /// file. The first ZIP found sets the type to ZIP. Each RAR file may replace the current
        /// RAR pick while no first-volume name has been found. When both kinds are present, the
        /// type ends as whichever one was set last in file order.
        /// </summary>
        private void FindHighestRankedZipOrRar()
        {

            bool tmpHasPAR2;
            RarExtensionsEnum tmpHasRar;
            bool tmpHasZip;

            foreach (Archive anArchive in this)
            {
                tmpHasPAR2 = false;
                tmpHasRar = RarExtensionsEnum.Z_NONE;
                tmpHasZip = false;

                anArchive.Count = anArchive.ArchiveFiles.Count;


                if (!tmpHasPAR2)
                {
                    tmpHasPAR2 = RecognizePar2File(anArchive);
                }
                foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
                {
                    if (anArchiveFile.FileInfo != null)
                    {

                        // The comparisons treat a smaller RarExtensionsEnum value as a better
                        // first-volume candidate, starting from Z_NONE. A RAR file sets the
                        // archive type to RAR even when its name matches none of the ranked
                        // patterns, such as ".r02".
                        if (tmpHasRar > RarExtensionsEnum.A_PartOne && anArchiveFile.FileType == ArchiveFileTypeEnum.RAR)
                        {
                            tmpHasRar = RecognizeMostProminentRarFile(anArchive, tmpHasRar, anArchiveFile);
                            anArchive.ArchiveType = ArchiveFileTypeEnum.RAR;
                        }
                        if (!tmpHasZip && anArchiveFile.FileType == ArchiveFileTypeEnum.ZIP)
                        {
                            tmpHasZip = RecognizeZipFile(anArchive, anArchiveFile);
                        }
                        // A ".partN" first volume is the best rank, so no later file can replace
                        // it.
                        if (tmpHasRar == RarExtensionsEnum.A_PartOne)
                        {
                            break;
                        }
                    }
                }
            }
        }
		
		
		/// <summary>
		/// Uses the digits-only pattern, so a value with a sign, a space or a dot returns false.
		/// </summary>
		public static bool IsInteger(string theValue) {
			return _isNumber.Match(theValue).Success;
		}


        /// <summary>
        /// Ranks the first-volume name forms as ".part1." / ".part01." / ".part001." first, then
        /// ".rar", ".r00", ".r01" and ".001". A file replaces the current pick only if it ranks
        /// better. Example: with "x.r00" and then "x.rar", the first gives C_DotRZeroZero and the
        /// second replaces it with B_DotRar. A file such as "x.part02.rar" is ranked as a plain
        /// ".rar".
        /// </summary>
        private static RarExtensionsEnum RecognizeMostProminentRarFile(Archive anArchive, RarExtensionsEnum RarExtensionFound, ArchiveFile anArchiveFile)
        {
            string tmpString = "";

            //check for .partxx.
            if (anArchiveFile.FileInfo.Name.ToLower().IndexOf(".part") > -1 && anArchiveFile.FileInfo.Name.Length >= 12)
            {
                // Takes 9 characters ending 3 before the end, lower-cased so ".Part01." matches
                // too: for "x.part01.rar" (length 12) that gives "x.part01.".
                tmpString = anArchiveFile.FileInfo.Name.ToLower().Substring(anArchiveFile.FileInfo.Name.Length - 12, 9);
            }
            // Names shorter than 12 characters leave tmpString empty, so they can only match the
            // extension checks below.
            if (tmpString.IndexOf(".part1.") > -1 || tmpString.IndexOf(".part01.") > -1 || tmpString.IndexOf(".part001.") > -1)
            {
                anArchive.ArchiveFileName = anArchiveFile.FileInfo.FullName;
                RarExtensionFound = RarExtensionsEnum.A_PartOne;
                anArchive.ArchiveType = ArchiveFileTypeEnum.RAR;
            }
            else if (RarExtensionFound > RarExtensionsEnum.B_DotRar && anArchiveFile.FileInfo.Extension.ToLower() == ".rar")
            {
                anArchive.ArchiveFileName = anArchiveFile.FileInfo.FullName;
                RarExtensionFound = RarExtensionsEnum.B_DotRar;
                anArchive.ArchiveType = ArchiveFileTypeEnum.RAR;
            }
            else if (RarExtensionFound > RarExtensionsEnum.C_DotRZeroZero && anArchiveFile.FileInfo.Extension.ToLower() == ".r00")
            {
                anArchive.ArchiveFileName = anArchiveFile.FileInfo.FullName;
                RarExtensionFound = RarExtensionsEnum.C_DotRZeroZero;
                anArchive.ArchiveType = ArchiveFileTypeEnum.RAR;
            }
            else if (RarExtensionFound > RarExtensionsEnum.D_DotRZeroOne && anArchiveFile.FileInfo.Extension.ToLower() == ".r01")
            {
                anArchive.ArchiveFileName = anArchiveFile.FileInfo.FullName;
                RarExtensionFound = RarExtensionsEnum.D_DotRZeroOne;
                anArchive.ArchiveType = ArchiveFileTypeEnum.RAR;
            }
            else if (RarExtensionFound > RarExtensionsEnum.E_ZeroZeroOne && anArchiveFile.FileInfo.Extension.ToLower() == ".001")
            {
                anArchive.ArchiveFileName = anArchiveFile.FileInfo.FullName;
                RarExtensionFound = RarExtensionsEnum.E_ZeroZeroOne;
                anArchive.ArchiveType = ArchiveFileTypeEnum.RAR;
            }
            return RarExtensionFound;
        }

        /// <summary>
        /// Counts and sums the PAR2-typed files and picks the smallest one as PARFileName; a tie
        /// keeps the earlier file, because the test is strictly less-than. Every PAR2-typed entry
        /// must have FileInfo here, as its Length is read. For example, lengths 500, 40 and 40 give
        /// a count of 3, a total of 580, and the first 40-byte file.
        /// </summary>
        private static Boolean RecognizePar2File(Archive anArchive)
        {
            Boolean HasPAR2 = false;
            anArchive.SizeOfAllPar2FilesCombined = 0;
            anArchive.NumberOfPar2Files = 0;
            long tmpPAR2FileLengthWinnerSoFar = long.MaxValue;

            foreach (ArchiveFile anArchiveFile in anArchive.ArchiveFiles)
            {
                if (anArchiveFile.FileType == ArchiveFileTypeEnum.PAR2)
                {
                    anArchive.NumberOfPar2Files++;
                    anArchive.SizeOfAllPar2FilesCombined += anArchiveFile.FileInfo.Length;

                    HasPAR2 = true;
                    if (anArchiveFile.FileInfo.Length < tmpPAR2FileLengthWinnerSoFar)
                    {
                        anArchive.PARFileName = anArchiveFile.FileInfo.FullName;
                        tmpPAR2FileLengthWinnerSoFar = anArchiveFile.FileInfo.Length;
                    }
                }
            }
            return HasPAR2;
        }


        /// <summary>
        /// The caller calls this only for ZIP-typed files, so it returns true there and records
        /// that file as the main archive file.
        /// </summary>
        private static Boolean RecognizeZipFile(Archive anArchive, ArchiveFile anArchiveFile)
        {
            if (anArchiveFile.FileType == ArchiveFileTypeEnum.ZIP)
            {
                anArchive.ArchiveFileName = anArchiveFile.FileInfo.FullName;
                anArchive.ArchiveType = ArchiveFileTypeEnum.ZIP;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Searches from the newest archive back to the oldest. Names and folders are compared
        /// exactly, including case, so GetArchiveName's lower-casing is what makes differently
        /// cased names fall together.
        /// </summary>
        private int GetArchiveIndexForFile(string strArchiveName, string strFolderName)
        {
            Archive tmpArchive;
            for (int i = Count - 1; i > -1; i--)
            {
                tmpArchive = (Archive)this.List[i];
                if (tmpArchive.ArchiveName == strArchiveName && tmpArchive.FolderName == strFolderName)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Builds the grouping key. For ".rar", ".001" and ".par2" files, the volume suffix is
        /// removed and the result is lower-cased: "movie.part01.rar" becomes "movie.part01", and
        /// since its last dot starts ".part" it becomes "movie". "movie.vol00+01.par2" becomes
        /// "movie", because ".vol" is the last dot and a "+" follows it. "my.movie.rar" stays
        /// "my.movie". Any other name loses its last extension, so "Movie.r00" becomes "movie".
        /// </summary>
        private string GetArchiveName(FileInfo myFileInfo)
        {
            string tmpArchiveName = myFileInfo.Name;

            if (myFileInfo.Extension.ToLower() == ".rar")
            {
                tmpArchiveName = tmpArchiveName.ToLower().Replace(".rar", "");
                if (tmpArchiveName.LastIndexOf(".") > -1)
                    if (tmpArchiveName.LastIndexOf(".") == tmpArchiveName.LastIndexOf(".part"))
                    {
                        tmpArchiveName = tmpArchiveName.Substring(0, tmpArchiveName.LastIndexOf("."));
                    }

                return tmpArchiveName;
            }

            if (myFileInfo.Extension.ToLower() == ".001")
            {
                tmpArchiveName = tmpArchiveName.ToLower().Replace(".001", "");
                int dotposition;
                dotposition = tmpArchiveName.LastIndexOf(".");
                // Only a last segment containing "part" is cut: "movie.part1.001" becomes "movie",
                // while "movie.cd1.001" stays "movie.cd1".
                if (dotposition > 0 && tmpArchiveName.Substring(dotposition).IndexOf("part") != -1)
                {
                    tmpArchiveName = tmpArchiveName.Substring(0, dotposition);
                }

                return tmpArchiveName;
            }


            if (myFileInfo.Extension.ToLower() == ".par2")
            {
                tmpArchiveName = tmpArchiveName.ToLower().Replace(".rar", "");
                tmpArchiveName = tmpArchiveName.ToLower().Replace(".par2", "");
                int dotposition = tmpArchiveName.LastIndexOf(".");
                if (dotposition > 0)
                    if (tmpArchiveName.LastIndexOf(".vol") == dotposition)
                        if (dotposition < tmpArchiveName.LastIndexOf("+"))
                        {
                            tmpArchiveName = tmpArchiveName.Substring(0, tmpArchiveName.LastIndexOf(".vol"));
                        }

                return tmpArchiveName;
            }

            // A name whose only dot is its first character, or that has no dot, is returned
            // unchanged and keeps its case.
            if (tmpArchiveName.LastIndexOf(".") > 0)
            {
                tmpArchiveName = tmpArchiveName.ToLower();
                tmpArchiveName = tmpArchiveName.Substring(0, tmpArchiveName.LastIndexOf("."));
            }
            return tmpArchiveName;
        }




        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        /// <summary>
        /// Walks backwards so that RemoveAt doesn't shift entries not yet visited. Going forwards,
        /// removing index 2 would move index 3 into its place, and that entry would be skipped.
        /// </summary>
        private void RemoveFilesAlreadyUsed(ArchiveFileCollection myFileCollection)
        {


            for (int index = myFileCollection.Count - 1; index >= 0; index--)
            {
                ArchiveFile testme = myFileCollection.Item(index);
                if (testme != null)
                {
                    if (this.IsFileAleadyInArchive(testme))
                    {
                        myFileCollection.RemoveAt(index);
                    }

                }
            }
        }
        /// <summary>
        /// The extension is compared exactly, dot and case included: with ".1", "a.1" is removed
        /// but "a.01" and "a.10" are kept. Like RemoveFilesAlreadyUsed, it walks backwards so
        /// removals don't skip entries.
        /// </summary>
        private void RemoveFilesWithExtension_X(ArchiveFileCollection myFileCollection, string Extension)
        {

            for (int index = myFileCollection.Count - 1; index >= 0; index--)
            {
                ArchiveFile testme = myFileCollection.Item(index);
                if (testme != null)
                {
                    if (testme.FileInfo.Extension == Extension)
                    {
                        myFileCollection.RemoveAt(index);
                    }

                }
            }
        }

    }
}
