/*
 * Keeps the list of nearby WiFi spots on screen in step with scans and with connect and disconnect
 * events. UpdateList fills m_APList from a scan and copies it into m_GUIAPList under a lock.
 * UpdateListViewByApList then rebuilds the grouped list view from that copy, reusing the active
 * and selected rows so they keep their look and selection. Status callbacks (UpdateStatus,
 * APConnected, APDisconnected) restyle the active row and leave state in m_LastKnownStatus and
 * m_VerifiedSsid for the next rebuild to reapply. Row icons are either fixed images or bitmaps
 * built from three layers and cached by a packed key; menu actions and the password dialog send
 * connect and forget requests to the service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using Util;
using Prot;
using Prot.ServerObjs.Req;
using Comm;
using TelterexControls;
using TelterexControls.Interfaces;
using Vendors;

namespace SolleRio
{
    /// <summary>
    /// SpotsTab ctrl logic impl.
    /// </summary>
    public class SpotsTab
    {
        /// <summary>
        /// Image choices for DEFAULT-category spots. GetImageIndex casts the chosen member straight
        /// to an image index, so member order 0 to 5 is the position each picture must hold in the
        /// small image list.
        /// </summary>
        private enum WiFiImages
        {
            CaptiveImage,
            OpenInternetImage,
            LockedImage,
            LockedInternetImage,
            OpenImage,
            LockedNoInternetImage
        };

        #region Private members

        /// <summary>
        /// Status text of the connected spot, kept across rebuilds. UpdateListViewByApList reads it
        /// to decide how the connected row looks when it is recreated; APDisconnected empties it.
        /// </summary>
        private string          m_LastKnownStatus       = null;
        /// <summary>
        /// Name of the spot last drawn with the connected look. A rebuild reuses the existing
        /// active row only while the active AP's name equals this.
        /// </summary>
        private string          m_VerifiedSsid          = null;
        private MyListView      m_ListView              = null;
        /// <summary>
        /// Prefix put before the status text of the connected row and stripped again when the row
        /// returns to normal.
        /// </summary>
        private string          m_MarkString            = "*";
        /// <summary>
        /// Column that carries the mark; 3 is the status column, the same one the appearance
        /// methods rewrite.
        /// </summary>
        private int             m_MarkIndex             = 3;
        private bool            m_SortDown              = false;
        private SolleRio.APList.SortType  m_SortType        = APList.SortType.SortByType;
        /// <summary>
        /// Filled from a scan outside any lock; m_GUIAPList is the copy the GUI iterates and sorts,
        /// and it is read and changed under lock(m_GUIAPList).
        /// </summary>
        private APList          m_APList                = null;
        private APList          m_GUIAPList             = null;
        /// <summary>
        /// Row of the spot that is connected or was named in the last status report; ActiveAP reads
        /// its tag.
        /// </summary>
        private ListViewItem    m_ActiveAPLstItm        = null;
        /// <summary>
        /// Row the user last selected, kept so a rebuild can put the same ListViewItem back and
        /// keep it selected; SelectedAP reads its tag.
        /// </summary>
        private ListViewItem    m_SelectedAPLstItm      = null;

        private ColumnHeader    m_IconHeader            = null;
        private ColumnHeader    m_NameHeader            = null;
        private ColumnHeader    m_Signaleader           = null;
        private ColumnHeader    m_TypeHeader            = null;

        /// <summary>
        /// Three image layers loaded by the constructor: index 0 paid or free, 1 per category, 2
        /// lock and login-type overlays, combined by BuildImageFromLayers.
        /// </summary>
        private List<List<object> > m_ImageLayers            = new List<List<object> >();
        /// <summary>
        /// Maps GetIconVal keys to indices of combined bitmaps already appended to the small image
        /// list, so each combination is drawn only once.
        /// </summary>
        private Dictionary<ulong, int> m_IconValToIndex   = new Dictionary<ulong, int>();


        #endregion /* Private members */

        #region Construction, destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public SpotsTab()
        {
            // Any failure while building columns or loading images is logged and swallowed,
            // leaving the tab with whatever was set up before the throw.
            try
            {
                // MyListView wraps TelteRexFormLogic.APListView, so that control must already
                // exist when this constructor runs.
                this.m_ListView = new MyListView();
                this.m_APList = new APList();
                this.m_GUIAPList = new APList();
                this.m_SortType = APList.SortType.SortByType;
                this.m_ActiveAPLstItm = null;

                this.m_IconHeader = new ColumnHeader();
                this.m_NameHeader = new ColumnHeader();
                this.m_Signaleader = new ColumnHeader();
                this.m_TypeHeader = new ColumnHeader();

                // Columns are added as icon, name, signal, status, which fixes the subitem
                // indices: FindItem matches column 1 and status text lives in column 3.
                m_ListView.Add(m_IconHeader);
                m_ListView.Add(m_NameHeader);
                m_ListView.Add(m_Signaleader);
                m_ListView.Add(m_TypeHeader);

                // Sums the fixed column widths before scaling; the icon width is the image size,
                // the others are base widths that the header widths scale by XResMulti.
                int accumulatedWidth = 0;

                m_IconHeader.Text = "";
                m_IconHeader.Width = TelteRexFormLogic.APLargeImgList.ImageSize.Width;
                accumulatedWidth += m_IconHeader.Width;

                m_Signaleader.Text = "Signal";
                m_Signaleader.Width = ((int)(49.0 * Globals.XResMulti));
                accumulatedWidth += (49);

                m_TypeHeader.Text = "Status";
                m_TypeHeader.Width = ((int)(60.0 * Globals.XResMulti));
                accumulatedWidth += (60);

                m_NameHeader.Text = "Name";
                int displayOffset;
                // Working areas narrower than 480 pixels take the small-screen offset; the name
                // column gets whatever width the other three leave.
                if (Screen.PrimaryScreen.WorkingArea.Width < 480)
                {
                    displayOffset = 7;      // Resolution 240x320.
                }
                else
                {
                    displayOffset = -34;    // Resolution 480x640.
                }
                // With XResMulti 1, a 16-pixel icon and a 240-pixel working area, accumulatedWidth
                // is 16 + 49 + 60 = 125 and the name column gets 240 - (125 + 7) = 108.
                m_NameHeader.Width = (int)((Screen.PrimaryScreen.WorkingArea.Width) - ((accumulatedWidth * Globals.XResMulti) + displayOffset));

                Bitmap emptyHeader;
                TelteRexFormLogic.LoadImage(out emptyHeader, "SolleRio.Images.EmptyHeader.png");
                Bitmap tableHeader;
                TelteRexFormLogic.LoadImage(out tableHeader, "SolleRio.Images.TableHeader.png");

                m_ListView.HeaderTxt.Text = "   NETWORK           SIGNAL  STATUS";
                m_ListView.HeaderTxt.Visible = true;

                // One category group is added per vendor category name, in the vendor's order, all
                // with the empty header picture.
                for (int i = 0; i < Vendors.Vendor.Current.SpotsListCategoriesNames.Length; i++)
                {
                    m_ListView.AddCategory(Vendors.Vendor.Current.SpotsListCategoriesNames[i], emptyHeader);
                }

                // The table header picture is optional; without it the header keeps its current
                // image and height.
                if (tableHeader != null)
                {
                    m_ListView.PicBoxHeader.Image = tableHeader;
                    m_ListView.PicBoxHeader.Height = tableHeader.Height;
                }
                m_ListView.Resize();

                // Layers are named Layer1 to Layer3; the image pattern keeps a literal {0}
                // placeholder, for example SolleRio.Images.Layer1.{0}, and is passed as is to
                // FillCategoryList. List position matches the layer index BuildImageFromLayers
                // uses.
                for (int i = 0; i < 3; i++)
                {
                    string datFile = string.Format("SolleRio.Images.Layer{0}.Layer{0}.dat", i + 1);
                    string imgFile = string.Format("SolleRio.Images.Layer{0}.{1}", i + 1, "{0}");
                    m_ImageLayers.Add(TelteRexFormLogic.FillCategoryList(datFile, imgFile));
                }
            }
            catch (Exception ex)
            {
                Log.GUILog(true, string.Format("err:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Picks the large image list on large screens or smartphones, otherwise the regular one,
        /// then resizes and refreshes menu state for the current selection. Indices cached in
        /// m_IconValToIndex refer to whichever list was current when they were added.
        /// </summary>
        public void FormLoading()
        {
            if (Globals.IsLargeScreen || PlatformDetector.IsSmartphone())
            {
                TelteRexFormLogic.APListView.SmallImageList = TelteRexFormLogic.APLargeImgList;
            }
            else
            {
                TelteRexFormLogic.APListView.SmallImageList = TelteRexFormLogic.APImgList;
            }

            m_ListView.Resize();
            APListSelChanged();
        }

        #endregion /* Construction, destruction */

        #region Status notification handler

        /// <summary>
        /// Updates AP status according to status updates from status package.
        /// </summary>
        /// <param name="_SSID"></param>
        /// <param name="_StateStr"></param>
        public void UpdateStatus(string _SSID, string _StateStr)
        {
            // Status is stored first so a later rebuild can reapply it even when no matching row
            // exists yet.
            m_LastKnownStatus = _StateStr;
            // Only when the reported SSID differs from the active row is the old row restored to
            // normal and a new one looked up by name; with an empty list the previous row
            // reference stays as it was.
            if (ActiveAP == null || ActiveAP.Name != _SSID)
            {
                if (m_ActiveAPLstItm != null)
                {
                    SetAppearanceAsRegularRaw(m_ActiveAPLstItm);
                }

                if (m_ListView.Count != 0)
                {
                    m_ActiveAPLstItm = m_ListView.FindItem(_SSID);
                }
            }
            if (m_ActiveAPLstItm != null)
            {
                Log.GUILog("Found the active SSID");
                // Writes the raw state string into the status column and refreshes the icon; the
                // mark prefix is not touched here.
                SetAppearanceWithStatus(m_ActiveAPLstItm, _StateStr);
                
            }
            else
            {
                Log.GUILog("active SSID was NOT found={0}", _SSID);
            }

        }

        #endregion /* Status notification handler */

        #region Midifions of currently selected item
        /// <summary>
        /// Recomputes which menu items are enabled from the current control selection; called after
        /// selection changes, on form load and after a rebuild that lost the selection.
        /// </summary>
        public void APListSelChanged()
        {
            Log.GUILog("APListSelChanged started");
            m_SelectedAPLstItm = m_ListView.SelectedItem;
            bool isActiveAP = false;
            bool isSelectAPPreferred = false;
            if (SelectedAP != null)
            {
                if (m_SelectedAPLstItm == m_ActiveAPLstItm)
                {
                    isActiveAP = true;
                }
                ListViewItem ObjItem = m_SelectedAPLstItm;
                if (ObjItem.Tag as GUIAPInfo != null)
                {
                    // Remove-from-preferred applies only to a preferred spot that is not the
                    // active one.
                    isSelectAPPreferred = ((ObjItem.Tag as GUIAPInfo).Preferred && !isActiveAP);
                }
            }

            TelteRexFormLogic.MenuItmRemovePref.Enabled = isSelectAPPreferred;


            // Connecting is offered for any row but the active one; the Connect text is reset each
            // time.
            if (isActiveAP)
            {
                TelteRexFormLogic.MenuItmEnterKeyAP.Enabled = false;
                TelteRexFormLogic.MenuItmConnectAP.Enabled = false;
            }
            else
            {
                TelteRexFormLogic.MenuItmConnectAP.Enabled = true;
                TelteRexFormLogic.MenuItmConnectAP.Text = Resources.Strings.Connect;
            }
            // This block runs after the one above, so for a locked active spot the Enter key item
            // ends up enabled even though the earlier block disabled it.
            if (SelectedAP != null)
            {
                if (SelectedAP.Locked)
                {
                    TelteRexFormLogic.MenuItmEnterKeyAP.Enabled = true;
                }
                else
                {
                    TelteRexFormLogic.MenuItmEnterKeyAP.Enabled = false;
                }
            }
            else
            {
                TelteRexFormLogic.MenuItmEnterKeyAP.Enabled = false;
            }
            Log.GUILog("APListSelChanged ended");

        }
        /// <summary>
        /// Takes the mark off the front of the status column (m_MarkIndex) and restores the
        /// description in column 3.
        /// </summary>
        private void SetAppearanceAsRegularRaw(ListViewItem _regularRaw)
        {
            _regularRaw.SubItems[3].Text = GetAPDesc(_regularRaw.Tag as GUIAPInfo);
            _regularRaw.SubItems[m_MarkIndex].Text = _regularRaw.SubItems[m_MarkIndex].Text.Replace(m_MarkString, "");

            // The icon is recomputed with the row's own back color so the cache key matches its
            // stripe.
            _regularRaw.ImageIndex = GetImageIndex(_regularRaw.Tag as GUIAPInfo, _regularRaw.BackColor);
        }

        private void SetAppearanceAsConnectedRaw(ListViewItem _connectedRaw)
        {
            // Rows without a GUIAPInfo tag are logged and left unchanged.
            GUIAPInfo ObjActiveConnectedInfo = _connectedRaw.Tag as GUIAPInfo;
            if (ObjActiveConnectedInfo == null)
            {
                Log.GUILog(true, "AP is null in SetAppearanceAsConnectedRaw, index={0}", _connectedRaw.Index);
                return;
            }
            // Recording the name here is what lets UpdateListViewByApList keep reusing this row as
            // the connected one on later rebuilds.
            m_VerifiedSsid = ObjActiveConnectedInfo.Name;
            // m_LastKnownStatus becomes the AP description, e.g. VerifiedAP for a verified spot or
            // LockedAP for a locked spot without password, replacing the status string held
            // before.
            m_LastKnownStatus = GetAPDesc(ObjActiveConnectedInfo);

            _connectedRaw.SubItems[3].Text = m_LastKnownStatus;
            // The mark goes in front of the status just written to column 3 (m_MarkIndex), so
            // calling this twice on one row still shows it once.
            _connectedRaw.SubItems[m_MarkIndex].Text = m_MarkString + _connectedRaw.SubItems[m_MarkIndex].Text;
            _connectedRaw.ImageIndex = GetImageIndex(_connectedRaw.Tag as GUIAPInfo, _connectedRaw.BackColor);
            // Colours m_ActiveAPLstItm rather than the argument, so callers pass the active row or
            // set m_ActiveAPLstItm to it first, as the regular-item branch of the rebuild does.
            m_ActiveAPLstItm.ForeColor = Color.DarkGreen;
        }

        private void SetAppearanceWithStatus(ListViewItem _activeRaw, string _rawStatus)
        {
            // Shows the state string as given, not the AP description, and stores it for the next
            // rebuild.
            _activeRaw.SubItems[3].Text = _rawStatus;
            _activeRaw.ImageIndex = GetImageIndex(_activeRaw.Tag as GUIAPInfo, _activeRaw.BackColor);
            m_LastKnownStatus = _rawStatus;
        }
        
        #endregion /* Midifions of currently selected item */
        #region WLAN Updates

        public void APConnected()
        {
            // Setting VerifiedAP before the lookup means that if the row is not listed yet, the
            // rebuild that creates it draws it with the connected look.
            m_LastKnownStatus = Resources.Strings.VerifiedAP;
            // The SSID comes from the service query, not from an argument, so the row chosen is
            // whatever the service reports as connected now.
            string connectedSSID =  BelraBex.ServiceQuery.ConnectedSSID;
            if (ActiveAP == null || ActiveAP.Name != connectedSSID)
            {
                if (m_ActiveAPLstItm != null)
                {
                    SetAppearanceAsRegularRaw(m_ActiveAPLstItm);
                }

                if (m_ListView.Count != 0)
                {
                    m_ActiveAPLstItm = m_ListView.FindItem(connectedSSID);
                }
            }
            // When found, the connected appearance overwrites m_LastKnownStatus with the AP
            // description.
            if (m_ActiveAPLstItm != null)
            {
                Log.GUILog("Found the connected SSID");
                SetAppearanceAsConnectedRaw(m_ActiveAPLstItm);
            }
            else
            {
                Log.GUILog("connected SSID was NOT found={0}", connectedSSID);
            }
        }

        /// <summary>
        /// Looks the SSID up in the name column of the rows on screen; spots filtered out or not
        /// yet listed return null.
        /// </summary>
        public GUIAPInfo GetGUIAPInfo(string _SSID)
        {
            ListViewItem foundItem = m_ListView.FindItem(_SSID);
            if (foundItem != null)
            {
                return foundItem.Tag as GUIAPInfo;
            }
            return null;
        }

        /// <summary>
        /// Clears both status fields so the next rebuild draws no row as connected, restores the
        /// old active row and returns its name, or an empty string when none was active.
        /// </summary>
        public string APDisconnected()
        {
            string disconnSSID = string.Empty;
            m_LastKnownStatus = "";
            m_VerifiedSsid = "";
            if (m_ActiveAPLstItm != null)
            {
                SetAppearanceAsRegularRaw(m_ActiveAPLstItm);
                disconnSSID = (m_ActiveAPLstItm.Tag as GUIAPInfo).Name;
                m_ActiveAPLstItm = null;
            }
            return disconnSSID;
        }

        #endregion /* WLAN Updates */
        #region Ctrl

        /// <summary>
        /// Public or captive-portal spots go to Public before Preferred is checked, so a preferred
        /// public spot is Public; everything else is Other.
        /// </summary>
        private EGuiCategories CalcGuiCategory(GUIAPInfo _Ap)
        {
            EGuiCategories category = EGuiCategories.Other;
            if (_Ap.Public || _Ap.IsCP)
            {
                category = EGuiCategories.Public;
            }
            else if (_Ap.Preferred)
            {
                category = EGuiCategories.Preferred;
            }
            return category;
        }

        /// <summary>
        /// Fills listView from the modified member apList
        /// </summary>
        internal void UpdateListViewByApList()
        {
            // Any exception during the rebuild is logged; the list view is then left partly
            // filled.
            try
            {
                bool found = false;
                List<int> summaryCategoriesCounter;
                int i;
                string currentAP;
                string selectedSSID;
                string strConnSSID;
                bool isStrongApOnly;
                bool isFreeApOnly;

                // The whole rebuild runs under the list lock so UpdateList or Sort cannot replace
                // the contents while they are iterated.
                lock (m_GUIAPList)
                {
                    Log.GUILog("UpdateListViewByApList started, count={0}", m_GUIAPList.Count);
                    // With no spots the view is emptied, both row references dropped and the
                    // connect and key menus disabled, and no menu refresh follows.
                    if (m_GUIAPList.Count == 0)
                    {
                        TelteRexFormLogic.MenuItmConnectAP.Enabled = false;
                        TelteRexFormLogic.MenuItmEnterKeyAP.Enabled = false;
                        m_ListView.Clear();
                        m_ListView.Resize();

                        m_ActiveAPLstItm = null;
                        m_SelectedAPLstItm = null;

                        Log.GUILog("UpdateListViewByApList ended");
                        return;
                    }

                    // Vendor summary counters are reset here because each row's position is read
                    // from them during the loop below.
                    Vendors.Vendor.Current.ResetSummaryCategories();

                    m_ListView.Clear();
                    summaryCategoriesCounter = new List<int>();
                    for (i = 0; i < 3; i++)
                    {
                        summaryCategoriesCounter.Add(0);
                    }

                    currentAP = string.Empty;
                    if (ActiveAP != null)
                    {
                        currentAP = ActiveAP.Name;
                    }

                    selectedSSID = string.Empty;
                    if (SelectedAP != null)
                    {
                        selectedSSID = SelectedAP.Name;
                    }

                    // Connected SSID is read once per rebuild and used to spot the connected AP
                    // among newly created rows.
                    strConnSSID = BelraBex.ServiceQuery.ConnectedSSID;

                    isStrongApOnly = TelteRexFormLogic.ShowStrongAP.Checked;
                    isFreeApOnly = TelteRexFormLogic.ShowFreeAP.Checked;
                    // Order of insertion follows m_GUIAPList, which UpdateList or Sort has already
                    // ordered.
                    foreach (GUIAPInfo AP in m_GUIAPList)
                    {
                        // Null, unnamed and unseen entries are skipped, then the strong-only and
                        // free-only filters from the menu checks.
                        if (AP != null && !string.IsNullOrEmpty(AP.Name) && AP.Seen)
                        {
                            if (isStrongApOnly && !AP.IsStrong())
                            {
                                continue;
                            }
                            if (isFreeApOnly && !AP.IsFree())
                            {
                                continue;
                            }

                            AP.ToLog(LogType.High, "Inserting: ");

                            // Position index is the vendor's counter for the category minus one,
                            // read right after CalcGuiCategory; its parity chooses the row stripe.
                            int category = Vendors.Vendor.Current.CalcGuiCategory(AP);
                            CategoryListPosition pos =
                                new CategoryListPosition(category, Vendors.Vendor.Current.SpotsSummaryCategoriesCounter[category] - 1);

                            // Branch one: the active AP still carries the name last drawn as
                            // connected, so its existing row is restyled and put back rather than
                            // recreated.
                            if (ActiveAP != null &&
                                AP.Name == currentAP && currentAP == m_VerifiedSsid)
                            {
                                // Appearance is computed from the row's previous tag, since the
                                // fresh AP object is attached only afterwards.
                                SetAppearanceAsConnectedRaw(m_ActiveAPLstItm);

                                m_ListView.Add(category, m_ActiveAPLstItm);
                                m_ActiveAPLstItm.Tag = AP;
                                AP.PosInListView = pos;

                                // When the active row was also the selection, it stays selected
                                // and counts as found.
                                if (selectedSSID == currentAP)
                                {
                                    if (m_SelectedAPLstItm.Selected == false)
                                    {
                                        m_SelectedAPLstItm.Selected = true;
                                    }
                                    found = true;
                                    m_SelectedAPLstItm = m_ActiveAPLstItm;
                                }
                            }
                            else if (SelectedAP != null &&
                                AP.Name == selectedSSID)
                            {
                                // Branch two: the selected row is reused with a stripe from
                                // position parity, even index LightBlue and odd White, e.g. index
                                // 2 gives LightBlue.
                                Color objBColor = Color.LightBlue;
                                if (pos.Index % 2 != 0)
                                {
                                    objBColor = Color.White;
                                }
                                m_SelectedAPLstItm.ImageIndex = GetImageIndex(AP, objBColor);

                                objBColor = Color.LightBlue;
                                if (pos.Index % 2 != 0)
                                {
                                    objBColor = Color.White;
                                }
                                m_SelectedAPLstItm.ImageIndex = GetImageIndex(AP, objBColor);

                                // Status column is reset to the AP description, which drops any
                                // mark or raw status the row showed.
                                m_SelectedAPLstItm.SubItems[3].Text = GetAPDesc(AP);

                                m_ListView.Add(category, m_SelectedAPLstItm);
                                m_SelectedAPLstItm.Tag = AP;
                                AP.PosInListView = pos;

                                if (m_SelectedAPLstItm.Selected == false)
                                {
                                    m_SelectedAPLstItm.Selected = true;
                                }

                                found = true;

                            }
                            else
                            {	// Regular item
                                // Branch three: a fresh row; if it is the connected SSID it
                                // becomes the active row and its look follows m_LastKnownStatus.
                                ListViewItem objRegItm = CreateAPListItem(AP, pos);

                                if (AP.Name == strConnSSID)
                                {
                                    m_ActiveAPLstItm = objRegItm;

                                    // VerifiedAP gives the connected look with the mark, any other
                                    // non-empty status is shown raw, and empty status gives the
                                    // regular look.
                                    if (m_LastKnownStatus == Resources.Strings.VerifiedAP)
                                    {
                                        SetAppearanceAsConnectedRaw(objRegItm);
                                    }

                                    else if (!string.IsNullOrEmpty(m_LastKnownStatus))
                                    {
                                        SetAppearanceWithStatus(objRegItm, m_LastKnownStatus);
                                    }
                                    else
                                        SetAppearanceAsRegularRaw(objRegItm);
                                }

                                m_ListView.Add(category, objRegItm);
                            }
                        }

                    }
                }

                // When the previous selection was not put back, the first available row is
                // selected and the menus recomputed; otherwise menu state is left as it was.
                if (found == false)
                {	// anchor on first item (for solving left-hand delete-item bug).
                    if (m_ListView.Count > 0)
                    {
                        m_SelectedAPLstItm = m_ListView.GetFirstAvailableItem();
                        if (m_SelectedAPLstItm != null)
                        {
                            if (m_SelectedAPLstItm.Selected == false)
                            {
                                m_SelectedAPLstItm.Selected = true;
                            }
                        }
                    }

                    APListSelChanged();
                }

                // Resize runs after every non-empty rebuild, outside the lock.
                m_ListView.Resize();

                Log.GUILog("UpdateListViewByApList ended");
            }
            catch (Exception ex)
            {
                Log.GUILog(true, "!* err in UpdateListViewByApList: {0}", ex.ToString());
            }
        }



        /// <summary>
        /// Loads the list for the scan, then rebuilds the view from it.
        /// </summary>
        internal void UpdateGUI(int scanNum)
        {
            UpdateList(scanNum);
            UpdateListViewByApList();
        }
        #endregion /* Ctrl */

        #region Auxiliry methods

        internal void UpdateList(int scanNum)
        {
            try
            {
                // A scan number of -1 empties both lists and returns without sorting or
                // populating.
                if (scanNum == -1)
                {
                    m_APList.Clear();
                    lock (m_GUIAPList)
                    {
                        m_GUIAPList.Clear();
                    }
                    return;
                }

                // Sort settings are applied before Populate so the new scan arrives already
                // ordered.
                m_APList.SetSortType(m_SortType, m_SortDown);
                m_APList.Populate(scanNum);

                // Designed for minimal lock period.
                lock (m_GUIAPList)
                {
                    // The GUI copy is replaced wholesale, so readers under the lock see either the
                    // old list or the complete new one.
                    m_GUIAPList.Clear();
                    m_GUIAPList.AddRange(m_APList);
                }

            }
            catch (Exception ex)
            {
                Log.GUILog(true, "!* UpdateList err={0}", ex.ToString());
            }
        }

        /// <summary>
        /// Builds a new row: tag, position, stripe color, icon, then subitems name, quality and
        /// description, in the column order the headers set.
        /// </summary>
        private ListViewItem CreateAPListItem(GUIAPInfo _APInfo, CategoryListPosition _PosInList)
        {
            ListViewItem objNLstItm = m_ListView.GetNew();

            string name = "", qlty = "", desc = "";
            try
            {
                // The AP records its own position, which other code can read back from the AP
                // object.
                _APInfo.PosInListView = _PosInList;
                objNLstItm.Tag = _APInfo;

                // Set background color.
                Color bkColor = Color.LightBlue;
                // Stripes alternate by position index: even rows LightBlue, odd rows White.
                if (_PosInList.Index % 2 != 0)
                {
                    bkColor = Color.White;
                }
                objNLstItm.BackColor = bkColor;

                // Set image index for color.
                objNLstItm.ImageIndex = GetImageIndex(_APInfo, bkColor);

                // An empty or null name leaves the name column as an empty string.
                if (!string.IsNullOrEmpty(_APInfo.Name))
                {
                    name = _APInfo.Name;
                }
                objNLstItm.SubItems.Add(name);

                qlty = _APInfo.QualityStr;
                objNLstItm.SubItems.Add(qlty);

                desc = GetAPDesc(_APInfo);
                if (string.IsNullOrEmpty(desc))
                {
                    desc = "";
                }
                objNLstItm.SubItems.Add(desc);
            }
            catch (Exception ex)
            {
                // On an exception the partly filled row is still returned and added by the caller.
                Log.GUILog(true, string.Format("name:{0}, qlty:{1}, desc:{2}, err:{3}", name, qlty, desc, ex.Message));
            }

            return objNLstItm;
        }

        // handling refresh button
        public void OnRefresh()
        {
            // A scan is requested only while WiFi is on; otherwise the button does nothing.
            if (BelraBex.ServiceQuery.WiFiIsOn)
            {
                BelraBex.ServiceNotifier.ScanReq();
            }
        }

        /// <summary>
        /// Verified wins over everything; a locked spot is UnlockedAP with a stored password and
        /// LockedAP without; an unlocked non-portal spot is OpenAP; only an unlocked captive portal
        /// keeps HotSpotAP.
        /// </summary>
        private static string GetAPDesc(APInfo _APInfo)
        {
            if (_APInfo.Verified)
            {
                return Resources.Strings.VerifiedAP;
            }

            string desc = Resources.Strings.HotSpotAP;
            if (_APInfo.Locked)
            {
                if (_APInfo.HasPassword)
                {
                    desc = Resources.Strings.UnlockedAP;
                }
                else
                {
                    desc = Resources.Strings.LockedAP;
                }
            }
            else if (!_APInfo.IsCP)
            {
                desc = Resources.Strings.OpenAP;
            }
            return desc;
        }


        /// <summary>
        /// Created a bitmap based on the apInfo parameters from the layers
        /// </summary>
        /// <param name="_apInfo">AP info object</param>
        /// <param name="_bkColor">background color</param>
        /// <returns>combined bitmap</returns>
        private Bitmap BuildImageFromLayers(APInfo _apInfo, Color _bkColor)
        {
            // Paid converts to 0 or 1 and selects the bottom-layer entry; Category selects the
            // middle one.
            int paidVal = System.Convert.ToInt32(_apInfo.Paid);
            Icon secHole = null;
            // Locked takes overlay 0; otherwise a captive portal or known login type takes an
            // overlay, using the login type's value as index when known and 2 when only IsCP is
            // set; open spots get no overlay.
            if (_apInfo.Locked)
            {
                secHole = m_ImageLayers[2][0] as Icon;
            }
            else if (_apInfo.IsCP || _apInfo.LoginType != ELoginType.UNKNOWN)
            {
                int index = 2;
                if (_apInfo.LoginType != ELoginType.UNKNOWN)
                {
                    index = (int)_apInfo.LoginType;
                }

                secHole = m_ImageLayers[2][index] as Icon;
            }

            // low layer paid/free
            object lower = m_ImageLayers[0][paidVal];

            // middle layer category
            Icon mid = m_ImageLayers[1][(int)_apInfo.Category] as Icon;

            // top layer locked, custom portal
            Icon top = secHole;

            // draw combined image
            int width = mid.Width + 2;
            // The canvas is two pixels wider than the category icon and as tall as it, and every
            // layer is drawn at the origin.
            int height = mid.Height;

            // make a background in case category icon is transparent
            Bitmap combined = new Bitmap(width, height);
            // The canvas is filled pixel by pixel with the row color so transparent parts of the
            // icons match the row stripe.
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    combined.SetPixel(x, y, _bkColor);
                }
            }

            Graphics comboGfx = Graphics.FromImage(combined);

            // stack layers
            if (lower is Icon)
            {
                // The bottom layer may hold an Icon or a Bitmap, so it is drawn with the matching
                // call.
                comboGfx.DrawIcon(lower as Icon, 0, 0);
            }
            else
            {
                // draw as bitmap
                comboGfx.DrawImage(lower as Bitmap, 0, 0);
            }

            // Drawing order is bottom, category, then overlay, so later layers cover earlier ones.
            comboGfx.DrawIcon(mid, 0, 0);

            if (top != null)
            {
                comboGfx.DrawIcon(top, 0, 0);
            }

            // Only the Graphics is disposed; the bitmap goes to the caller, which adds it to the
            // image list.
            comboGfx.Dispose();

            return combined;
        }

        private ulong GetIconVal(APInfo _apInfo, Color _bkColor)
        {
            ulong iconVal = 0;
            // Packs the icon inputs into one key: bits 0 to 5 hold Paid, IsCP, Locked,
            // HasPassword, Preferred and Verified, LoginType starts at bit 8, the color hash at
            // bit 16 and Category at bit 48. Paid and Locked alone give 1 + 4 = 5 in the low bits.
            iconVal += System.Convert.ToUInt64(_apInfo.Paid);
            iconVal += System.Convert.ToUInt64(_apInfo.IsCP) << 1;
            iconVal += System.Convert.ToUInt64(_apInfo.Locked) << 2;
            iconVal += System.Convert.ToUInt64(_apInfo.HasPassword) << 3;
            iconVal += System.Convert.ToUInt64(_apInfo.Preferred) << 4;
            iconVal += System.Convert.ToUInt64(_apInfo.Verified) << 5;
            iconVal += (ulong)_apInfo.LoginType << 8;
            iconVal += (ulong)_bkColor.GetHashCode() << 16;
            iconVal += (ulong)_apInfo.Category << 48;
            return iconVal;
        }

        /// <summary>
        /// Returns a cached index when the key is known; otherwise builds the bitmap, appends it to
        /// the current small image list and records its index.
        /// </summary>
        private int GetDictionaryImage(APInfo _apInfo, Color _bkColor)
        {
            Log.GUILog("GetDictionaryImage started");
            ulong iconVal = GetIconVal(_apInfo, _bkColor);
            if (m_IconValToIndex.ContainsKey(iconVal))
            {
                return m_IconValToIndex[iconVal];
            }

            Bitmap combinedBitmap = BuildImageFromLayers(_apInfo, _bkColor);

            TelteRexFormLogic.APListView.SmallImageList.Images.Add(combinedBitmap);
            // The new image is the last one, so its index is Count - 1 right after Add.
            int newImageIndex = TelteRexFormLogic.APListView.SmallImageList.Images.Count - 1;

            m_IconValToIndex.Add(iconVal, newImageIndex);
            Log.GUILog("GetDictionaryImage ended");
            return newImageIndex;
        }

        public int GetImageIndex(APInfo _apInfo, Color _bkColor)
        {
            Log.GUILog("GetImageIndex Started");
            int imageIndex;
            // DEFAULT spots use a fixed image picked from the flags; every other category gets a
            // layered, cached bitmap that also depends on the row color.
            if (_apInfo.Category == ECategories.DEFAULT)
            {
                WiFiImages WIFIImage = WiFiImages.CaptiveImage;

                // Verified non-portal spots show the internet variants: locked with password
                // LockedInternetImage (3), locked without LockedImage (2), open OpenInternetImage
                // (1).
                if (_apInfo.Verified && !_apInfo.IsCP)
                {
                    if (_apInfo.Locked)
                    {
                        if (_apInfo.HasPassword)
                        {
                            WIFIImage = WiFiImages.LockedInternetImage;
                        }
                        else
                        {
                            WIFIImage = WiFiImages.LockedImage;
                        }
                    }
                    else
                    {
                        WIFIImage = WiFiImages.OpenInternetImage;
                    }
                }
                else if (_apInfo.Locked)
                {
                    if (_apInfo.HasPassword)
                    {
                        WIFIImage = WiFiImages.LockedNoInternetImage;
                    }
                    else
                    {
                        WIFIImage = WiFiImages.LockedImage;
                    }
                }
                else if (!_apInfo.IsCP)
                {
                    WIFIImage = WiFiImages.OpenImage;
                }

                imageIndex = (int)WIFIImage;
            }
            else
            {
                imageIndex = GetDictionaryImage(_apInfo, _bkColor);
            }

            Log.GUILog("GetImageIndex ended");
            return imageIndex;
        }

        public void Sort(APList.SortType _SortType)
        {
            // Choosing the same sort again flips the direction; a new sort starts descending only
            // for name, e.g. switching from type to name sets m_SortDown to true.
            if (m_SortType == _SortType)
            {
                m_SortDown = !m_SortDown;
            }
            else
            {
                m_SortDown = (_SortType == APList.SortType.SortByName);
            }

            m_SortType = _SortType;

            // Sort operations served in a separate list, for minimal lock period
            lock (m_GUIAPList)
            {
                // Only the GUI copy is sorted here; m_APList picks up the new settings on the next
                // UpdateList.
                m_GUIAPList.SetSortType(m_SortType, m_SortDown);
                m_GUIAPList.Sort();
            }

            UpdateListViewByApList();
        }

        /// <summary>
        /// Does nothing when no spot is selected or the selected row is already the connected one.
        /// </summary>
        public void ConnectToSpot()
        {
            // Compares row objects, so after a rebuild that reused the active row this still
            // recognizes it.
            if (SelectedAP != null && m_SelectedAPLstItm != m_ActiveAPLstItm)
            {
                Connect();
            }
        }

        public void RemovePref()
        {
            // Send RemovePref action to service
            // notify manager that the user want's to remove this AP from Known-AP db.
            if (m_SelectedAPLstItm != null)
            {
                // The forget request is sent by MAC address; the list is not changed here and
                // waits for later updates.
                GUIAPInfo sapInfo = m_SelectedAPLstItm.Tag as GUIAPInfo;
                if (sapInfo != null)
                {
                    BelraBex.ServiceNotifier.RemoveFromMyApproved(sapInfo.MacAddrStr);
                }
            }
        }

        public void EnterKey()
        {
            // Enter key action menu
            if (SelectedAP != null)
            {
                // Always prompts, even when a password is stored; on success it stores the
                // password on the AP, switches the WiFi tab to manual mode and connects by MAC.
                string password = string.Empty;
                if (GetPassword(SelectedAP.Name, ref password))
                {
                    SelectedAP.Password = password;
                    TelteRexFormLogic.WiFiTab.ManualMode();
                    BelraBex.ServiceNotifier.ManualConnect(SelectedAP.MacAddrStr, password);
                }
            }
        }

        // Connect-request from MainMenu or ListView
        // turns WiFi on, if needed, and connects to new AP
        private void Connect()
        {
            // If turn On required - Ask User
            bool bWifiNeedTurnOn = !BelraBex.ServiceQuery.WiFiIsOn;

            // When WiFi is off the user is asked first; declining ends the request with nothing
            // sent.
            if (bWifiNeedTurnOn == false || MsgBox.Que(Resources.Strings.TurnWiFiOn))
            {
                if (bWifiNeedTurnOn)
                {
                    BelraBex.ServiceNotifier.TurnWiFiOn();
                }

                // Uses the control's current selection, not m_SelectedAPLstItm.
                GUIAPInfo ObjAP = m_ListView.SelectedItem.Tag as GUIAPInfo;

                string password = string.Empty;
                // Open spots send an empty password; locked spots use the stored password or
                // prompt, and a cancelled or empty prompt aborts before anything is sent.
                if (ObjAP.Locked)
                {
                    if (ObjAP.HasPassword)
                    {
                        password = ObjAP.Password;
                    }
                    else if (GetPassword(ObjAP.Name, ref password) == false)
                    {
                        return;
                    }
                }

                // Manual mode is set on the WiFi tab before the connect request goes out.
                TelteRexFormLogic.WiFiTab.ManualMode();
                BelraBex.ServiceNotifier.ManualConnect(ObjAP.MacAddrStr, password);
            }
        }

        private bool GetPassword(string apName, ref string _Password)
        {
            bool retVal = false;
            // Shows a modal edit dialog titled with the spot name and owned by the runtime form.
            IEditBox ObjEditDlg = TelteRexFormLogic.DlgFactory.GetNewEditBox();
            ObjEditDlg.Owner = TelteRexFormLogic.RunTimeForm;
            ObjEditDlg.APName = apName;
            ObjEditDlg.ShowDialog();

            if (ObjEditDlg.DialogResult == DialogResult.OK)
            {
                // Returns true only on OK with non-empty text; an empty OK shows a warning, and on
                // any false result the password argument keeps its old value.
                retVal = (ObjEditDlg.EditText.Length != 0);
                if (retVal)
                {
                    _Password = ObjEditDlg.EditText;
                }
                else
                {
                    MsgBox.Warn(Resources.Strings.EmptyPassword);
                }
            }

            // The dialog is disposed on every path once its result has been read.
            ObjEditDlg.Dispose();

            return retVal;
        }
        #endregion /* Auxiliry methods */

        /// <summary>
        /// Setting this only stores the flag; nothing is re-sorted until Sort or UpdateList runs.
        /// </summary>
        public bool SortDown
        {
            get
            {
                return m_SortDown;
            }
            set
            {
                m_SortDown = value;
            }
        }
		
        /// <summary>
        /// Setting this only stores the type; it takes effect on the next Sort or UpdateList.
        /// </summary>
        public SolleRio.APList.SortType SortType
        {
            get
            {
                return m_SortType;
            }
            set
            {
                m_SortType = value;
            }
        }

        /// <summary>
        /// Null when there is no active row or its tag is not a GUIAPInfo.
        /// </summary>
        public GUIAPInfo ActiveAP
        {
            get
            {
                return m_ActiveAPLstItm != null ? m_ActiveAPLstItm.Tag as GUIAPInfo : null;
            }
        }

        /// <summary>
        /// Null when nothing is selected or the selected row's tag is not a GUIAPInfo.
        /// </summary>
        public GUIAPInfo SelectedAP
        {
            get
            {
                return m_SelectedAPLstItm != null ? m_SelectedAPLstItm.Tag as GUIAPInfo : null;
            }
        }
    } // SpotsTab

    #region MyListView
    /// <summary>
    /// Thin wrapper over the shared category list control that forwards calls, adding logging to
    /// lookups and a factory for blank rows.
    /// </summary>
    internal class MyListView
    {
        private CategoryList m_ListView = null;

        public MyListView()
        {
            // Binds to the control existing at construction; a later replacement of
            // TelteRexFormLogic.APListView is not seen.
            m_ListView = TelteRexFormLogic.APListView;
        }

        public Category this[int _Category]
        {
            get
            {
                return m_ListView[_Category];
            }
        }

        public ListViewItem this[int _Category, int _Index]
        {
            get
            {
                return m_ListView[_Category, _Index];
            }
        }

        public CategoryListPosition GetPosition(ListViewItem _ListItem)
        {
            return m_ListView.GetPosition(_ListItem);
        }

        public void Resize()
        {
            m_ListView.DoResize();
        }

        public void BeginUpdate()
        {
            // Layout is suspended before updates begin, and EndUpdate undoes the two in reverse
            // order, so calls must be paired.
            m_ListView.SuspendLayout();
            m_ListView.BeginUpdate();
        }

        public void EndUpdate()
        {
            m_ListView.EndUpdate();
            m_ListView.ResumeLayout();
        }

        public PictureBox PicBoxHeader
        {
            get
            {
                return m_ListView.PicBoxHeader;
            }
        }

        public ListViewItem GetFirstAvailableItem()
        {
            return m_ListView.GetFirstAvailableItem();
        }

        public int Count
        {
            get
            {
                return m_ListView.Count;
            }
        }

        public bool CheckBoxes
        {
            get
            {
                return m_ListView.CheckBoxes;
            }
            set
            {
                m_ListView.CheckBoxes = value;
            }
        }

        public ListViewItem SelectedItem
        {
            get
            {
                return m_ListView.SelectedItem;
            }
        }

        public ListViewItem FindItem(string _Ssid)
        {
            Log.GUILog("Looking for SSID={0}", _Ssid);
            // Matches against column 1, the name column, and returns the first row whose text
            // matches.
            return m_ListView.FindFirstMatch(1, _Ssid);
        }

        public void Clear()
        {
            m_ListView.Clear();
        }

        public void Add(ColumnHeader _Header)
        {
            m_ListView.AddColumn(_Header);
        }

        public void Add(int _Category, ListViewItem _ListViewItem)
        {
            m_ListView.Add(_Category, _ListViewItem);
        }

        // returns standard format list view item
        public ListViewItem GetNew()
        {
            ListViewItem item = new ListViewItem();

            // Rows start with the control's back color; CreateAPListItem then sets the stripe
            // color.
            item.BackColor = TelteRexFormLogic.APListView.BackColor;
            item.Text = string.Empty;
            // Subitems are cleared so the three Add calls in CreateAPListItem land in the columns
            // after the icon.
            item.SubItems.Clear();

            return item;
        }

        public void AddCategory(string _HeaderText, System.Drawing.Image _HeaderImage)
        {
            m_ListView.AddCategory(_HeaderText, _HeaderImage);
        }

        public TransparentLabel HeaderTxt
        {
            get
            {
                return m_ListView.LblHeaderTxt;
            }
            set
            {
                m_ListView.LblHeaderTxt = value;
            }
        }

    }
    #endregion /* MyListView */
    /// <summary>
    /// Menu item that carries the GUIAPInfo it acts on, set and read through ApInfo.
    /// </summary>
    public class MenuItemAPKey : MenuItem
    {
        private GUIAPInfo m_apInfo;
        public GUIAPInfo ApInfo
        {
            get { return m_apInfo; }
            set { m_apInfo = value; }
        }
    }

}
