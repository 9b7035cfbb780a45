namespace ZALRELIN.Device
{
}
