using MobileDevice;

namespace ZALRELIN.Device
{
}
