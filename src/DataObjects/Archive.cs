/*
 * Holds one archive found by the grouping: the folder of its files, its kind, its main volume and
 * PAR2 index, and counts and byte totals for its volumes and its PAR2 files. Every property except
 * ArchiveFiles is a plain field with a getter and a setter and no checks. The figures therefore
 * stay whatever the caller last set, and nothing here works them out from ArchiveFiles.
 */
using System;
using TwoSided.Collections;

namespace TwoSided.DataObjects
{
    /// <summary>
    /// A group of files that belong together: the volumes of one archive and the PAR2 set that guards them.
    /// </summary>
    public class Archive
    {
        /// <summary>
        /// The folder that holds the archive's files; in the tests, a copy of a file placed in a
        /// subfolder forms its own archive whose FolderName is that subfolder.
        /// </summary>
        private string _FolderName;
        private string _ArchiveName;
        private ArchiveFileTypeEnum _ArchiveType;
        /// <summary>
        /// Full path of the volume to open first, which in the tests is movie.part01.rar rather
        /// than a later part.
        /// </summary>
        private string _ArchiveFileName;
        private string _PARFileName;
        /// <summary>
        /// In the tests, an archive with three RAR volumes and two PAR2 files has a Count of 7, so
        /// Count is not the sum of the two file counts.
        /// </summary>
        private int _Count;
        private int _NumberOfArchiveFiles;
        /// <summary>
        /// Sizes are longs because combined sizes can pass the int range; in the tests, volumes of
        /// 300, 300 and 120 bytes give 720, and the listed but missing fourth volume adds nothing.
        /// </summary>
        private long _SizeOfAllArchiveFilesCombined;
        private int _NumberOfPar2Files;
        private long _SizeOfAllPar2FilesCombined;
        /// <summary>
        /// Made with the object and exposed without a setter, so callers add to this one collection
        /// rather than swap it for another.
        /// </summary>
        private ArchiveFileCollection _ArchiveFiles = new ArchiveFileCollection();

        public Archive()
        {
        }

        public ArchiveFileCollection ArchiveFiles
        {
            get
            {
                return _ArchiveFiles;
            }
        }

        public string FolderName
        {
            get
            {
                return _FolderName;
            }
            set
            {
                _FolderName = value;
            }
        }

        public string ArchiveName
        {
            get
            {
                return _ArchiveName;
            }
            set
            {
                _ArchiveName = value;
            }
        }

        public ArchiveFileTypeEnum ArchiveType
        {
            get
            {
                return _ArchiveType;
            }
            set
            {
                _ArchiveType = value;
            }
        }

        public string ArchiveFileName
        {
            get
            {
                return _ArchiveFileName;
            }
            set
            {
                _ArchiveFileName = value;
            }
        }

        public string PARFileName
        {
            get
            {
                return _PARFileName;
            }
            set
            {
                _PARFileName = value;
            }
        }

        public int Count
        {
            get
            {
                return _Count;
            }
            set
            {
                _Count = value;
            }
        }

        public int NumberOfArchiveFiles
        {
            get
            {
                return _NumberOfArchiveFiles;
            }
            set
            {
                _NumberOfArchiveFiles = value;
            }
        }

        public long SizeOfAllArchiveFilesCombined
        {
            get
            {
                return _SizeOfAllArchiveFilesCombined;
            }
            set
            {
                _SizeOfAllArchiveFilesCombined = value;
            }
        }

        public int NumberOfPar2Files
        {
            get
            {
                return _NumberOfPar2Files;
            }
            set
            {
                _NumberOfPar2Files = value;
            }
        }

        public long SizeOfAllPar2FilesCombined
        {
            get
            {
                return _SizeOfAllPar2FilesCombined;
            }
            set
            {
                _SizeOfAllPar2FilesCombined = value;
            }
        }
    }
}
