/*
 * Shows one friend beside one phone contact and lets the user choose whether to sync the picture,
 * the name and the birthday, then runs the sync through ContactSyncForm. The caller sets the
 * properties before the form is shown. Load copies them into the controls and starts a background
 * thread that fetches both pictures and hands them back to the UI thread through Invoke. The sync
 * menu opens ContactSyncForm modally for this one friend. When that form reports completion, this
 * form closes it, raises its own completed handlers and then closes itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using BookSync;
using Microsoft.WindowsMobile.PocketOutlook;

public sealed class FriendSyncForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components;
    private MainMenu mainMenu1;
    private PictureBox contactPictureBox;
    private PictureBox contactIconPictureBox;
    private PictureBox friendIconPictureBox;
    private PictureBox friendPictureBox;
    private Label contactTitleLabel;
    private Label contactSubtitleLabel;
    private Label friendLastNameLabel;
    private Label friendFirstNameLabel;
    private MenuItem closeMenuItem;
    private MenuItem syncMenuItem;
    private CheckBox picturesCheckBox;
    private CheckBox namesCheckBox;
    private CheckBox birthdaysCheckBox;
    private Panel friendPanel;
    private Panel contactPanel;
    private Label contactHeaderLabel;
    private Label friendHeaderLabel;

    /// <summary>
    /// Handlers raised once the contact sync reports it is done; they change only through the
    /// synchronized AddCompleted and RemoveCompleted.
    /// </summary>
    private EventHandler completed;
    private SBSettings settings;
    private ContactSyncForm contactSyncForm;
    private string friendId;
    private string friendName;
    private string friendBirthday;
    private string pictureUrl;
    private SyncBookFriend friend;
    private Image picture;
    private string contactId;
    private string title;
    private string subtitle;
    private Image avatar;
    private bool syncPicture;
    private bool syncName;
    private bool syncBirthday;
    /// <summary>
    /// Holds the last request and its buffered response, so GetImageFromUrl locks it for each
    /// download.
    /// </summary>
    private HttpFetcher fetcher = new HttpFetcher();

    public FriendSyncForm()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FriendSyncForm));
        this.mainMenu1 = new System.Windows.Forms.MainMenu();
        this.contactPictureBox = new System.Windows.Forms.PictureBox();
        this.contactIconPictureBox = new System.Windows.Forms.PictureBox();
        this.friendIconPictureBox = new System.Windows.Forms.PictureBox();
        this.friendPictureBox = new System.Windows.Forms.PictureBox();
        this.contactTitleLabel = new System.Windows.Forms.Label();
        this.contactSubtitleLabel = new System.Windows.Forms.Label();
        this.friendLastNameLabel = new System.Windows.Forms.Label();
        this.friendFirstNameLabel = new System.Windows.Forms.Label();
        this.closeMenuItem = new System.Windows.Forms.MenuItem();
        this.syncMenuItem = new System.Windows.Forms.MenuItem();
        this.picturesCheckBox = new System.Windows.Forms.CheckBox();
        this.namesCheckBox = new System.Windows.Forms.CheckBox();
        this.birthdaysCheckBox = new System.Windows.Forms.CheckBox();
        this.friendPanel = new System.Windows.Forms.Panel();
        this.contactPanel = new System.Windows.Forms.Panel();
        this.contactHeaderLabel = new System.Windows.Forms.Label();
        this.friendHeaderLabel = new System.Windows.Forms.Label();
        this.friendPanel.SuspendLayout();
        this.contactPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // mainMenu1
        // 
        this.mainMenu1.MenuItems.Add(this.closeMenuItem);
        this.mainMenu1.MenuItems.Add(this.syncMenuItem);
        // 
        // contactPictureBox
        // 
        this.contactPictureBox.Location = new System.Drawing.Point(3, 22);
        this.contactPictureBox.Name = StringTable.Lookup(1516158571);
        this.contactPictureBox.Size = new System.Drawing.Size(64, 64);
        this.contactPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        // 
        // contactIconPictureBox
        // 
        this.contactIconPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.Lookup(1516156111))));
        this.contactIconPictureBox.Location = new System.Drawing.Point(3, 3);
        this.contactIconPictureBox.Name = StringTable.Lookup(1516156119);
        this.contactIconPictureBox.Size = new System.Drawing.Size(20, 23);
        // 
        // friendIconPictureBox
        // 
        this.friendIconPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.Lookup(1516158591))));
        this.friendIconPictureBox.Location = new System.Drawing.Point(3, 92);
        this.friendIconPictureBox.Name = StringTable.Lookup(1516158471);
        this.friendIconPictureBox.Size = new System.Drawing.Size(23, 23);
        // 
        // friendPictureBox
        // 
        this.friendPictureBox.Location = new System.Drawing.Point(3, 109);
        this.friendPictureBox.Name = StringTable.Lookup(1516158505);
        this.friendPictureBox.Size = new System.Drawing.Size(64, 64);
        this.friendPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        // 
        // contactTitleLabel
        // 
        this.contactTitleLabel.ForeColor = System.Drawing.Color.White;
        this.contactTitleLabel.Location = new System.Drawing.Point(65, 13);
        this.contactTitleLabel.Name = StringTable.Lookup(1516158520);
        this.contactTitleLabel.Size = new System.Drawing.Size(163, 20);
        // 
        // contactSubtitleLabel
        // 
        this.contactSubtitleLabel.ForeColor = System.Drawing.Color.White;
        this.contactSubtitleLabel.Location = new System.Drawing.Point(65, 33);
        this.contactSubtitleLabel.Name = StringTable.Lookup(1516158669);
        this.contactSubtitleLabel.Size = new System.Drawing.Size(163, 20);
        // 
        // friendLastNameLabel
        // 
        this.friendLastNameLabel.ForeColor = System.Drawing.Color.White;
        this.friendLastNameLabel.Location = new System.Drawing.Point(69, 33);
        this.friendLastNameLabel.Name = StringTable.Lookup(1516158674);
        this.friendLastNameLabel.Size = new System.Drawing.Size(161, 20);
        // 
        // friendFirstNameLabel
        // 
        this.friendFirstNameLabel.ForeColor = System.Drawing.Color.White;
        this.friendFirstNameLabel.Location = new System.Drawing.Point(69, 13);
        this.friendFirstNameLabel.Name = StringTable.Lookup(1516158694);
        this.friendFirstNameLabel.Size = new System.Drawing.Size(160, 20);
        // 
        // closeMenuItem
        // 
        this.closeMenuItem.Text = StringTable.Lookup(1516158710);
        this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
        // 
        // syncMenuItem
        // 
        this.syncMenuItem.Text = StringTable.Lookup(1516155996);
        this.syncMenuItem.Click += new System.EventHandler(this.syncMenuItem_Click);
        // 
        // picturesCheckBox
        // 
        this.picturesCheckBox.Location = new System.Drawing.Point(3, 184);
        this.picturesCheckBox.Name = StringTable.Lookup(1516158594);
        this.picturesCheckBox.Size = new System.Drawing.Size(100, 20);
        this.picturesCheckBox.TabIndex = 14;
        this.picturesCheckBox.Text = StringTable.Lookup(1516158633);
        // 
        // namesCheckBox
        // 
        this.namesCheckBox.Location = new System.Drawing.Point(3, 205);
        this.namesCheckBox.Name = StringTable.Lookup(1516158650);
        this.namesCheckBox.Size = new System.Drawing.Size(100, 20);
        this.namesCheckBox.TabIndex = 15;
        this.namesCheckBox.Text = StringTable.Lookup(1516157260);
        // 
        // birthdaysCheckBox
        // 
        this.birthdaysCheckBox.Location = new System.Drawing.Point(3, 226);
        this.birthdaysCheckBox.Name = StringTable.Lookup(1516157276);
        this.birthdaysCheckBox.Size = new System.Drawing.Size(117, 20);
        this.birthdaysCheckBox.TabIndex = 16;
        this.birthdaysCheckBox.Text = StringTable.Lookup(1516157282);
        // 
        // friendPanel
        // 
        this.friendPanel.BackColor = System.Drawing.Color.CornflowerBlue;
        this.friendPanel.Controls.Add(this.friendLastNameLabel);
        this.friendPanel.Controls.Add(this.friendFirstNameLabel);
        this.friendPanel.Location = new System.Drawing.Point(3, 109);
        this.friendPanel.Name = StringTable.Lookup(1516157302);
        this.friendPanel.Size = new System.Drawing.Size(233, 64);
        // 
        // contactPanel
        // 
        this.contactPanel.BackColor = System.Drawing.Color.CornflowerBlue;
        this.contactPanel.Controls.Add(this.contactSubtitleLabel);
        this.contactPanel.Controls.Add(this.contactTitleLabel);
        this.contactPanel.Location = new System.Drawing.Point(4, 22);
        this.contactPanel.Name = StringTable.Lookup(1516157189);
        this.contactPanel.Size = new System.Drawing.Size(233, 64);
        // 
        // contactHeaderLabel
        // 
        this.contactHeaderLabel.Location = new System.Drawing.Point(29, 4);
        this.contactHeaderLabel.Name = StringTable.Lookup(1516156043);
        this.contactHeaderLabel.Size = new System.Drawing.Size(127, 15);
        this.contactHeaderLabel.Text = StringTable.Lookup(1516157200);
        // 
        // friendHeaderLabel
        // 
        this.friendHeaderLabel.Location = new System.Drawing.Point(29, 92);
        this.friendHeaderLabel.Name = StringTable.Lookup(1516155412);
        this.friendHeaderLabel.Size = new System.Drawing.Size(127, 15);
        this.friendHeaderLabel.Text = StringTable.Lookup(1516157240);
        // 
        // FriendSyncForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.Controls.Add(this.friendHeaderLabel);
        this.Controls.Add(this.contactHeaderLabel);
        this.Controls.Add(this.birthdaysCheckBox);
        this.Controls.Add(this.namesCheckBox);
        this.Controls.Add(this.picturesCheckBox);
        this.Controls.Add(this.friendPictureBox);
        this.Controls.Add(this.friendIconPictureBox);
        this.Controls.Add(this.contactPictureBox);
        this.Controls.Add(this.contactIconPictureBox);
        this.Controls.Add(this.friendPanel);
        this.Controls.Add(this.contactPanel);
        this.Menu = this.mainMenu1;
        this.Name = StringTable.Lookup(1516157390);
        this.Text = StringTable.Lookup(1516157394);
        this.Load += new System.EventHandler(this.FriendSyncForm_Load);
        this.friendPanel.ResumeLayout(false);
        this.contactPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Synchronized holds the form instance's lock for the whole call, so adds and removes made on
    /// different threads cannot overwrite one another's delegate combination.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCompleted(EventHandler handler)
    {
        completed += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCompleted(EventHandler handler)
    {
        completed -= handler;
    }

    public SBSettings Settings
    {
        get { return settings; }
        set { settings = value; }
    }

    public string FriendId
    {
        get { return friendId; }
        set { friendId = value; }
    }

    public string FriendName
    {
        get { return friendName; }
        set { friendName = value; }
    }

    public string FriendBirthday
    {
        get { return friendBirthday; }
        set { friendBirthday = value; }
    }

    public string PictureUrl
    {
        get { return pictureUrl; }
        set { pictureUrl = value; }
    }

    public SyncBookFriend Friend
    {
        get { return friend; }
        set { friend = value; }
    }

    /// <summary>
    /// Falls back to NoPicture while the field is null, so Load and ShowImages never assign a null
    /// image.
    /// </summary>
    public Image Picture
    {
        get
        {
            if (picture == null)
            {
                return Resources2.NoPicture;
            }
            return picture;
        }
        set { picture = value; }
    }

    public string ContactId
    {
        get { return contactId; }
        set { contactId = value; }
    }

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Subtitle
    {
        get { return subtitle; }
        set { subtitle = value; }
    }

    public Image Avatar
    {
        get
        {
            if (avatar == null)
            {
                return Resources2.NoAvatar;
            }
            return avatar;
        }
        set { avatar = value; }
    }

    public bool SyncPicture
    {
        get { return syncPicture; }
        set { syncPicture = value; }
    }

    public bool SyncName
    {
        get { return syncName; }
        set { syncName = value; }
    }

    public bool SyncBirthday
    {
        get { return syncBirthday; }
        set { syncBirthday = value; }
    }

    private void LoadImages()
    {
        Application.DoEvents();
        // Gives null on any failure, which the else branch turns into the placeholder.
        Image image = GetImageFromUrl(pictureUrl);
        if (image != null)
        {
            // Scaled to fill the 64x64 picture box; the downloaded bitmap is disposed because only
            // the ResizeImage result is kept.
            picture = SyncClient.ResizeImage(image, 64, 64);
            image.Dispose();
        }
        else
        {
            picture = Resources2.NoPicture;
        }
        Application.DoEvents();

        using (OutlookSession session = new OutlookSession())
        {
            // contactId is looked up in contactIndexes to get the position of this contact in the
            // Contacts list.
            Contact contact = session.Contacts.Items[SyncClient.contactIndexes[contactId]];
            // When the contact has no picture, avatar keeps its earlier value and Avatar falls
            // back to NoAvatar.
            if (contact.Picture != null)
            {
                avatar = SyncClient.ResizeImage(contact.Picture, 64, 64);
            }
        }

        // If the form closed while loading, Invoke is skipped, since a disposed control cannot be
        // marshaled to. A form that closes after the check makes Invoke throw, and is skipped too.
        if (!IsDisposed)
        {
            try
            {
                Invoke(new EventHandler(ShowImages));
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    /// <summary>
    /// Runs on the UI thread through Invoke, after LoadImages has set both fields.
    /// </summary>
    private void ShowImages(object sender, EventArgs e)
    {
        friendPictureBox.Image = Picture;
        contactPictureBox.Image = Avatar;
    }

    /// <summary>
    /// Gives null for a null or empty URL and for any failure in the request or in decoding the
    /// bitmap; no exception escapes.
    /// </summary>
    private Image GetImageFromUrl(string url)
    {
        Image image = null;
        if (url != null && url.Length > 0)
        {
            try
            {
                // Request and GetResponseStream use the fetcher's shared buffer, so both run under
                // one lock and another thread's Request cannot replace the buffer in between.
                lock (fetcher)
                {
                    fetcher.Request(url, FetchMode.GET);
                    using (Stream stream = fetcher.GetResponseStream())
                    {
                        image = new Bitmap(stream);
                    }
                }
            }
            catch
            {
                image = null;
            }
        }
        return image;
    }

    private void FriendSyncForm_Load(object sender, EventArgs e)
    {
        contactTitleLabel.Text = Title;
        contactSubtitleLabel.Text = Subtitle;
        contactPictureBox.Image = Avatar;
        friendFirstNameLabel.Text = FriendName;
        friendLastNameLabel.Text = FriendBirthday;
        friendPictureBox.Image = Picture;
        picturesCheckBox.Checked = SyncPicture;
        namesCheckBox.Checked = SyncName;
        birthdaysCheckBox.Checked = SyncBirthday;
        // Each box is enabled only if it starts checked, so an option can be turned off here but
        // not turned on.
        picturesCheckBox.Enabled = SyncPicture;
        namesCheckBox.Enabled = SyncName;
        birthdaysCheckBox.Enabled = SyncBirthday;

        // The thread is not joined; the placeholders set above stay until LoadImages invokes
        // ShowImages.
        Thread loader = new Thread(new ThreadStart(LoadImages));
        loader.Start();
    }

    private void closeMenuItem_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void syncMenuItem_Click(object sender, EventArgs e)
    {
        contactSyncForm = new ContactSyncForm();
        contactSyncForm.Settings = settings;
        contactSyncForm.Friends.Add(friend);
        contactSyncForm.UpdateBirthdays = birthdaysCheckBox.Checked;
        contactSyncForm.UpdateNames = namesCheckBox.Checked;
        contactSyncForm.UpdatePictures = picturesCheckBox.Checked;
        contactSyncForm.AddCompleted(new EventHandler(contactSyncForm_Completed));
        // Blocks until the sync form closes, which contactSyncForm_Completed does on success; this
        // form then closes whatever the outcome.
        contactSyncForm.ShowDialog();
        contactSyncForm.Dispose();
        Close();
    }

    private void contactSyncForm_Completed(object sender, EventArgs e)
    {
        // Closing ends the ShowDialog call in syncMenuItem_Click.
        contactSyncForm.Close();
        // Tells the caller the sync is done; with no handlers registered nothing happens. The
        // handlers are read once, so that one removed meanwhile on another thread is no matter.
        EventHandler handlers = completed;
        if (handlers != null)
        {
            handlers(this, new EventArgs());
        }
    }
}
