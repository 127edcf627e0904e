/*
 * Writes each listed friend's data into its paired Pocket Outlook contact when the form is first
 * shown, all on the UI thread, then saves the settings and raises Completed. The caller fills
 * Friends, Settings and the Update flags before showing the form. Every friend must be paired with
 * a contact that SyncClient.GetContacts has read, because the contact is found by the position
 * recorded there. Each item that is applied drops the friend from the matching pending list in
 * SyncClient.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace BookSync
{
    /// <summary>
    /// Puts each given friend's picture, name and birthday into its matched contact, as far as the
    /// Update flags ask, then raises Completed.
    /// </summary>
    public class ContactSyncForm : Form
    {
        /// <summary>
        /// Handlers added through AddCompleted, raised only after the loop and the save are done.
        /// </summary>
        private EventHandler completed;
        private Label labelProgress;

        public SBSettings Settings;
        public readonly List<SyncBookFriend> Friends = new List<SyncBookFriend>();
        public bool UpdatePictures = true;
        public bool UpdateNames;
        public bool UpdateBirthdays;

        public ContactSyncForm()
        {
            InitializeComponent();
        }

        public void AddCompleted(EventHandler handler)
        {
            completed += handler;
        }

        private void ContactSyncForm_Shown(object sender, EventArgs e)
        {
            using (OutlookSession session = new OutlookSession())
            {
                foreach (SyncBookFriend friend in Friends)
                {
                    labelProgress.Text = "Updating " + friend.Name + "...";
                    // Repaints at once, because the loop holds the UI thread and no paint message
                    // is handled until it ends.
                    labelProgress.Refresh();

                    Contact contact = session.Contacts.Items[SyncClient.contactIndexes[friend.MatchedPhoneId]];
                    // The contact records the small picture's URL, which the main screen compares
                    // with the friend's to find a picture that changed.
                    if (UpdatePictures && Program.SetBigPicture(contact, friend.Pic_Big))
                    {
                        contact.Body = friend.Pic_small;
                        friend.Pic = friend.Pic_Big;
                        SyncClient.pendingPictures.Remove(friend.Id);
                    }
                    if (UpdateNames)
                    {
                        contact.FileAs = friend.Name;
                        SyncClient.pendingNames.Remove(friend.Id);
                    }
                    DateTime birthday;
                    // Only a full date parses: "1980-03-15" sets 15 March 1980, while an empty or
                    // partial birthday leaves the contact's date alone and keeps the friend
                    // pending.
                    if (UpdateBirthdays && DateTime.TryParseExact(friend.Birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
                    {
                        contact.Birthday = birthday;
                        SyncClient.pendingBirthdays.Remove(friend.Id);
                    }
                    contact.Update();
                    // Reloads the cached entry from the saved contact, so later comparisons see
                    // the new values.
                    SyncClient.GetContacts()[friend.MatchedPhoneId].Load(contact);
                }
            }
            SBSettings.SaveSettings(Settings);

            if (completed != null)
            {
                completed(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.labelProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelProgress
            // 
            this.labelProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ContactSyncForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.labelProgress);
            this.Name = "ContactSyncForm";
            this.Text = "Sync";
            this.Shown += new System.EventHandler(this.ContactSyncForm_Shown);
            this.ResumeLayout(false);
        }
    }
}
