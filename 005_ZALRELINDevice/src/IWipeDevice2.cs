
namespace ZALRELIN.Device
{
}
