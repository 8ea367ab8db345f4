/*
 * Event data holding one FileEntry, read through GetItem.
 */
using System;

public sealed class ItemEventArgs : EventArgs
{
    private FileEntry item;
    public FileEntry GetItem() { return item; }
    private void SetItem(FileEntry value) { item = value; }
}
