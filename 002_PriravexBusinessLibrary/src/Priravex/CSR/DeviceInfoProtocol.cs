/*
 * Sends command packets to a device over the mesh data model and keeps transfer progress in public
 * static fields shared by all callers. StartSendCmdData builds a buffer of command type, length
 * and data, then sends the first packet with sequence 0. Each later SendNextPacket call sends the
 * next chunk under the next sequence number until it returns 0. Because the state is static, a new
 * StartSendCmdData call replaces the buffer and device that SendNextPacket works from, and
 * ResetBridge later sets that device to 0. getDeviceMac, requestDeviceInfo and ResetBridge each
 * send a single fixed packet.
 */
using System;

using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Bluetooth;
using Xamarin.Forms;


using System.Threading.Tasks;


using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Devices;


using System.Numerics;

/// <summary>
/// Protocol specification for managing device information and control
/// </summary>
namespace Priravex.CSR
{
	public class DeviceInfoProtocol
	{
        /// <summary>
        /// Each request code pairs with a response code one higher; getDeviceMac sends 0x14 and
        /// ResetBridge sends 0x12 as the command byte.
        /// </summary>
        public enum CSRCommand
        {
            JINOU_DEVICE_TRANS_ACK = 0x10,
            JINOU_DEVICE_TRANS_TEST = 0x11,
            JINOU_DEVICE_MESH_RESET_REQ = 0x12,
            JINOU_DEVICE_MESH_RESET_RSP = 0x13,
            JINOU_DEVICE_MAC_REQ = 0x14,
            JINOU_DEVICE_MAC_RSP = 0x15,
            JINOU_DEVICE_SET_TIME_REQ = 0x16,
            JINOU_DEVICE_SET_TIME_RSP = 0x17,
            JINOU_DEVICE_GET_TIME_REQ = 0x18,
            JINOU_DEVICE_GET_TIME_RSP = 0x19,
            JINOU_DEVICE_GET_VERSION_REQ = 0x1A,
            JINOU_DEVICE_GET_VERSION_RSP = 0x1B,
            JINOU_DEVICE_SET_LIGHT_TIME_START_REQ = 0x1C,
            JINOU_DEVICE_SET_LIGHT_TIME_START_RSP = 0x1D,
            JINOU_DEVICE_SET_LIGHT_TIME_CONTINUE_REQ = 0x1E,
            JINOU_DEVICE_SET_LIGHT_TIME_CONTINUE_RSP = 0x1F,
            JINOU_DEVICE_GET_LIGHT_TIME_START_REQ = 0x20,
            JINOU_DEVICE_GET_LIGHT_TIME_START_RSP = 0x21,
            JINOU_DEVICE_GET_LIGHT_TIME_CONTINUE_REQ = 0x22,
            JINOU_DEVICE_GET_LIGHT_TIME_CONTINUE_RSP = 0x23,
            JINOU_DEVICE_GET_LIGHT_STATUS_REQ = 0x24,
            JINOU_DEVICE_GET_LIGHT_STATUS_RSP = 0x25,
            JINOU_DEVICE_SET_NAME_REQ = 0x26,
            JINOU_DEVICE_SET_NAME_RSP = 0x27,
        }

		private static byte REQUEST_INFO_OPCODE = 0x01;
		private static byte SET_INFO_OPCODE     = 0x03;
		private static byte RESET_INFO_OPCODE   = 0x04;
        public static int PACKET_START_SEQ = 0; 
        public static int curdeviceID = 0x00010000;
        public static byte[] sendpacket = null;
        public static int packetlen = 0;
        public static int seqno = 0;
        public static int sendlen = 0;
        public static int copylen = 0;
        public static int sendsize = 64;
        public static byte[] checkbyte = null;
        public static byte[] resendpkt = null;
        public static int PACKET_SIZE = 10;
        public static  byte[] resetBridgeCmd = null;
		/// <summary>
		/// Request access to the device information
		/// </summary>
		/// <param name="deviceId">Device Identifier</param>
		public static void requestDeviceInfo(int deviceId)
		{
			// This ten-byte buffer goes straight to SendData without the 0x10 0x06 header that
			// MeshHelper adds.
			byte[] buffer =
			{
				REQUEST_INFO_OPCODE, 0x00, 0x00, 0x00, 0x00, // padding
				0x00, 0x00, 0x00, 0x00, 0x00                 // padding
			};

            DependencyService.Get<IDataModelApi>().SendData(deviceId, buffer ,false);
		}

		/// <summary>
		/// Calculates the checksum provided a buffer array and length
		/// </summary>
		/// <returns>The checksum byte.</returns>
		/// <param name="buffer">Byte Buffer to perform checksum on</param>
		/// <param name="length">Length of the buffer array</param>
		public static byte checksum(byte[] buffer, int length)
		{
			// The byte sum wraps modulo 256, and only the first length entries count.
			byte cksum = 0;
			for (int i = 0; i < length; i++)
				cksum += buffer[i];

			return cksum;
		}
		public static int getDeviceMac(int deviceId)
		{
			int result = 0;
            curdeviceID = deviceId;
            byte[] command ={ 0x14, 0x00, 0x00, 0x00 };
            // Negating the byte sum makes all four command bytes add to 0 modulo 256: 0 - 0x14
            // gives 0xEC.
            command[3] = (byte)(0-checksum(command, command.Length));

            // This local array hides the static sendpacket field, which stays unchanged; the
            // packet is the sequence byte, 0x14, two zero bytes and the check byte.
            byte[] sendpacket = { (byte)PACKET_START_SEQ, 0x14, 0x00, 0x00, 0x00 };
            sendpacket[4] = command[3];
            result = DependencyService.Get<IDataModelApi>().SendData(deviceId, sendpacket,false);
			return result;
		}
        public static int StartSendCmdData(int deviceId, byte cmdtype, byte[] dat)
		{
			int result = 0;
            curdeviceID = deviceId;
            if (dat != null)
            {
                sendsize = dat.Length;
            }
            else
            {
                sendsize = 0;
            }
            // checkbyte holds the command type, a length byte, then the data; the length is masked
            // to one byte, so 300 data bytes would be announced as 44.
            checkbyte = new byte[sendsize + 2];
            for (int j = 0; j < sendsize; j++)
            {
                checkbyte[j + 2] = dat[j];
            }
            checkbyte[0] = cmdtype;
            checkbyte[1] = (byte)(sendsize & 0xFF);
            
            seqno = 0;
            sendlen = 0;
            packetlen = 0;
            // The first packet carries the sequence byte, command, length and up to PACKET_SIZE -
            // 3 data bytes. Example with 20 data bytes: packet 0 carries 7 data bytes, packet 1
            // carries 9 and packet 2 carries 4. With 3 bytes a single six-byte packet is sent;
            // with null data the packet is just sequence, command and 0.
            if (sendsize >= PACKET_SIZE - 3)
            {
                resendpkt = new byte[PACKET_SIZE];
                Array.Copy(checkbyte, 0, resendpkt, 1, 2 + PACKET_SIZE - 3);
                sendlen += PACKET_SIZE - 3;
            }
            else
            {
                resendpkt = new byte[3 + sendsize];
                System.Array.Copy(checkbyte, 0, resendpkt, 1, 2 + sendsize);
                sendlen += sendsize;
            }
            resendpkt[0] = (byte)seqno;

            result = DependencyService.Get<IDataModelApi>().SendData(deviceId, resendpkt,false);
			return result;
		}

        public static int SendNextPacket()
        {
            int result = 0;
            // Returns 1 after sending a packet and 0 once sendlen reaches sendsize. Later packets
            // carry up to PACKET_SIZE - 1 data bytes after the sequence byte, which wraps to 0
            // after 255 when cast to a byte.
            if (sendlen < sendsize)
            {
                seqno++;
                if (sendsize - sendlen > PACKET_SIZE - 1)
                {
                    copylen = PACKET_SIZE - 1;
                    resendpkt = new byte[copylen + 1];
                    System.Array.Copy(checkbyte, 2 + sendlen, resendpkt, 1, copylen);
                    resendpkt[0] = (byte)seqno;
                    DependencyService.Get<IDataModelApi>().SendData(curdeviceID, resendpkt,false);
                }
                else
                {
                    copylen = sendsize - sendlen;
                    resendpkt = new byte[copylen+1];
                    System.Array.Copy(checkbyte, 2 + sendlen, resendpkt, 1, copylen);
                    resendpkt[0] = (byte)seqno;
                    DependencyService.Get<IDataModelApi>().SendData(curdeviceID, resendpkt,false);
                }
                sendlen += copylen;
                result = 1;
            }
            return result;
        }

        public static void ResetBridge(byte[] byteArray, BluetoothDevice device)
        {
            BluetoothManager.BluetoothAdapter.StartReset(byteArray, device);
            // StartReset is called first. One second later a background task sets curdeviceID to 0
            // and sends sequence 0 and command 0x12 with length 0, the same framing
            // StartSendCmdData uses for empty data. The method returns before that send happens.
            Task.Factory.StartNew(new Action(async () =>
            {
                await Task.Delay(1000);
                curdeviceID = 0x0000;
                resetBridgeCmd = new byte[3];
                resetBridgeCmd[0] = 0x00;
                resetBridgeCmd[1] = 0x12;
                resetBridgeCmd[2] = 0x00;
                DependencyService.Get<IDataModelApi>().SendData(curdeviceID, resetBridgeCmd,false);

            }));
        }
    }


}
