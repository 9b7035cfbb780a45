/*
 * Two enums: a folder's open or closed state, and the kind of value a column holds.
 */
namespace IxtaDor
{
    public enum FolderType
    {
        Open = 0, Closed = 1
    }
    public enum ColumDataType
    {
        cdtDouble,
        cdtLong,
        cdtDatdTime,
        cdtInt,
        cdtOthers,
    }
}
