/*
 * Group assignment per device model: count the group slots, set a slot's group id, or read it back
 * by index.
 */
namespace Priravex.BusinessLibrary.Mesh
{
    public interface IGroupModelApi
    {
        int GetNumModelGroupIds(int deviceId, int modelNo);

        int
        SetModelGroupId(int deviceId, int modelNo, int goupIndex, int instance, int groupId);

        int GetModelGroupId(int deviceId, int modelNo, int groupIndex);
    }

}
