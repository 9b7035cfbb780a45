/*
 * Page contract: loads data for a resource node, holds an InfoType, and raises an event carrying
 * an int when loading is done.
 */
using System;
using WUL.Ctrls;
using ZALRELIN.Device;
namespace IxtaDor
{
    public interface IInfoPage : IResPage
    {
        InfoType InfoType { get; set; }
        event Action<int> LoadDataCompleted;
        void LoadData(IxtaDor.DeviceRes.IResNode resNode);
    }
}
