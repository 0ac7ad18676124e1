/*
 * Builds the command frames a mesh device understands and sends them through the platform
 * IDataModelApi, and assigns groups through IGroupModelApi. Most public methods fill a six-byte
 * payload whose first byte selects the operation, then hand it to SendTransparent, which adds a
 * two-byte vendor-model header. Schedules and clock values are packed bit by bit: EncodeTimeRange
 * and EncodeDateTime produce five-byte bodies, and GetTimeRange and DecodeDateTime read the same
 * layouts back. CheckDateTime compares a device time with the local clock and resyncs it through
 * SyncDate and SetDate when they differ.
 */
using System;
using System.Collections.Generic;
using Priravex.BusinessLibrary.Devices;
using Xamarin.Forms;
using Device = Priravex.BusinessLibrary.Devices.Device;
using Effect = Priravex.BusinessLibrary.Devices.Effect;

namespace Priravex.BusinessLibrary.Mesh
{
    public static class MeshHelper
    {
        /// <summary>
        /// SetDate sends nothing for a DateTime whose year is below this value.
        /// </summary>
        private const int CST_MIN_YEAR = 2018;

        /// <summary>
        /// Group changes are written to both of these model numbers so the two models stay in step.
        /// </summary>
        private static int MODEL_NUMBER_DATA = 8;
        private static int MODEL_NUMBER_LIGHT = 20;

        /// <summary>
        /// Prepends the fixed header 0x10 0x06, so a six-byte payload becomes an eight-byte frame,
        /// and returns whatever SendData returns; data must not be null.
        /// </summary>
        private static int SendTransparent(int device_id, byte[] data)
        {
            // send command through mesh model (vendor model)
            byte[] commByteArray = new byte[data.Length + 2];
            // 0x10 0x06  offset = 2
            commByteArray[0] = 0x10;
            commByteArray[1] = 0x06;
            System.Array.Copy(data, 0, commByteArray, 2, data.Length);
            return DependencyService.Get<IDataModelApi>().SendData(device_id, commByteArray,false);
        }

        public static void SetPowerMode(int device_id, PowerMode mode)
        {
            // The third byte is 0x05 only for the two temporary modes and 0x00 otherwise; the mode
            // value itself travels as the second byte.
            byte iv0 = (byte)((mode == PowerMode.TMP_OFF || mode == PowerMode.TMP_ON) ? 0x05 : 0x00);
            var byteArray = new byte[] {0x02, (byte) mode, iv0, 0x00, 0x00, 0x00};
            SendTransparent(device_id, byteArray);
        }

        public static void SendColorX1(int device_id, byte r, byte g, byte b)
	    {
		    var byteArray = new byte[] { 0x03, 0x20, r, g, b, 0x00 };
            SendTransparent(device_id, byteArray);
	    }

        public static void SendVolatileColorX1(int device_id, byte r, byte g, byte b)
	    {
		    var byteArray = new byte[] { 0x16, 0x20, r, g, b, 0x00 };
            SendTransparent(device_id, byteArray);
	    }

	    public static void SendBasicColor(int _device_id, BasicColor _color)
	    {
		    // Unlike SendColorX1, which sends raw r, g, b after 0x20, this form sends 0x10, then
		    // 0xFF, then the BasicColor enum value.
		    var byteArray = new byte[] { 0x03, 0x10, 0xFF, (byte) _color, 0x00, 0x00 };
            SendTransparent(_device_id, byteArray);
	    }

		public static void GetCurrentFXRequest(int device_id)
		{
			var byteArray = new byte[] { 0x04, 0x00, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
		}

        /// <summary>
        /// The only request here that hands SendTransparent's result back to the caller.
        /// </summary>
        public static int StatusRequest(int device_id)
	    {
		    var byteArray = new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 };
		    return SendTransparent(device_id, byteArray);
	    }

        public static void SendEffect( int device_id, Effect fx )
        {
            // Each Param value is cast to byte, so an integer above 255 keeps only its low eight
            // bits.
            byte[] array = {
                (byte)0x03, // set default user fx
                (byte)fx.CurrentEffect,
                (byte)fx.Param_1.Value,
                (byte)fx.Param_2.Value,
                (byte)fx.Param_3.Value,
                (byte)fx.Param_4.Value
            };
            SendTransparent( device_id, array );
        }

        public static void StoreEffect(int device_id, byte storageIndex, Effect fx)
        {
	        // Slot numbers count from 1: slot 1 gives leading byte 0x17 and slot 2 gives 0x18;
	        // slot 0 would give 0x16, the same leading byte SendVolatileEffect uses.
	        byte[] array = {
		        (byte)(0x17 + (storageIndex-1)),
		        (byte)fx.CurrentEffect,
		        (byte)fx.Param_1.Value,
		        (byte)fx.Param_2.Value,
		        (byte)fx.Param_3.Value,
		        (byte)fx.Param_4.Value
	        };
	        SendTransparent(device_id, array);
        }

		public static void GetStoredEffectRequest(int device_id, byte index)
	    {
            byte[] array = {
                (byte)0x04,
                (byte)index,
                (byte)0x00,
                (byte)0x00,
                (byte)0x00,
                (byte)0x00,
            };
            SendTransparent( device_id, array );
	    }

        public static void SendVolatileEffect( int device_id, Effect fx)
        {
            byte[] array = {
                (byte)0x16, 
                (byte)fx.CurrentEffect,
                (byte)fx.Param_1.Value,
                (byte)fx.Param_2.Value,
                (byte)fx.Param_3.Value,
                (byte)fx.Param_4.Value
            };
            SendTransparent( device_id, array );
        }

        public static void AddGroupToDevice(Device dev, int device_id, int index, int group_id)
        {
	        // The same index and model-group index 0 are written to both the light model and the
	        // data model.
	        int index_model_group_id = 0;
            DependencyService.Get<IGroupModelApi>().SetModelGroupId(device_id, MODEL_NUMBER_LIGHT, index, index_model_group_id, group_id);
            DependencyService.Get<IGroupModelApi>().SetModelGroupId(device_id, MODEL_NUMBER_DATA, index, index_model_group_id, group_id);
        }

    	public static void RemoveGroupToDevice(Device dev, int device_id, int index)
	    {
	        int index_model_group_id = 0;
            // Removal writes group id 0 into the same slot on both models.
            DependencyService.Get<IGroupModelApi>().SetModelGroupId(device_id, MODEL_NUMBER_LIGHT, index, index_model_group_id, 0);
		    DependencyService.Get<IGroupModelApi>().SetModelGroupId(device_id, MODEL_NUMBER_DATA, index, index_model_group_id, 0);
	    }

        public static void SyncDate(int deviceId)
        {
		    DateTime date_time = DateTime.Now;
		    SetDate(deviceId, date_time);
	    }

	    public static void SetDate(int device_id, DateTime date_time)
	    {
		     // EncodeDateTime always returns five bytes, which are shifted one place right behind
		     // opcode 0x05.
		     if (date_time.Year >= CST_MIN_YEAR)
		     {
			     byte[] data2 = EncodeDateTime(date_time);
			     if (data2.Length == 5)
			     {
				    byte[] byteArray = new byte[6];
				    System.Array.Copy(data2, 0, byteArray, 1, 5);
				    byteArray[0] = 0x05;
                    SendTransparent(device_id, byteArray);
                }
            }
	    }

	    /// <summary>
	    /// Returns true only when the device time falls on the same local calendar day and within
	    /// one minute of now; in every other case it resyncs the device and returns false. Example:
	    /// now 10:05 and device 10:03 give a difference of 2, so SyncDate runs.
	    /// </summary>
	    public static bool CheckDateTime(int deviceId, DateTime time)
	    {
		    bool result = false;
		    DateTime date_time = DateTime.Now;

		    if( !IsSameDate(date_time, time) )
    		    SyncDate(deviceId);
		    else
		    {
			    if( Math.Abs(DiffTime(date_time, time)) > 1 )
				    SyncDate(deviceId);
			    else
				    result = true;
		    }
		    return result;
	    }

	    /// <summary>
	    /// Compares minutes since midnight and ignores seconds and dates: 10:05 minus 10:03 is 605
	    /// - 603 = 2.
	    /// </summary>
	    public static int DiffTime( DateTime now, DateTime other )
	    {
		    int lnow = now.Hour * 60 + now.Minute;
		    int lthis = other.Hour * 60 + other.Minute;
		    return lnow - lthis;
	    }

	    public static bool IsSameDate( DateTime now, DateTime other)
	    {
		    return other.Year == now.Year
				    && other.Month == now.Month
				    && other.Day == now.Day;
	    }

	    public static void DateTimeRequest(int device_id)
	    {
		    var byteArray = new byte[] { 0x06, 0x00, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
	    }

        public static void SetGroupTimeRange(int device_id, byte[] data)
        {
            // A body of any length other than exactly five bytes is dropped without sending.
            if(data.Length == 5)
            {
                byte[] byteArray = new byte[6];
                System.Array.Copy(data, 0, byteArray, 1, 5);
                byteArray[0] = 0x0E;
                SendTransparent(device_id, byteArray);
            }
	    }

        public static void SetWeeklyGroup( int device_id, byte offset, byte days )
        {
            // Writes the same days value for two consecutive slots, offset and offset + 1; offset
            // 255 wraps the second slot to 0.
            byte[] array = {
                (byte)0x09,
                offset,
                days,
                (byte)(offset+1),
                days,
                (byte)0x00
            };
            SendTransparent(device_id, array);
        }

        public static void GetSpecialDayRequest(int device_id, byte index)
	    {
		    var byteArray = new byte[] { 0x0C, index, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
	    }

        public static void SetSpecialDay( int device_id, byte offset, SpecialDay day)
        {
	        // The third byte is 0x08 plus the day's Index, and Year, Month and Day are each cast
	        // to one byte, so a year above 255 keeps only its low eight bits.
	        byte[] array = { (byte)0x0B,
		        offset,
		        (byte)(0x08 + day.Index),
		        (byte)day.Year,
					    (byte)day.Month,
					    (byte)day.Day
	        };
            SendTransparent(device_id, array);
        }

        public static void RemoveSpecialDay( int device_id, byte[] offset )
        {
	        byte[] array = {
                (byte)0x0D,
				0x00, // offset
				0x00,
				0x00,
				0x00,
				0x00,
	        };
            // Copies at most five offsets after the 0x0D opcode; a shorter array leaves the
            // remaining bytes at zero, and extra entries are ignored.
            for (int i = 0; i < offset.Length && i < 5; ++i)
            {
                array[i + 1] = offset[i];
            }
            SendTransparent(device_id, array );
        }

        public static void SendDayTimeRange( int device_id, byte offset, SpecialDay day )
        {
            byte[] data;

            // Only the day's TimeRangePriravexH1 range is sent, encoded with the slot offset as
            // its index.
            data = EncodeTimeRange(day.TimeRangePriravexH1, offset);
            if (data.Length == 5)
            {
                byte[] array = new byte[6];
                System.Array.Copy(data, 0, array, 1, 5);
                array[0] = 0x10;
                SendTransparent(device_id, array);
            }
        }

        public static void GetSpecialDateTimeRangeRequest(int device_id, byte index)
        {
	        var byteArray = new byte[] {0x11, index, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
	    }
	    
	    public static void GetWeeklyTimeRangeRequest(int device_id, byte index)
	    {
            var byteArray = new byte[] { 0x0F, index, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
	    }

	    public static void GetWeeklyDays( int device_id, byte offset )
	    {
            var byteArray = new byte[] { 0x0A, offset, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
	    }
        

	    /// <summary>
	    /// Reads a reply of at least six bytes and skips byte 0. Bytes 1 to 5 hold a 4-bit index,
	    /// split between the top two bits of byte 1 and the low two bits of byte 5, plus four 9-bit
	    /// counts of 5-minute steps packed back to back. Example: a count of 102 is 510 minutes,
	    /// giving 8:30. Shorter input returns index -1 with a default TimeRangePriravex.
	    /// </summary>
	    public static KeyValuePair<int, TimeRangePriravex> GetTimeRange(byte [] data) 
	    {
		    int index = -1; //!< returning value;
		    TimeRangePriravex time = new TimeRangePriravex();
		
		    if( data.Length >= 6 )
		    {//!< is valid ?
			   short s = (short)(
					   (((data[1] >> 6) & Convert.ToInt16("00000011",2)) << 2)
					   |(data[5] & Convert.ToInt16("00000011",2)));
			   int val1 = (data[1] & Convert.ToInt32("00111111", 2)) << 3;
			   val1 |= (data[2] >> 5) & Convert.ToInt32("00000111", 2);
		       int val2 = (data[2] & Convert.ToInt32("00011111", 2)) << 4;
			   val2 |= (data[3] >> 4) & Convert.ToInt32("00001111", 2);
			   int val3 = (data[3] & Convert.ToInt32("00001111", 2)) << 5;
			   val3 |= (data[4] >> 3) & Convert.ToInt32("00011111", 2);
			   int val4 = (data[4] & Convert.ToInt32("00000111", 2)) << 6;
			   val4 |= (data[5] >> 2) & Convert.ToInt32("00111111", 2);
			
			   time.Start1Hour = (byte)((val1 * 5) / 60);
			   time.Start1Minute = (byte)((val1 * 5) % 60);
			   time.End1Hour = (byte)((val2 * 5) / 60);
			   time.End1Minute = (byte)((val2 * 5) % 60);
			   time.Start2Hour = (byte)((val3 * 5) / 60);
			   time.Start2Minute = (byte)((val3 * 5) % 60);
			   time.End2Hour = (byte)((val4 * 5) / 60);
			   time.End2Minute = (byte)((val4 * 5) % 60);
			   index = s;
		    }

		    return new KeyValuePair<int, TimeRangePriravex>( index, time );
	    }

        /// <summary>
        /// Lays out the five bytes that GetTimeRange reads from its bytes 1 to 5: index bits 2-3 at
        /// the top of byte 0, then four 9-bit GetMinute values, then index bits 0-1 at the bottom
        /// of byte 4. Example: index 6 puts 01 at the top of byte 0 and 10 at the bottom of byte 4.
        /// Index bits above 3 are masked away, and a GetMinute value above 511 spills into the
        /// neighbouring field.
        /// </summary>
        public static byte[] EncodeTimeRange( TimeRangePriravex time, int index )
        {
            byte[] bytes=new byte[5];
            bytes[0]=(byte)(index<<4);
            bytes[0] = (byte)(bytes[0] & Convert.ToInt32("11000000",2));

            var val = (byte)(TimeRangePriravex.GetMinute(time.Start1Hour, time.Start1Minute) >> 3);
            bytes[0] = (byte)(bytes[0] | val);

            bytes[1] = (byte)((TimeRangePriravex.GetMinute(time.Start1Hour, time.Start1Minute) & Convert.ToByte("111", 2)) << 5);
            val = (byte)(TimeRangePriravex.GetMinute(time.End1Hour, time.End1Minute) >> 4);
            bytes[1] = (byte)(bytes[1] | val);


            bytes[2] = (byte)(TimeRangePriravex.GetMinute(time.End1Hour, time.End1Minute) & Convert.ToInt16("1111",2));
            bytes[2] = (byte)(bytes[2] << 4);
            val = (byte) (TimeRangePriravex.GetMinute(time.Start2Hour, time.Start2Minute) >> 5);
            bytes[2] = (byte)(bytes[2] | val);

            bytes[3] = (byte)((TimeRangePriravex.GetMinute(time.Start2Hour, time.Start2Minute) & Convert.ToInt16("11111",2)) << 3);
            val = (byte)(TimeRangePriravex.GetMinute(time.End2Hour, time.End2Minute) >> 6);
            bytes[3] = (byte)(bytes[3] | val);

            bytes[4] = (byte)((TimeRangePriravex.GetMinute(time.End2Hour, time.End2Minute) & Convert.ToInt32("111111",2)) << 2);
            val = (byte)(index & Convert.ToInt16("0011",2));
            bytes[4] = (byte)(bytes[4] | val);

            return bytes;
        }

        public static void DeleteDay(int device_id, byte index)
        {
            // index is a byte, so only the upper bound against Device.MAX_SPECIAL_DAYS can reject
            // it; four 0x0f bytes fill the rest of the frame.
            if (index >= 0 && index < Device.MAX_SPECIAL_DAYS)
            {
                byte[] byteArray = { (byte)0x0D, index, 0x0f, 0x0f, 0x0f, 0x0f };
                SendTransparent(device_id, byteArray);
            }
        }

        public static void DeleteAllDay(int device_id)
        {
            // Uses the same 0x0D opcode as DeleteDay, with 0xff where DeleteDay puts a slot index.
            byte[] byteArray = { (byte)0x0D, (byte)0xff, 0x00, 0x00, 0x00, 0x00 };
            SendTransparent(device_id, byteArray);
        }

	    /// <summary>
	    /// Packs a DateTime into five bytes. Byte 0 holds year minus 2000. Byte 1 holds the month
	    /// in its top nibble and the day's upper four bits below it. Byte 2 holds the day's lowest
	    /// bit, then DayOfWeek (0 for Sunday), then the hour's upper four bits. Byte 3 holds the
	    /// hour's lowest bit, six minute bits and bit 5 of the second. The second's low five bits
	    /// fill the top of byte 4. Example: hour 14 puts 7 in byte 2's low nibble; second 45 sets
	    /// bit 0 of byte 3 and makes byte 4 0x68.
	    /// </summary>
	    public static byte[] EncodeDateTime( DateTime date_time )
	    {
		    byte[] data = { 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte month = (byte)date_time.Month;
		    byte day = (byte)date_time.Day;
			byte week = (byte)date_time.DayOfWeek;

		    data[0] = (byte)(date_time.Year - 2000);
		    
            data[1] = (byte)(month << 4);
            var part1 = (byte) (day >> 1 & Convert.ToInt32("00001111", 2));
		    data[1] |= part1;

            data[2] = (byte)(day << 7);
            data[2] |= (byte) (week << 4);
            data[2] |= (byte)(date_time.Hour >> 1);

            data[3] |= (byte) (date_time.Hour << 7);
            data[3] |= (byte) (date_time.Minute << 1);
            data[3] |= (byte) (date_time.Second >> 5);

            data[4] = (byte)(date_time.Second << 3);
            return data;
	    }

	    public static DateTime DecodeDateTime(byte [] data)
	    {
		    // Any length other than five yields DateTime.MinValue. Otherwise the EncodeDateTime
		    // layout is read back with the day-of-week bits skipped, and the DateTime constructor
		    // throws if a field is out of range, such as month 0.
		    if (data.Length != 5)
			    return DateTime.MinValue;
		
		    int year = (int)data[0];
		    int month;		month = (data[1] & 0xF0) >> 4;
		    int day = (data[1] & Convert.ToInt32("00001111", 2));		day <<= 1;
		    day |= ((data[2] >> 7) & Convert.ToInt16("00000001",2));
		    int hour = ((data[2] & Convert.ToInt32("00001111",2)) << 1);  hour |= (data[3] >> 7) & Convert.ToInt16("00000001",2);
		    int minute = (data[3] >> 1) & Convert.ToInt32("00111111",2);
		    // Bit 5 of the second comes from bit 0 of byte 3 and the low five bits from the top of
		    // byte 4, so 45 round-trips as 32 + 13.
		    int sec = (((data[3] << 5) & Convert.ToInt32("00100000",2)) | ((data[4] >> 3) & Convert.ToInt32("00011111",2)));

		    return new DateTime((year+2000), month, day, hour, minute, sec);
 	    }

        public static void ResetDevice(int deviceId)
        {
            byte[] resetData = { 0x15, 0x01, 0x23, 0x45, 0x67, 0x89 };
            SendTransparent(deviceId, resetData);
        }
    }
}
