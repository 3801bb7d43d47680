using BelraBex;
using Comm;
using Microsoft.WindowsCE.Forms;
using Prot.ServerObjs.Req;
using Util;
using Vendors;

namespace FenneTia
{
    /// <summary>
    /// The service's window: each client message is handed to the engine's parts. A client's
    /// handle comes in wParam; strings come through the service's registry key.
    /// </summary>
    internal class ClientListner : MessageWindow
    {
        private RegKey m_Regkey = new RegKey();

        protected override void WndProc(ref Message m)
        {
            Log.EngineLog("Client message {0}, wParam={1}", (EClientMessages)m.Msg, m.WParam);
            switch ((EClientMessages)m.Msg)
            {
                // An UP is a broadcast and is answered with this window's handle; an HWND answers
                // the service's own UP.
                case EClientMessages.TELTEREX_CLIENT_UP_MSG:
                    Engine.ClientNotifier.AddClient(m.WParam, true, false);
                    break;
                case EClientMessages.TELTEREX_CLIENT_HWND_MSG:
                    Engine.ClientNotifier.AddClient(m.WParam, false, false);
                    break;
                case EClientMessages.TELTEREX_CLIENT_GUI_UP_MSG:
                    Engine.ClientNotifier.AddClient(m.WParam, true, true);
                    break;
                case EClientMessages.TELTEREX_CLIENT_GUI_HWND_MSG:
                    Engine.ClientNotifier.AddClient(m.WParam, false, true);
                    break;
                case EClientMessages.TELTEREX_CLIENT_QUIT_CLIENT_MSG:
                    Engine.ClientNotifier.RemoveClient(m.WParam, false);
                    break;
                case EClientMessages.TELTEREX_CLIENT_QUIT_GUI_CLIENT_MSG:
                    Engine.ClientNotifier.RemoveClient(m.WParam, true);
                    break;
                case EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG:
                    WiFiImpl.Power = true;
                    Engine.ClientNotifier.WiFiOn();
                    Engine.Cmm.StartLogic(WiFiOnLogic.AutoMode, null);
                    break;
                case EClientMessages.TELTEREX_CLIENT_TURN_WIFI_OFF_MSG:
                    Engine.Cmm.StopLogic();
                    WiFiImpl.Power = false;
                    Engine.ClientNotifier.WiFiOff();
                    break;
                case EClientMessages.TELTEREX_CLIENT_REMOVE_MY_APPROVE_MSG:
                    Engine.APListMan.RemoveFromPreferred(Globals.MacAddrStrToByteArray(m_Regkey.GetStr(Consts.Reg.RemoveApproveMacAddr)));
                    break;
                case EClientMessages.TELTEREX_CLIENT_SCAN_REQ_MSG:
                    // The scan list is dropped first, so the scan rebuilds the lists and the clients
                    // get them even when nothing changed on the air.
                    WiFiImpl.ClearWiFiCard();
                    Engine.WiFiMan.ScanNow(true);
                    break;
                case EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG:
                    Engine.Cmm.StartLogic(true, null);
                    break;
                case EClientMessages.TELTEREX_CLIENT_MANUAL_MODE_MSG:
                    Engine.Cmm.StartLogic(false, null);
                    break;
                case EClientMessages.TELTEREX_CLIENT_CLEAR_CACHE_MSG:
                    Engine.APListMan.Clear();
                    break;
                case EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG:
                    BaseParams.LoadAll();
                    Vendor.LoadVendorParams();
                    break;
                case EClientMessages.TELTEREX_CLIENT_SERVER_LOGIN_MSG:
                    Engine.ServerRes.LoginWithDifferentUser(m_Regkey.GetStr(Consts.Reg.UserNameToCon), m_Regkey.GetStr(Consts.Reg.UserPasswordToCon));
                    break;
                case EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG:
                    // The client shows manual mode from here on; an AP not in the lists leaves
                    // manual mode only scanning.
                    APInfo ap = Engine.APListMan.FindAPInList(Globals.MacAddrStrToByteArray(m_Regkey.GetStr(Consts.Reg.MacAddrToCon)));
                    if (ap != null)
                        ap.Password = m_Regkey.GetStr(Consts.Reg.PasswordToCon);
                    Engine.Cmm.StartLogic(false, ap);
                    break;
                case EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG:
                    Engine.Quit();
                    break;
            }
        }
    }
}
