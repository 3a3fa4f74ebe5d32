using System;
using System.Collections;
using TwoSided.DataObjects;

namespace TwoSided.Collections
{
    /// <summary>
    /// Summary description for ArchiveFileCollection.
    /// </summary>
    public class ArchiveFileCollection : CollectionBase
    {
        public ArchiveFileCollection()
        {
        }

        /// <summary>
        /// Add an archive file to our List, or merge it with a par2 entry of the same name
        /// </summary>
        /// <param name="anArchiveFile">The archive file</param>
        public void Add(ArchiveFile anArchiveFile)
        {
            try
            {
                for (int j = 0; j < List.Count; j++)
                {
                    ArchiveFile myArchiveFile = (ArchiveFile)List[j];
                    //file already exists as file, return.
                    if (anArchiveFile.FileInfo != null &&
                        myArchiveFile.FileInfo != null)
                    {
                        if (anArchiveFile.FileInfo.FullName == myArchiveFile.FileInfo.FullName)
                        {
                            return;
                        }
                    }


                    //well check if this is a PAR file in the collection
                    if (myArchiveFile.PAR2_FileInfo != null && anArchiveFile.FileInfo != null)
                    {
                        //check for a filename match
                        if (anArchiveFile.FileInfo.Name == myArchiveFile.PAR2_FileInfo.FileName)
                        {
                            //update the .PAR prop with a new .PAR when we find one
                            anArchiveFile.PAR2_FileInfo = myArchiveFile.PAR2_FileInfo;
                            List[j] = anArchiveFile;

                            return;
                        }
                    }
                }
                List.Add(anArchiveFile);

            }
            catch (Exception exc)
            {
                throw new Exception("Auw", exc);
            }
        }






        /// <summary>
        /// 
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="i64FileLength"></param>
        /// <param name="aFolderName"></param>
        public void Add(string FileName, ulong i64FileLength, string aFolderName)
        {
            try
            {


                string tmpFileName1;
                string tmpFileName2;

                foreach (ArchiveFile myArchiveFile in this.List)
                {

                    tmpFileName1 = "";
                    tmpFileName2 = "";
                    if (myArchiveFile.FileInfo != null)
                    {
                        tmpFileName1 = myArchiveFile.FileInfo.Name;
                    }
                    if (myArchiveFile.PAR2_FileInfo != null)
                    {
                        tmpFileName2 = myArchiveFile.PAR2_FileInfo.FileName;
                    }
                    //file in list as split or par2
                    if (tmpFileName1 == FileName || tmpFileName2 == FileName)
                    {
                        //update length info
                        if (myArchiveFile.PAR2_FileInfo == null)
                        {
                            myArchiveFile.PAR2_FileInfo = new ParFile(FileName, i64FileLength, aFolderName);
                        }
                        else
                        {
                            myArchiveFile.PAR2_FileInfo.FileName = FileName;
                            // The length is a ulong cast to long; the value wraps for sizes above
                            // long.MaxValue.
                            myArchiveFile.PAR2_FileInfo.FileLength = (long)i64FileLength;
                        }
                        return;
                    }
                }
                ParFile tmpPAR2 = new ParFile(FileName, i64FileLength, aFolderName);
                ArchiveFile tmpArchiveFile = new ArchiveFile(tmpPAR2);

                tmpArchiveFile.FileType = TwoSided.Tools.ArchiveFileRecognizer.DetermineArchiveTypeFromName(FileName);
                List.Add(tmpArchiveFile);





            }
            catch (Exception exc)
            {
                throw new Exception("Auw", exc);
            }
        }

        /// <summary>
        /// Remove an archive file from our collection
        /// </summary>
        /// <param name="index">The index of the archive file to remove</param>
        /// <returns>True if successful, false if there was an error</returns>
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
                // Remove the archive file from the List
                List.RemoveAt(index);
                return true;
            }
        }

        /// <summary>
        /// Return an object from our ArrayList
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public ArchiveFile Item(int Index)
        {
            return (ArchiveFile)List[Index];
        }




    }
}
