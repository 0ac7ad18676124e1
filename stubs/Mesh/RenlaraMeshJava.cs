// Stand-in for the Java side of com/renlara/meshlibrary/renlaraMesh (bound by 004): passes MeshService's messages on to the app's two handlers.
using System.Runtime.CompilerServices;
using Android.OS;
using Android.Runtime;
using Com.Csr.Mesh;

namespace Com.Renlara.Meshlibrary
{
    // Reached through the JNI handle table: the binding's constructor, methods and static field find these by their [Register] names.
    internal sealed class RenlaraMeshJava
    {
        [Register("mRenlaraMeshHandler")]
        static Handler mRenlaraMeshHandler = new RenlaraMeshMsgHandler();
        static Handler meshHandler, statusHandler;

        [ModuleInitializer]
        internal static void Register() => JNIEnv.RegisterClass("com/renlara/meshlibrary/renlaraMesh", typeof(RenlaraMeshJava));

        [Register("InstallMeshHandler", "(Landroid/os/Handler;)V", "")]
        void InstallMeshHandler(Handler handler) => meshHandler = handler;

        [Register("InstallStatusHandler", "(Landroid/os/Handler;)V", "")]
        void InstallStatusHandler(Handler handler) => statusHandler = handler;

        [Register("UnInstallMeshHandler", "()V", "")]
        void UnInstallMeshHandler() => meshHandler = null;

        [Register("UnInstallStatusHandler", "()V", "")]
        void UnInstallStatusHandler() => statusHandler = null;

        // Bridge and association messages go to the mesh handler as they are; lamp data (What 16, one DATAn byte each,
        // Arg1 the count), group slots (What 3) and heard lamps (What 4096) go to the status handler.
        sealed class RenlaraMeshMsgHandler : Handler
        {
            public override void HandleMessage(Message msg)
            {
                var status = new Message();
                status.Data.PutInt("DEVICEID", msg.Data.GetInt("DEVICEID"));
                switch (msg.What)
                {
                    case MeshService.MessageDataReceived:
                        var data = msg.Data.GetByteArray("DATA");
                        (status.What, status.Arg1) = (16, data.Length);
                        for (var i = 0; i < data.Length; i++)
                            status.Data.PutByte("DATA" + i, (sbyte)data[i]);
                        break;
                    case MeshService.MessageGroupIds:
                        var groups = msg.Data.GetByteArray("GROUPS");
                        status.What = 3;
                        for (var i = 0; i < groups.Length; i++)
                            status.Data.PutByte("GROUP" + i, (sbyte)groups[i]);
                        break;
                    case MeshService.MessageDeviceHeard:
                        status.What = 4096;
                        break;
                    default:
                        meshHandler?.SendMessage(new Message { What = msg.What, Arg1 = msg.Arg1, Data = msg.Data });
                        return;
                }
                statusHandler?.SendMessage(status);
            }
        }
    }
}
