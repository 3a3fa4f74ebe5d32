/*
 * Pairs a file on disk with the PAR2 entry that lists it, and each constructor fills one side.
 * FileInfo is fixed at construction, while PAR2_FileInfo and FileType stay settable so an entry
 * can be typed and matched later; FileType starts as UNKNOWN.
 */
using System;
using System.IO;

namespace TwoSided.DataObjects
{
    /// <summary>
    /// One file of an archive: found on disk (FileInfo), listed by a PAR2 set (PAR2_FileInfo), or both.
    /// </summary>
    public class ArchiveFile
    {
        private FileInfo _FileInfo;
        private ParFile _PAR2_FileInfo;
        private ArchiveFileTypeEnum _FileType;

        public ArchiveFile(FileInfo aFileInfo)
        {
            _FileInfo = aFileInfo;
        }

        public ArchiveFile(ParFile aParFile)
        {
            _PAR2_FileInfo = aParFile;
        }

        public FileInfo FileInfo
        {
            get
            {
                return _FileInfo;
            }
        }

        public ParFile PAR2_FileInfo
        {
            get
            {
                return _PAR2_FileInfo;
            }
            // Settable so that a file found on disk can take over the name and length that a PAR2
            // set gave for it.
            set
            {
                _PAR2_FileInfo = value;
            }
        }

        public ArchiveFileTypeEnum FileType
        {
            get
            {
                return _FileType;
            }
            set
            {
                _FileType = value;
            }
        }
    }
}
