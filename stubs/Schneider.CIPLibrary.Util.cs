// Stand-in for the CIP library's converters (Schneider.CIPLibrary.Communication.Cip.Util): the bytes
// of a CIP reply (little endian) to a parameter's value, and back. Only the pairs the diagnosis model names.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Schneider.CIPLibrary.Communication.Cip.Util
{
    public static class CipBusMappingConverter
    {
        /// <summary>STRING: a UINT character count, then the characters.</summary>
        public static string ConvertToString16(byte[] data)
        {
            return Encoding.ASCII.GetString(data, 2, BitConverter.ToUInt16(Fit(data, 2), 0));
        }

        public static byte[] ConvertFromString16(string value)
        {
            return BitConverter.GetBytes((ushort)value.Length).Concat(Encoding.ASCII.GetBytes(value)).ToArray();
        }

        /// <summary>A major and a minor revision, one USINT each.</summary>
        public static string ConvertToShortVersion(byte[] data)
        {
            return string.Join(".", Fit(data, 2).Take(2));
        }

        public static byte[] ConvertFromShortVersion(string value)
        {
            return value.Split('.').Select(byte.Parse).ToArray();
        }

        /// <summary>Four revision numbers, one USINT each.</summary>
        public static string ConvertToLongVersion(byte[] data)
        {
            return string.Join(".", Fit(data, 4).Take(4));
        }

        public static byte[] ConvertFromLongVersion(string value)
        {
            return value.Split('.').Select(byte.Parse).ToArray();
        }

        /// <summary>A major and a minor firmware version, one UINT each.</summary>
        public static string ConvertToFwVersion(byte[] data)
        {
            data = Fit(data, 4);
            return BitConverter.ToUInt16(data, 0) + "." + BitConverter.ToUInt16(data, 2).ToString("D2", CultureInfo.InvariantCulture);
        }

        public static byte[] ConvertFromFwVersion(string value)
        {
            return value.Split('.').SelectMany(part => BitConverter.GetBytes(ushort.Parse(part))).ToArray();
        }

        /// <summary>An IP address held as a UDINT: its most significant byte is the first number.</summary>
        public static string ConvertToIpV4Address(byte[] data)
        {
            return string.Join(".", Fit(data, 4).Take(4).Reverse());
        }

        public static byte[] ConvertFromIpV4Address(string value)
        {
            return value.Split('.').Select(byte.Parse).Reverse().ToArray();
        }

        /// <summary>Six bytes, written as hex pairs joined by '-'.</summary>
        public static string ConvertToMacAddress(byte[] data)
        {
            return BitConverter.ToString(Fit(data, 6), 0, 6);
        }

        /// <summary>Six bytes, written as hex pairs joined by ':', as the CXM module shows them.</summary>
        public static string ConvertToCxmMacAddress(byte[] data)
        {
            return ConvertToMacAddress(data).Replace('-', ':');
        }

        /// <summary>The six bytes of a MAC address written with '-' or ':'.</summary>
        public static byte[] ConvertFromMacAddress(string value)
        {
            return value.Split('-', ':').Select(part => byte.Parse(part, NumberStyles.HexNumber)).ToArray();
        }

        public static sbyte ConvertToSByte(byte[] data) { return (sbyte)Fit(data, 1)[0]; }
        public static byte[] ConvertFromSByte(sbyte value) { return new[] { (byte)value }; }
        public static byte ConvertToByte(byte[] data) { return Fit(data, 1)[0]; }
        public static byte[] ConvertFromByte(byte value) { return new[] { value }; }
        public static short ConvertToInt16(byte[] data) { return BitConverter.ToInt16(Fit(data, 2), 0); }
        public static byte[] ConvertFromInt16(short value) { return BitConverter.GetBytes(value); }
        public static ushort ConvertToUInt16(byte[] data) { return BitConverter.ToUInt16(Fit(data, 2), 0); }
        public static byte[] ConvertFromUInt16(ushort value) { return BitConverter.GetBytes(value); }
        public static int ConvertToInt32(byte[] data) { return BitConverter.ToInt32(Fit(data, 4), 0); }
        public static byte[] ConvertFromInt32(int value) { return BitConverter.GetBytes(value); }
        public static uint ConvertToUInt32(byte[] data) { return BitConverter.ToUInt32(Fit(data, 4), 0); }
        public static byte[] ConvertFromUInt32(uint value) { return BitConverter.GetBytes(value); }
        public static long ConvertToInt64(byte[] data) { return BitConverter.ToInt64(Fit(data, 8), 0); }
        public static byte[] ConvertFromInt64(long value) { return BitConverter.GetBytes(value); }
        public static ulong ConvertToUInt64(byte[] data) { return BitConverter.ToUInt64(Fit(data, 8), 0); }
        public static byte[] ConvertFromUInt64(ulong value) { return BitConverter.GetBytes(value); }
        public static float ConvertToSingle(byte[] data) { return BitConverter.ToSingle(Fit(data, 4), 0); }
        public static byte[] ConvertFromSingle(float value) { return BitConverter.GetBytes(value); }
        public static double ConvertToDouble(byte[] data) { return BitConverter.ToDouble(Fit(data, 8), 0); }
        public static byte[] ConvertFromDouble(double value) { return BitConverter.GetBytes(value); }

        /// <summary>A UINT in hundredths of a percent.</summary>
        public static float ConvertToPercentUInt16(byte[] data)
        {
            return ConvertToUInt16(data) / 100f;
        }

        public static byte[] ConvertFromPercentUInt16(float value)
        {
            return ConvertFromUInt16((ushort)Math.Round(value * 100));
        }

        /// <summary>The data with at least that many bytes: a shorter part of an attribute is filled up with zeros.</summary>
        private static byte[] Fit(byte[] data, int length)
        {
            if (data.Length >= length)
            {
                return data;
            }
            var fitted = new byte[length];
            Array.Copy(data, fitted, data.Length);
            return fitted;
        }
    }
}
