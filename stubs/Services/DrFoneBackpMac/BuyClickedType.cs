// Stands for the buy-type enum of the host's native DrFoneConnection framework.
// 009's ModuleURLManager binding passes it to the framework as an int; 009 only ever casts numbers to it.
namespace SyroMex.DrFoneBackpMac
{
    public enum BuyClickedType
    {
    }
}
