namespace LanraTro.Clipboard
{
    /// <summary>
    /// A interface for anything to manage your clipboard (copy and paste characters)
    /// Use a snapshot of clipboard
    /// </summary>
    public abstract class SecureClipboardReader
    {
        /// <summary>
        /// Open the system clipboard
        /// </summary>
        public abstract void OpenClipboard_();
        /// <summary>
        /// Save a copy of the clipboard inside a character array.
        /// </summary>
        public abstract void MakeSnapshotOfClipboard();
        /// <summary>
        /// Erase the snapshot out of the memory
        /// </summary>
        public abstract void EraseSnapshot();
        /// <summary>
        /// Clear the secure clipboard
        /// </summary>
        public abstract void ClearClipboard();
        /// <summary>
        /// Close the secure clipboard.
        /// </summary>
        public abstract void CloseClipboard_();
        /// <summary>
        /// Check a text representation in the snapshot.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsTextInClipboard();
         /// <summary>
        /// Get the length of the text representation in the snapshot.
        /// </summary>
        /// <returns></returns>
        public abstract int GetLength();
        /// <summary>
        /// Get a character of the text representation at position in the snapshot.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public abstract char GetChar(int position);
    }
}
