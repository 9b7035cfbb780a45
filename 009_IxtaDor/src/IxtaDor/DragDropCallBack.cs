/*
 * Defines a callback signature that is handed the drop location as a string.
 */
namespace IxtaDor
{
    public delegate void DragDropCallBack(string dropLocation);
}
