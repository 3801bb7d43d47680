/*
 * Builds the topology report entries sent to the server, one per access point in
 * Engine.APListMan's connect list and locked list. There are two forms: V3, and V4, which also
 * carries a GPS position. Each list method first stores the MAC of the currently associated access
 * point in m_currAssMAC. It then walks the two lists under their locks and calls the matching
 * Create method for each non-null entry, which reads that field to flag the associated AP. The V4
 * list method reads the position once before building, so all V4 entries from one call share it.
 * Exceptions go to Globals.CrashReport and become a null result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using SolveTo;

using Util;

using Prot;
using Prot.Enums;

using Comm;
using CommEngine;
using Prot.ServerObjs.Req;
namespace FenneTia
{
    /// <summary>
    /// Its only state is m_currAssMAC, which the list methods write and the Create methods read.
    /// </summary>
    public  class SrvrTopologyMan: services.ITopologyMan
    {
        /// <summary>
        /// MAC string of the AP the device is associated with, as returned by
        /// WiFiImpl.GetAssociatedMacAddrStr. It is null until a list method runs. A Create method
        /// called on its own compares against whatever the last list call stored.
        /// </summary>
        private String m_currAssMAC;

        /// <summary>
        /// Native call that writes latitude, then longitude, through its ref parameters.
        /// GetTopologyV4List passes lat first to match, and judges a fix only by the written
        /// values, not by the returned int.
        /// </summary>
        [DllImport("win.dll")]
        internal static extern int GetGPSData(ref double _Latitude, ref double _Longitude);//long lat

        /// <summary>
        /// Maps one APInfo to a V3 entry, choosing accessibility, the measurement mask and the
        /// cipher from the AP's flags. On any exception it reports and returns null, so the caller
        /// gets either a fully built entry or null.
        /// </summary>
        public CCMP_IE_TopologyReqV3 CreateTopologyV3FromAPInfo(APInfo apInf)
        {
            try
            {
                CCMP_IE_TopologyReqV3 topoInf = new CCMP_IE_TopologyReqV3();

                if (apInf.Verified)
                {
                    topoInf.Accessability = new CT_Accessibility(EApAccessibilityIds.INET_USER);
                }
                else
                {
                    topoInf.Accessability = new CT_Accessibility(EApAccessibilityIds.INET_NOT_FREE);
                }

                // The base mask is collected only when the verified state has just changed and Age
                // is 0. For example, Age 1 with a change still gives NotCllctd_Mask, though an
                // associated AP gets ECllctd_Mask added further down.
                if ((apInf.IsLastVerifiedChanged) && (apInf.Age == 0))
                {
                    topoInf.MeasurmentMask = new CT_MeasurementType(EMsrType.ECllctd_Mask);
                }
                else
                {
                    topoInf.MeasurmentMask = new CT_MeasurementType(EMsrType.NotCllctd_Mask);
                }
                
                topoInf.ApServiceType = new CT_ApServiceType();
                topoInf.IeId = 40;
                topoInf.RouterMacAddr = new CT_MacAddr(apInf.MacAddr);
                topoInf.SsId = new CT_SSID(Globals.Cnvrt2SrvrEncoding(apInf.Name));
                topoInf.MacAddr = new CT_MacAddr(apInf.MacAddrStr);

                // Captive is added only when the captive flag changed and the AP is now captive;
                // an AP that stopped being captive gets nothing added.
                if (apInf.IsLastCPChanged && apInf.IsCP)
                {
                    topoInf.MeasurmentMask.AddMsrType(EMsrType.EMsrTyp_Captive);
                }

                // Compares against the MAC saved by the list method; a match adds both the
                // associated and the collected flags to the mask.
                if (apInf.MacAddrStr == m_currAssMAC)
                {
                    topoInf.MeasurmentMask.AddMsrType(EMsrType.EMsrTyp_Assoc);
                    topoInf.MeasurmentMask.AddMsrType(EMsrType.ECllctd_Mask);
                }

                // Gateway, subnet mask and DNS all take the same UnresolvedIP bytes, so no per-AP
                // addresses are sent.
                topoInf.DefaultGw = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
                topoInf.SubnetMask = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
                topoInf.CnrId = new CT_CnrID(apInf.CnrID);
                topoInf.Dns = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
                // An unlocked AP gives OPEN. A locked AP gives WEP when IsWEP is set and WPA_AES
                // otherwise, so every locked non-WEP AP is reported as WPA_AES.
                if (apInf.Locked)
                {
                    if (apInf.IsWEP)
                    {
                        topoInf.EncType = new CT_Cipher(ECipher.WEP);
                    }
                    else
                    {
                        topoInf.EncType = new CT_Cipher(ECipher.WPA_AES);
                    }
                }
                else
                {
                    topoInf.EncType = new CT_Cipher(ECipher.OPEN);
                }

                Log.SrvrLog("#{0}, Enc: {1}, {2}", apInf.Name, topoInf.EncType.Val, topoInf.Accessability.AccessibilityIds);
                Log.SrvrLog("-Msk: {0}, SrvTp: {1}", topoInf.MeasurmentMask.ToString(), topoInf.ApServiceType.ServiceType);
                return topoInf;
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
            return null;
        }

        /// <summary>
        /// Builds the V4 entry by the same rules as CreateTopologyV3FromAPInfo; only the log prefix
        /// differs. Position and mapping type are left for GetTopologyV4List to fill in.
        /// </summary>
        public CCMP_IE_TopologyReqV4 CreateTopologyV4FromAPInfo(APInfo apInf)
        {
            CCMP_IE_TopologyReqV4 topoInf = null;
            try
            {
                topoInf = new CCMP_IE_TopologyReqV4();

                if (apInf.Verified)
                {
                    topoInf.Accessability = new CT_Accessibility(EApAccessibilityIds.INET_USER);
                }
                else
                {
                    topoInf.Accessability = new CT_Accessibility(EApAccessibilityIds.INET_NOT_FREE);
                }

                if ((apInf.IsLastVerifiedChanged) && (apInf.Age == 0))
                {
                    topoInf.MeasurmentMask = new CT_MeasurementType(EMsrType.ECllctd_Mask);
                }
                else
                {
                    topoInf.MeasurmentMask = new CT_MeasurementType(EMsrType.NotCllctd_Mask);
                }
                
                topoInf.ApServiceType = new CT_ApServiceType();
                topoInf.IeId = 40;
                topoInf.RouterMacAddr = new CT_MacAddr(apInf.MacAddr);
                topoInf.SsId = new CT_SSID(Globals.Cnvrt2SrvrEncoding(apInf.Name));
                topoInf.MacAddr = new CT_MacAddr(apInf.MacAddrStr);

                if (apInf.IsLastCPChanged && apInf.IsCP)
                {
                    topoInf.MeasurmentMask.AddMsrType(EMsrType.EMsrTyp_Captive);
                }

                if (apInf.MacAddrStr == m_currAssMAC)
                {
                    topoInf.MeasurmentMask.AddMsrType(EMsrType.EMsrTyp_Assoc);
                    topoInf.MeasurmentMask.AddMsrType(EMsrType.ECllctd_Mask);
                }

                topoInf.DefaultGw = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
                topoInf.SubnetMask = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
                topoInf.CnrId = new CT_CnrID(apInf.CnrID);
                topoInf.Dns = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
                if (apInf.Locked)
                {
                    if (apInf.IsWEP)
                    {
                        topoInf.EncType = new CT_Cipher(ECipher.WEP);
                    }
                    else
                    {
                        topoInf.EncType = new CT_Cipher(ECipher.WPA_AES);
                    }
                }
                else
                {
                    topoInf.EncType = new CT_Cipher(ECipher.OPEN);
                }

                Log.SrvrLog("-{0}, Enc: {1}, {2}", apInf.Name, topoInf.EncType.Val, topoInf.Accessability.AccessibilityIds);
                Log.SrvrLog("-Msk: {0}, SrvTp: {1}", topoInf.MeasurmentMask.ToString(), topoInf.ApServiceType.ServiceType);
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
                // A half-filled entry is not sent; the caller leaves it out.
                topoInf = null;
            }
            // Runs on both the success and the failure path, so every call, including one that
            // returns null, ends with GPSList.StopGPS.
            GPSList.StopGPS();
            return topoInf;
        }

        /// <summary>
        /// Builds entries for the connect list first, then the locked list, and the array keeps
        /// that order; an AP held in both lists yields two entries. Each lock is released before
        /// the next is taken. Empty lists give a zero-length array.
        /// </summary>
        public CCMP_IE_TopologyReqV3[] GetTopologyV3List()
        {
            try
            {
                // Must run before any entry is built, because the Create methods read m_currAssMAC
                // to mark the associated AP.
                m_currAssMAC = WiFiImpl.GetAssociatedMacAddrStr();
                List<CCMP_IE_TopologyReqV3> topoList = new List<CCMP_IE_TopologyReqV3>();
                lock (Engine.APListMan.ConnectListLockObj)
                {
                    foreach (APInfo apInfo in Engine.APListMan.ConnectList)
                    {
                        if (apInfo != null)
                        {
                            topoList.Add(CreateTopologyV3FromAPInfo(apInfo));
                        }
                    }
                }

                lock (Engine.APListMan.LockedListLockObj)
                {
                    foreach (APInfo apInfo in Engine.APListMan.LockedList)
                    {
                        if (apInfo != null)
                        {
                            topoList.Add(CreateTopologyV3FromAPInfo(apInfo));
                        }
                    }
                }

                CCMP_IE_TopologyReqV3[] tpl = new CCMP_IE_TopologyReqV3[topoList.Count];
                topoList.CopyTo(tpl);
                Log.SrvrLog("Created {0} topology instances.", topoList.Count);
                return tpl;
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
            return null;
        }

        /// <summary>
        /// Reads a position once, then builds V4 entries for the connect list and then the locked
        /// list, stamping each with that position and mapping type. Entries whose Create call
        /// returned null are skipped, so the array can be shorter than the number of non-null APs.
        /// </summary>
        public CCMP_IE_TopologyReqV4[] GetTopologyV4List()
        {
            try
            {
                m_currAssMAC = WiFiImpl.GetAssociatedMacAddrStr();
                List<CCMP_IE_TopologyReqV4> topoList = new List<CCMP_IE_TopologyReqV4>();

                double lng=0;
                double lat=0;

                // With no GPS found, the reading loop is skipped, so every entry keeps this type
                // and is sent with 0 for both coordinates.
                EMappingType mapType = EMappingType.eNotMappedType;

                if (GPSList.StartGPS())
                {
                    Log.SrvrLog("~GPS was found");
                    // Takes up to three readings. The counter advances only on failure, and a
                    // success sets it to 3 to end the loop. A sleep follows only the first two
                    // failures, so three failures cost 500 ms and a success on the second try
                    // costs 250 ms.
                    for (int i = 0; i < 3; )
                    {
                        GetGPSData(ref lat, ref lng);
                        // A zero in either value counts as no fix. The report then keeps eNotMappedType
                        // and sends 0 for both coordinates.
                        if ((lng != 0) && (lat != 0))
                        {
                            mapType = EMappingType.eGPSUserMappedType;
                            i = 3;
                            Log.SrvrLog("-Lng: {0} lat: {1}", lng, lat);
                        }
                        else
                        {
                            Log.SrvrLog("-GPS reading failed.", lng, lat);
                            ++i;
                            if(i < 3)
                            {
                                Globals.Sleep(250,"SrvrTopologyMan.GetTopologyV4List");
                            }
                        }
                    }
                    // The position is read; the GPS is stopped even when no AP is built below.
                    GPSList.StopGPS();
                }
                else
                {
                    Log.SrvrLog("~No GPS found");
                }

                // Every report built in one call carries the same position and mapping type, read
                // once above. Each list is read under its own lock, as in GetTopologyV3List.
                lock (Engine.APListMan.ConnectListLockObj)
                {
                    foreach (APInfo apInfo in Engine.APListMan.ConnectList)
                    {
                        if ((apInfo != null) )
                        {
                            CCMP_IE_TopologyReqV4 TopologyInf = CreateTopologyV4FromAPInfo(apInfo);
                            if (TopologyInf == null)
                            {
                                continue;
                            }
                            // CT_Double wraps the values read before the lists were walked; each
                            // AP in this call gets the same pair.
                            TopologyInf.ReportedLong = new CT_Double(lng);
                            TopologyInf.ReportedLat = new CT_Double(lat);
                            TopologyInf.MappingType = mapType;

                            topoList.Add(TopologyInf);

                        }
                    }
                }

                lock (Engine.APListMan.LockedListLockObj)
                {
                    foreach (APInfo apInfo in Engine.APListMan.LockedList)
                    {
                        if ((apInfo != null))
                        {
                            CCMP_IE_TopologyReqV4 TopologyInf = CreateTopologyV4FromAPInfo(apInfo);
                            if (TopologyInf == null)
                            {
                                continue;
                            }
                            TopologyInf.ReportedLong = new CT_Double(lng);
                            TopologyInf.ReportedLat = new CT_Double(lat);
                            TopologyInf.MappingType = mapType;

                            topoList.Add(TopologyInf);
                        }
                    }
                }

                CCMP_IE_TopologyReqV4[] tpl = new CCMP_IE_TopologyReqV4[topoList.Count];
                topoList.CopyTo(tpl);
                Log.SrvrLog("Created {0} topology instances.", topoList.Count);
                return tpl;
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
            return null;
        }




    }
}
