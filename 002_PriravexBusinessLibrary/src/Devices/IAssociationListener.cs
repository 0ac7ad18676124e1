/*
 * Callbacks for device association; each one identifies the device by an int uuidHash, and only
 * newUuid also supplies the uuid string.
 */
using System;

namespace Priravex.BusinessLibrary.Devices
{
    public interface IAssociationListener
    {
        void newUuid(String uuid, int uuidHash, int rssi, int ttl);
        void newAppearance(int uuidHash, byte[] appearance, String shortName);
        void deviceAssociated(bool success, String message, int uuidHash);
        void associationProgress(int _progress, int uuidHash);
    }
}
