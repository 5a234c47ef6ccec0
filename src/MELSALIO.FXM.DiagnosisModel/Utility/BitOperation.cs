/*
 * Unpacks raw status values in BitConverter byte order, which puts the low byte first on
 * little-endian machines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MELSALIO.FXM.DiagnosisModel.Utility
{
    public class BitOperation
    {
        #region binary data process

        /// <summary>
        /// Always returns eight 2-bit values, two bytes times four fields, taking the lowest bits
        /// of each byte first.
        /// </summary>
        public static List<byte> GetFxmLedData(ushort value)
        {
            List<byte> fxmLedData = new List<byte>();
            byte[] values = BitConverter.GetBytes(value);
            foreach (var item in values)
            {
                // Example: 0x00E4 gives bytes E4, 00; 0xE4 is 11 10 01 00 in binary, giving 0, 1,
                // 2, 3, followed by 0, 0, 0, 0.
                fxmLedData.Add((byte)(item & 0x03));
                fxmLedData.Add((byte)((item & 0x0C) >> 2));
                fxmLedData.Add((byte)((item & 0x30) >> 4));
                fxmLedData.Add((byte)((item & 0xC0) >> 6));
            }
            return fxmLedData;
        }
        public static BitArray GetSlaveLivelistData(ulong value1, ulong value2)
        {
            List<byte> fxmSlaveLiveList = new List<byte>();
            fxmSlaveLiveList.AddRange(BitConverter.GetBytes(value1));
            fxmSlaveLiveList.AddRange(BitConverter.GetBytes(value2));
            // The 16 bytes give a 128-bit array, with value1 at indexes 0–63 and value2 at 64–127.
            // Example: value1 = 5 sets indexes 0 and 2, and value2 = 1 sets index 64.
            return new BitArray(fxmSlaveLiveList.ToArray());
        }
        #endregion
    }

}
