/*
 * Keeps a set of EMsrType flags as a byte array. AddMsrType ORs a flag into the stored bits,
 * GetVal reads them back as an int, and ToString names each known flag that is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Prot.Enums;

namespace SolveTo
{
    public class CT_MeasurementType
    {
        protected byte[] value;

        public CT_MeasurementType()
        {
            value = new byte[Util.BaseParams.IPAddressLength];
        }

        public CT_MeasurementType(EMsrType msrType)
        { 
            AddMsrType(msrType);
        }

        public void AddMsrType(EMsrType msrType)
        {
            // A BitArray built from one int is 32 bits wide, and BitArray.Or needs equal lengths,
            // so any existing array must hold exactly four bytes.
            BitArray curMask = new BitArray(new int[] { (int)msrType });
            if (value != null)
            {
                BitArray scanMask = new BitArray(value);
                curMask = scanMask.Or(curMask);
            }
            // The 32 bits copy into 4 bytes; for example, stored bit 0 plus a flag on bit 2 leaves
            // both bits set.
            value = new byte[curMask.Length / 8];
            curMask.CopyTo(value, 0);

        }

        public CT_MeasurementType(byte[] val)
        {
            value = val;
        }

        public int GetVal()
        {
            // Reads the first four bytes as an Int32, so the array must hold at least four.
            return BitConverter.ToInt32(value, 0);
        }

        public override string ToString()
        {
            string ret = string.Empty;
            int msrType = this.GetVal();

            if (msrType == (int)EMsrType.MSR_TYPE_NONE)
                ret = "None";

            if ((msrType & (int)EMsrType.MSR_TYPE_ACCESSIBILITY_STATE_CHANGED) > (int)EMsrType.MSR_TYPE_NONE)
                ret += " AccChgd";
            if ((msrType & (int)EMsrType.MSR_TYPE_CAPTIVE_PORTAL_DETECTED) > (int)EMsrType.MSR_TYPE_NONE)
                ret += " CP";
            if ((msrType & (int)EMsrType.MSR_TYPE_DEFAULT_AP) > (int)EMsrType.MSR_TYPE_NONE)
                ret += " DfAP";
            if ((msrType & (int)EMsrType.MSR_TYPE_LONG_TRIP_MEASURED) > (int)EMsrType.MSR_TYPE_NONE)
                ret += " LngTrp";

             // Each match adds a leading space that is trimmed here, so two flags give "AccChgd
             // CP"; a nonzero value with no known flag yields an empty string.
             ret = ret.TrimStart(' ');

            return ret;
        }
    }
}
