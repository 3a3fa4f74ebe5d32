using System;

namespace TwoSided.DataObjects
{
    /// <summary>
    /// A file as a PAR2 set lists it: its name and length, and the folder of that PAR2 set.
    /// </summary>
    public class ParFile
    {
        private string _FileName;
        private long _FileLength;
        private string _FolderName;

        public ParFile(string aFileName, ulong i64FileLength, string aFolderName)
        {
            _FileName = aFileName;
            _FileLength = (long)i64FileLength;
            _FolderName = aFolderName;
        }

        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        public long FileLength
        {
            get
            {
                return _FileLength;
            }
            set
            {
                _FileLength = value;
            }
        }

        public string FolderName
        {
            get
            {
                return _FolderName;
            }
        }
    }
}
