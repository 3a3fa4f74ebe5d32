using System;
using System.Collections;


namespace TwoSided.Collections
{
    /// <summary>
    /// Summary description for ParFileCollection.
    /// </summary>
    public class ParFileCollection : CollectionBase
    {
        public ParFileCollection()
        {
        }

        #region ParFile methods


        /// <summary>
        /// Add a par file to our List unless one with the same file name is already there
        /// </summary>
        /// <param name="anParFile">The par file</param>
        public void Add(DataObjects.ParFile anParFile)
        {
            // Duplicate file names are dropped silently, not replaced; the compare is
            // case-sensitive.
            foreach (DataObjects.ParFile myParFile in this.List)
            {
                if (anParFile.FileName == myParFile.FileName)
                {
                    return;
                }
            }
            List.Add(anParFile);
        }

        /// <summary>
        /// Remove a par file from our collection
        /// </summary>
        /// <param name="index">The index of the par file to remove</param>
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
                // Remove the par file from the List
                List.RemoveAt(index);
                return true;
            }
        }

        /// <summary>
        /// Return an object from our ArrayList
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public DataObjects.ParFile Item(int Index)
        {
            return (DataObjects.ParFile)List[Index];
        }

        #endregion
    }
}
