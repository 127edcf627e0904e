/*
 * Lists phone contacts matched to friends whose picture, name or birthday differs from the
 * friend's stored data, and lets the user tick entries for a batch sync or open one entry in a
 * detail dialog. On load, settings are read and GetMatchingPics fills the three static pending-ID
 * lists on SyncClient. LoadContactsToSync then builds list items from those lists, filtered by the
 * two checkboxes, and ResetCount updates the count label and panels. A chain of worker threads
 * fetches missing thumbnails one item at a time. The match and sync dialogs call back into
 * LoadContactsToSync, which rebuilds the list from the pending lists as they stand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace BookSync
{
    public class FormToSync : Form
    {
        /// <summary>
        /// Loaded on Load and replaced by the Settings carried in the match dialogs' events; it is
        /// handed to every child dialog.
        /// </summary>
        SBSettings _settings;
        FriendMatchForm matchForm;
        FormManual manualForm;
        ContactSyncForm syncForm;
        FriendSyncForm formSingle;
        /// <summary>
        /// Position in box.Items of the next item for the thumbnail chain; both the worker threads
        /// and the UI thread read and write it.
        /// </summary>
        int _loadFriendIndex = 0;
        /// <summary>
        /// True while a thumbnail chain is running; it is set in LoadContactsToSync and cleared
        /// only in ImageLoaded when the chain reaches the end of the list.
        /// </summary>
        bool _loading = false;
        /// <summary>
        /// A single shared fetcher, locked in GetPictureFromURL so that each request and the
        /// reading of its response happen together.
        /// </summary>
        HttpFetcher http = new HttpFetcher();

        public FormToSync()
        {
            InitializeComponent();
        }

        /// <summary>
        /// GetMatchingPics has to run before LoadContactsToSync, because the list is built only
        /// from the pending lists it fills. When no stored settings exist, an empty SBSettings is
        /// used instead.
        /// </summary>
        private void FormToSync_Load(object sender, EventArgs e)
        {
            box.Width = Screen.PrimaryScreen.Bounds.Width;
            box.ItemWidth = Screen.PrimaryScreen.Bounds.Width;
            _settings = SBSettings.GetSettings();

            if (_settings == null)
            {
                _settings = new SBSettings();
            }

            GetMatchingPics();

            this.box.MouseUp += new MouseEventHandler(box_MouseUp);
            LoadContactsToSync();
        }

        /// <summary>
        /// A friend with a pending picture is always listed, while a pending name or birthday
        /// counts only when its checkbox is ticked. For example, a friend who is only in
        /// pendingNames stays hidden while chkNames is unchecked.
        /// </summary>
        private void LoadContactsToSync()
        {
            box.Items.Clear();
            bool show;

            FriendItem friend;

            foreach (SyncBookFriend FriendFrom in _settings.Friends)
            {
                show = false;

                if (SyncClient.pendingPictures.Contains(FriendFrom.Id))
                {
                    show = true;
                }
                else
                {
                    if (chkNames.Checked && SyncClient.pendingNames.Contains(FriendFrom.Id))
                    {
                        show = true;
                    }
                    if (chkBirthdays.Checked && SyncClient.pendingBirthdays.Contains(FriendFrom.Id))
                    {
                        show = true;
                    }
                }

                if (show)
                {
                    friend = new FriendItem();

                    friend.SetFriend(FriendFrom);
                    // The lookup by MatchedPhoneId assumes every friend in these lists has a
                    // contact. GetMatchingPics only adds IDs whose match key is present in
                    // GetContacts.
                    friend.User_Name = SyncClient.GetContacts()[FriendFrom.MatchedPhoneId].FullName;
                    friend.ContactImage = SyncClient.GetContacts()[FriendFrom.MatchedPhoneId].GetSmallPicture();
                    // The contact's stored thumbnail takes the place of the item's image only when
                    // one exists; otherwise the item waits for the download chain, which stores
                    // its result on the contact so later rebuilds find it here.
                    if (SyncClient.GetContacts()[FriendFrom.MatchedPhoneId].GetThumbnail() != null)
                    {
                        friend.Image = SyncClient.GetContacts()[FriendFrom.MatchedPhoneId].GetThumbnail();
                    }

                    box.Items.Add(friend);
                }
            }

            _loadFriendIndex = 0;
            // ResetCount must follow the rebuild, since it reads the same lists and the checkbox
            // states to show either the list or the empty panel.
            ResetCount();


            // Growing and then shrinking the height by one pixel raises two size changes on the
            // list while leaving its final size unchanged.
            this.box.Height += 1;
            this.box.Height -= 1;

            // Each LoadImage run handles the single item at _loadFriendIndex, then marshals
            // ImageLoaded back to the UI thread, which starts the next thread. So only one
            // download thread is alive at a time, and the index is walked from 0 upward. A chain
            // that is still running when the list is rebuilt goes on from the first new item.
            if (!_loading)
            {
                _loading = true;
                Thread t = new Thread(LoadImage);
                t.Start();
            }
        }

        /// <summary>
        /// Runs on a worker thread and reads box.Items from there. When the index is past the end,
        /// for example after a rebuild left the list empty, it goes straight to ImageLoaded. There
        /// the index is still at or past the count, so the chain ends.
        /// </summary>
        private void LoadImage()
        {
            if (_loadFriendIndex >= box.Items.Count)
            {
                try
                {
                    this.Invoke(new EventHandler(ImageLoaded));
                }
                catch (InvalidOperationException)
                {
                }
                return;
            }

            FriendItem friend = (FriendItem)box.Items[_loadFriendIndex];

            // Downloads only when the friend has a square-picture URL and the contact has no
            // thumbnail yet. With an empty Pic_Square, the item is skipped and the chain moves on.
            if (friend.GetFriend().Pic_Square.Length > 0 && SyncClient.GetContacts()[friend.GetFriend().MatchedPhoneId].GetThumbnail() == null)
            {
                Image pic;
                pic = GetPictureFromURL(friend.GetFriend().Pic_Square);
                if (pic != null)
                {
                    // The downloaded image is shrunk to 32 by 32, and the full-size original is
                    // disposed once the copy exists.
                    Image resized = SyncClient.ResizeImage(pic, 32, 32);
                    pic.Dispose();
                    // The list may have been cleared and rebuilt on the UI thread while the
                    // download ran. The picture is kept only while its item is still listed, so
                    // that it goes to no other friend.
                    if (box.Items.Contains(friend))
                    {
                        friend.Image = resized;
                        SyncClient.GetContacts()[friend.GetFriend().MatchedPhoneId].SetThumbnail(resized);
                    }
                }
            }

            // Invoke blocks this worker until ImageLoaded has run on the UI thread. Moving on,
            // drawing and starting the next thread all happen there. A form that has closed
            // meanwhile makes Invoke throw, and the chain ends with it.
            try
            {
                this.Invoke(new EventHandler(ImageLoaded), friend, EventArgs.Empty);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke, with the item just handled as sender. For example,
        /// with 3 items, an index of 2 and a listed sender, the index becomes 3, which is not below
        /// 3, so it is reset to 0, _loading is cleared and no new thread starts.
        /// </summary>
        private void ImageLoaded(object sender, EventArgs e)
        {
            box.Invalidate();

            // An item that is no longer listed was replaced by a rebuild, which set the index
            // back to the first item.
            if (box.Items.Contains(sender))
            {
                _loadFriendIndex++;
            }

            if (_loadFriendIndex >= box.Items.Count)
            {
                _loadFriendIndex = 0;
                _loading = false;
                return;
            }

            Thread t = new Thread(LoadImage);
            t.Start();
        }

        /// <summary>
        /// Returns null for a null or empty URL, and for any exception while requesting or
        /// decoding, so callers only need to check for null.
        /// </summary>
        private Image GetPictureFromURL(string pictureURL)
        {
            Image pic = null;
            if (pictureURL != null && pictureURL.Length > 0)
            {
                try
                {
                    lock (http)
                    {
                        http.Request(pictureURL, FetchMode.GET);
                        using (Stream stream = http.GetResponseStream())
                        {
                            pic = new Bitmap(stream); //bitmap is a direct subclass of Image
                        }
                    }
                }
                catch
                {
                    pic = null;
                }
            }

            return pic;
        }

        /// <summary>
        /// Empties and refills the three pending lists from the friends whose match ID names a
        /// contact on the phone. A picture is pending when the contact has no picture URL, when
        /// that URL differs from Pic_small, or, with equal URLs, when Pic differs from Pic_Big.
        /// </summary>
        private void GetMatchingPics()
        {
            SyncClient.pendingPictures.Clear();
            SyncClient.pendingBirthdays.Clear();
            SyncClient.pendingNames.Clear();

            ProfileAssets phonefriend;

            foreach (SyncBookFriend FriendFrom in _settings.Friends)
            {
                // Friends with an empty match ID, or whose contact is no longer on the phone,
                // are skipped entirely.
                if (FriendFrom.MatchedPhoneId.Length > 0 && SyncClient.GetContacts().ContainsKey(FriendFrom.MatchedPhoneId))
                {
                    phonefriend = SyncClient.GetContacts()[FriendFrom.MatchedPhoneId];
                    if (phonefriend.GetPictureUrl().Length != 0)
                    {
                        if (FriendFrom.Pic_small != phonefriend.GetPictureUrl())
                        {
                            if (!SyncClient.pendingPictures.Contains(FriendFrom.Id))
                            {
                                SyncClient.pendingPictures.Add(FriendFrom.Id);
                            }
                        }
                        else if (FriendFrom.Pic != FriendFrom.Pic_Big)
                        {
                            if (!SyncClient.pendingPictures.Contains(FriendFrom.Id))
                            {
                                SyncClient.pendingPictures.Add(FriendFrom.Id);
                            }
                        }
                    }
                    else
                    {
                        SyncClient.pendingPictures.Add(FriendFrom.Id);
                    }
                    // A name is pending when the contact's full name is empty or is not exactly
                    // equal to the friend's name.
                    if (phonefriend.FullName.Length == 0 || phonefriend.FullName != FriendFrom.Name)
                    {
                        if (!SyncClient.pendingNames.Contains(FriendFrom.Id))
                        {
                            SyncClient.pendingNames.Add(FriendFrom.Id);
                        }
                    }
                    // A birthday is pending when the contact has no birthday key or the friend's
                    // birthday text does not contain it. For example, "March 5, 1980" holding the
                    // key "March 5" is not pending.
                    if (phonefriend.BirthdayKey.Length == 0 || !FriendFrom.Birthday.Contains(phonefriend.BirthdayKey))
                    {
                        if (!SyncClient.pendingBirthdays.Contains(FriendFrom.Id))
                        {
                            SyncClient.pendingBirthdays.Add(FriendFrom.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Besides the count, it switches between the list and the empty panel and enables the Sync
        /// menu only when something is pending.
        /// </summary>
        private void ResetCount()
        {

            // Merges the three ID lists without duplicates, so the count is of distinct friends.
            // With pendingPictures {a,b} and pendingNames {b,c} and names shown, the count is 3.
            List<string> final = new List<string>();
            final.AddRange(SyncClient.pendingPictures.ToArray());

            if (chkNames.Checked)
            {
                foreach (String FriendID in SyncClient.pendingNames)
                {
                    if (!final.Contains(FriendID))
                    {
                        final.Add(FriendID);
                    }
                }
            }

            if (chkBirthdays.Checked)
            {
                foreach (String FriendID in SyncClient.pendingBirthdays)
                {
                    if (!final.Contains(FriendID))
                    {
                        final.Add(FriendID);
                    }

                }
            }

            lblToSync.Text = "There are " + final.Count + " friends that need to be updated.";

            if (final.Count == 0)
            {
                box.Visible = false;
                panelNoSync.Visible = true;
                // The designer places panelNoSync below the visible area at top 270, so it is
                // moved up here under the header when shown.
                panelNoSync.Top = 46;
                panelNoSync.Left = 0;
                this.menuItemSync.Enabled = false;
            }
            else
            {
                this.menuItemSync.Enabled = true;
                box.Visible = true;
                panelNoSync.Visible = false;
            }
        }

        /// <summary>
        /// The horizontal tap position picks the action. On a 240-wide screen, X from 176 to 209
        /// toggles the row's tick box, and X below 175 opens the detail dialog. X of exactly 175,
        /// or 210 and above, does nothing. The CurrentLine checks ignore taps below the last item.
        /// </summary>
        private void box_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.X > Screen.PrimaryScreen.Bounds.Width - 65)
            {
                if (e.X < Screen.PrimaryScreen.Bounds.Width - 30)
                {
                    if (box.CurrentLine >= box.Items.Count)
                    {
                        return;
                    }
                    ((FriendItem)box.Items[box.CurrentLine]).Selected = !((FriendItem)box.Items[box.CurrentLine]).Selected;
                    box.Invalidate();
                    return;
                }
            }
            if (e.X < Screen.PrimaryScreen.Bounds.Width - 65)
            {
                if (box.CurrentLine >= box.Items.Count)
                {
                    return;
                }
                ShowSingleForm();
            }
        }

        /// <summary>
        /// Fills the detail dialog with the friend's data and the matched contact's data, and sets
        /// one flag for each pending list that holds the friend. The dialog is modal and is
        /// disposed when it closes, and the list is then rebuilt, as it also is from its Completed
        /// event.
        /// </summary>
        private void ShowSingleForm()
        {
            FriendItem friend = (FriendItem)box.Items[box.CurrentLine];
            ProfileAssets target = SyncClient.GetContacts()[friend.GetFriend().MatchedPhoneId];

            formSingle = new FriendSyncForm();

            formSingle.FriendName = friend.GetFriend().Name;
            // Title and Subtitle carry the contact's name and birthday.
            formSingle.FriendBirthday = friend.GetFriend().Birthday;
            formSingle.FriendId = friend.GetFriend().Id;
            formSingle.PictureUrl = friend.GetFriend().PreviewPic;

            formSingle.Picture = target.GetPicture();
            formSingle.ContactId = target.ContactId;
            formSingle.Title = target.FullName; //c_name
            formSingle.Subtitle = target.GetBirthday(); //c_birthday

            formSingle.Settings = _settings;
            formSingle.Friend = friend.GetFriend();

            if (SyncClient.pendingPictures.Contains(friend.GetFriend().Id))
            {
                formSingle.SyncPicture = true;
            }
            if (SyncClient.pendingNames.Contains(friend.GetFriend().Id))
            {
                formSingle.SyncName = true;
            }
            if (SyncClient.pendingBirthdays.Contains(friend.GetFriend().Id))
            {
                formSingle.SyncBirthday = true;
            }

            formSingle.AddCompleted(new EventHandler(formSingle_SingleContactSynced));
            formSingle.ShowDialog();
            formSingle.Dispose();

            LoadContactsToSync();
        }

        private void formSingle_SingleContactSynced(object sender, EventArgs e)
        {
            LoadContactsToSync();
        }


        private void SelectedIndexChanged(object o, EventArgs e)
        {
        }

        /// <summary>
        /// Default button is No. On Yes, settings.xml in the executable's folder is deleted before
        /// the application exits.
        /// </summary>
        private void linkLogout_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("This will completely uninstall the BookSync application from your phone." + Environment.NewLine + "Continue?", "BookSync", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                //logout
                if (_settings != null)
                {
                    Uri bookSyncuri = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string filepath = Path.Combine(Path.GetDirectoryName(bookSyncuri.LocalPath), "settings.xml");
                    System.IO.File.Delete(filepath);
                }

                Application.Exit();
            }
        }

        private void linkHelp_Click(object sender, EventArgs e)
        {
            MainForm helpForm = new MainForm();
            helpForm.ShowDialog();
        }

        /// <summary>
        /// The dialog raises MatchChanged, and the handler takes the new settings, rebuilds the
        /// list and closes the dialog.
        /// </summary>
        private void menuItemAuto_Click(object sender, EventArgs e)
        {
            matchForm = new FriendMatchForm();
            matchForm.Settings = _settings;
            matchForm.AddMatchChanged(new EventHandler<MatchEventArgs>(matchForm_Updated));
            matchForm.ShowDialog();
        }

        /// <summary>
        /// Close is called from within the dialog's own event while ShowDialog is still running,
        /// which ends that modal loop.
        /// </summary>
        private void matchForm_Updated(object sender, MatchEventArgs e)
        {
            _settings = e.Settings;
            LoadContactsToSync();
            matchForm.Close();
        }

        private void menuItemManual_Click(object sender, EventArgs e)
        {
            manualForm = new FormManual();
            manualForm.Updated += new EventHandler<MatchEventArgs>(manualForm_Updated);
            manualForm._settings = _settings;
            manualForm.ShowDialog();
        }

        private void manualForm_Updated(object sender, MatchEventArgs e)
        {
            _settings = e.Settings;
            LoadContactsToSync();
            manualForm.Close();
        }

        /// <summary>
        /// Only ticked items are sent. The two checkbox states are passed along as UpdateBirthdays
        /// and UpdateNames. With nothing ticked, a warning is shown instead, and the unused dialog
        /// is still disposed.
        /// </summary>
        private void menuItemSync_Click(object sender, EventArgs e)
        {
            syncForm = new ContactSyncForm();
            syncForm.Settings = _settings;

            List<SyncBookFriend> SelectedFriends = new List<SyncBookFriend>();

            FriendItem friend;
            foreach (object o in box.Items)
            {
                // Every item placed in box is a FriendItem, so the as-cast yields an item here.
                friend = o as FriendItem;
                if (friend.Selected)
                {
                    SelectedFriends.Add(friend.GetFriend());
                }
            }

            if (SelectedFriends.Count == 0)
            {
                MessageBox.Show("Please select friends to sync.", "BookSync", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            else
            {
                syncForm.Friends.AddRange(SelectedFriends);
                syncForm.UpdateBirthdays = chkBirthdays.Checked;
                syncForm.UpdateNames = chkNames.Checked;
                syncForm.AddCompleted(new EventHandler(syncForm_SyncComplete));
                syncForm.ShowDialog();
            }
            syncForm.Dispose();
        }

        private void syncForm_SyncComplete(object sender, EventArgs e)
        {
            LoadContactsToSync();
            syncForm.Close();
        }

        /// <summary>
        /// A change in the checkbox re-filters the list, because LoadContactsToSync reads chkNames,
        /// and it also changes the count in ResetCount.
        /// </summary>
        private void chkNames_CheckStateChanged(object sender, EventArgs e)
        {
            LoadContactsToSync();

            box.Invalidate();
        }

        /// <summary>
        /// Same as for names, but for the birthday list.
        /// </summary>
        private void chkBirthdays_CheckStateChanged(object sender, EventArgs e)
        {
            LoadContactsToSync();
            box.Invalidate();
        }

        private void lnkExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds designer components and is released in Dispose.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Custom list of FriendItem rows; CurrentLine gives the row under the last tap, and may be
        /// at or past Items.Count when the tap falls below the last row.
        /// </summary>
        private FriendListView box;


        private CheckBox chkBirthdays;
        private CheckBox chkNames;
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItemSync;
        private MenuItem menuItemAuto;
        private MenuItem menuItemManual;
        private LinkLabel linkLogout;
        private LinkLabel linkHelp;
        private Panel panelHasSync;
        private Panel panelNoSync;
        private Label label1;
        private PictureBox pictureBox2;
        private LinkLabel lnkExit;
        private Label lblToSync;

        /// <summary>
        /// Releases the designer components only when called with disposing true, then lets the
        /// base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places every control and wires the event handlers. panelNoSync starts hidden
        /// and the list starts 237 pixels wide until Load widens it to the screen width.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormToSync));
            this.chkBirthdays = new System.Windows.Forms.CheckBox();
            this.chkNames = new System.Windows.Forms.CheckBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemAuto = new System.Windows.Forms.MenuItem();
            this.menuItemManual = new System.Windows.Forms.MenuItem();
            this.menuItemSync = new System.Windows.Forms.MenuItem();
            this.linkLogout = new System.Windows.Forms.LinkLabel();
            this.linkHelp = new System.Windows.Forms.LinkLabel();
            this.panelHasSync = new System.Windows.Forms.Panel();
            this.lnkExit = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panelNoSync = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblToSync = new System.Windows.Forms.Label();
            this.box = new FriendListView();
            this.panelHasSync.SuspendLayout();
            this.panelNoSync.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkBirthdays
            // 
            this.chkBirthdays.Location = new System.Drawing.Point(4, 245);
            this.chkBirthdays.Name = "chkBirthdays";
            this.chkBirthdays.Size = new System.Drawing.Size(114, 20);
            this.chkBirthdays.TabIndex = 10;
            this.chkBirthdays.Text = "Show Birthdays";
            this.chkBirthdays.CheckStateChanged += new System.EventHandler(this.chkBirthdays_CheckStateChanged);
            // 
            // chkNames
            // 
            this.chkNames.Location = new System.Drawing.Point(4, 224);
            this.chkNames.Name = "chkNames";
            this.chkNames.Size = new System.Drawing.Size(100, 20);
            this.chkNames.TabIndex = 9;
            this.chkNames.Text = "Show Name";
            this.chkNames.CheckStateChanged += new System.EventHandler(this.chkNames_CheckStateChanged);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItemSync);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItemAuto);
            this.menuItem1.MenuItems.Add(this.menuItemManual);
            this.menuItem1.Text = "Match";
            // 
            // menuItemAuto
            // 
            this.menuItemAuto.Text = "Automatic";
            this.menuItemAuto.Click += new System.EventHandler(this.menuItemAuto_Click);
            // 
            // menuItemManual
            // 
            this.menuItemManual.Text = "Manual";
            this.menuItemManual.Click += new System.EventHandler(this.menuItemManual_Click);
            // 
            // menuItemSync
            // 
            this.menuItemSync.Text = "Sync";
            this.menuItemSync.Click += new System.EventHandler(this.menuItemSync_Click);
            // 
            // linkLogout
            // 
            this.linkLogout.Location = new System.Drawing.Point(153, 3);
            this.linkLogout.Name = "linkLogout";
            this.linkLogout.Size = new System.Drawing.Size(50, 15);
            this.linkLogout.TabIndex = 17;
            this.linkLogout.Text = "UNINSTALL";
            this.linkLogout.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkLogout.Click += new System.EventHandler(this.linkLogout_Click);
            // 
            // linkHelp
            // 
            this.linkHelp.Location = new System.Drawing.Point(110, 3);
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.Size = new System.Drawing.Size(37, 15);
            this.linkHelp.TabIndex = 21;
            this.linkHelp.Text = "Help";
            this.linkHelp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkHelp.Click += new System.EventHandler(this.linkHelp_Click);
            // 
            // panelHasSync
            // 
            this.panelHasSync.Controls.Add(this.lblToSync);
            this.panelHasSync.Controls.Add(this.lnkExit);
            this.panelHasSync.Controls.Add(this.linkLogout);
            this.panelHasSync.Controls.Add(this.linkHelp);
            this.panelHasSync.Controls.Add(this.pictureBox2);
            this.panelHasSync.Controls.Add(this.box);
            this.panelHasSync.Controls.Add(this.chkBirthdays);
            this.panelHasSync.Controls.Add(this.chkNames);
            this.panelHasSync.Location = new System.Drawing.Point(0, 0);
            this.panelHasSync.Name = "panelHasSync";
            this.panelHasSync.Size = new System.Drawing.Size(240, 265);
            // 
            // lnkExit
            // 
            this.lnkExit.Location = new System.Drawing.Point(209, 3);
            this.lnkExit.Name = "lnkExit";
            this.lnkExit.Size = new System.Drawing.Size(27, 15);
            this.lnkExit.TabIndex = 24;
            this.lnkExit.Text = "Exit";
            this.lnkExit.Click += new System.EventHandler(this.lnkExit_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(5, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(45, 36);
            // 
            // panelNoSync
            // 
            this.panelNoSync.Controls.Add(this.label1);
            this.panelNoSync.Location = new System.Drawing.Point(0, 270);
            this.panelNoSync.Name = "panelNoSync";
            this.panelNoSync.Size = new System.Drawing.Size(218, 155);
            this.panelNoSync.Visible = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(59, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 40);
            this.label1.Text = "No Contacts are waiting for sync.";
            // 
            // lblToSync
            // 
            this.lblToSync.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblToSync.Location = new System.Drawing.Point(52, 22);
            this.lblToSync.Name = "lblToSync";
            this.lblToSync.Size = new System.Drawing.Size(159, 15);
            this.lblToSync.Text = "0 Friends are waiting for sync.";
            this.lblToSync.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // box
            // 
            this.box.ForeColor = System.Drawing.Color.White;
            this.box.Location = new System.Drawing.Point(0, 42);
            this.box.Name = "box";
            this.box.Size = new System.Drawing.Size(237, 180);
            this.box.TabIndex = 3;
            this.box.Text = "bookSyncBox2";
            // 
            // FormToSync
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(253, 268);
            this.Controls.Add(this.panelNoSync);
            this.Controls.Add(this.panelHasSync);
            this.Menu = this.mainMenu1;
            this.Name = "FormToSync";
            this.Text = "BookSync";
            this.Load += new System.EventHandler(this.FormToSync_Load);
            this.panelHasSync.ResumeLayout(false);
            this.panelNoSync.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
