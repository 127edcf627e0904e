/*
 * Lets the user pair phone contacts with friends by hand through two list boxes, each headed by a
 * blank row that stands for no selection. Picking a contact selects its matched friend; picking a
 * friend after that records the match in _settings.Friends, passes the pair to
 * SyncClient.AddPendingUpdates, marks both rows and saves the settings, while picking the blank
 * friend row drops the contact's match. The _visible lists map each shown row back to a position
 * in the contact store or in Friends, which matters once the hide-matches box filters matched
 * entries out. The settings must be assigned before the form loads, and the Finish menu hands them
 * back through the Updated event.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;

namespace BookSync
{
    /// <summary>
    /// Contacts are listed above and friends below, with a hide-matches box; the friends held in
    /// _settings are edited in place.
    /// </summary>
    public class FormManual : Form
    {
        /// <summary>
        /// Must be set before the form loads, since LoadContacts reads Friends from it; every match
        /// change is written back through SBSettings.SaveSettings.
        /// </summary>
        public SBSettings _settings;
        /// <summary>
        /// Raised only by the Finish menu item, carrying _settings.
        /// </summary>
        public event EventHandler<MatchEventArgs> Updated;

        private IContainer components;
        private MainMenu mainMenu1;
        private Label label1;
        private ListBox listBoxPhoneContacts;
        private ListBox listBoxFBContacts;
        private Label label2;
        private MenuItem menuItemFinish;
        private CheckBox chkHideMatches;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;

        /// <summary>
        /// Contacts currently listed; Key is the contact's position in
        /// SyncClient.GetContacts().Values, and the entry at index n shows at row n + 1 because row
        /// 0 is blank.
        /// </summary>
        private List<KeyValuePair<int, ProfileAssets>> _visiblePhoneContacts = new List<KeyValuePair<int, ProfileAssets>>();
        /// <summary>
        /// Friends currently listed; Key is the position in _settings.Friends, with the same
        /// one-row offset.
        /// </summary>
        private List<KeyValuePair<int, SyncBookFriend>> _visibleFBContacts = new List<KeyValuePair<int, SyncBookFriend>>();

        public FormManual()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds both lists from scratch, so any selection is lost; it runs on load and whenever
        /// the hide box changes.
        /// </summary>
        private void LoadContacts()
        {
            listBoxFBContacts.Items.Clear();
            listBoxPhoneContacts.Items.Clear();

            // With no friends there is nothing to pair, so both lists stay empty and disabled,
            // even if the phone has contacts.
            if (_settings.Friends.Count == 0)
            {
                listBoxFBContacts.Items.Clear();
                listBoxFBContacts.Enabled = false;

                listBoxPhoneContacts.Items.Clear();
                listBoxPhoneContacts.Enabled = false;

            }
            else
            {
                listBoxFBContacts.Items.Clear();
                listBoxFBContacts.Enabled = true;

                listBoxPhoneContacts.Items.Clear();
                listBoxPhoneContacts.Enabled = true;

                // Row 0 of each list is blank; the handlers read index 0 as no contact or, in the
                // friend list, as removing the match, which is why every row lookup subtracts one.
                listBoxPhoneContacts.Items.Add(string.Empty);

                // Must run before the fill loops, which read only the _visible lists.
                LoadVisibleContacts();


                foreach (KeyValuePair<int, ProfileAssets> info in this._visiblePhoneContacts)
                {
                    listBoxPhoneContacts.Items.Add(info.Value.FullName);
                }

                listBoxFBContacts.Items.Add(string.Empty);
                
                foreach (KeyValuePair<int, SyncBookFriend> f in _visibleFBContacts)
                {
                    listBoxFBContacts.Items.Add(string.Format("{0}", f.Value.Name));
                }

                // Adds the bullet and tick to matched rows; it returns at once in hide mode, where
                // no matched row is shown.
                MarkMatches();
            }
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            LoadContacts();
        }

        private void listBoxPhoneContacts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With the blank row or nothing picked, the friend selection is cleared; that
            // assignment re-enters the friend handler, which takes its own early return.
            if (listBoxPhoneContacts.SelectedIndex <= 0)
            {
                listBoxFBContacts.SelectedIndex = -1;
                return;
            }

            // In hide mode every listed contact is unmatched, so there is no friend to show.
            if (chkHideMatches.Checked)
            {
                listBoxFBContacts.SelectedIndex = -1;
                return;
            }

            // This is only reached with nothing hidden, so row minus one is the contact's position
            // in the store's order.
            ProfileAssets selectedContact =
                SyncClient.GetContacts().Values.ToArray()[listBoxPhoneContacts.SelectedIndex - 1];

            // Without hiding, friend i sits at row i + 1. Selecting it fires the friend handler,
            // which finds the pair already matched and returns without changes. If no friend
            // points at the contact, the friend selection is cleared.
            for (int i = 0; i < this._settings.Friends.Count; i++)
            {
                if (this._settings.Friends[i].MatchedPhoneId == selectedContact.ContactId)
                {
                    listBoxFBContacts.SelectedIndex = i + 1;
                    return;
                }
            }

            listBoxFBContacts.SelectedIndex = -1;
        }

        /// <summary>
        /// Runs when a friend row is picked while a contact is picked: a real friend row matches
        /// the two, and the blank row unmatches the contact.
        /// </summary>
        private void listBoxFBContacts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxPhoneContacts.SelectedIndex <= 0)
            {
                listBoxFBContacts.SelectedIndex = -1;
                return;
            }

            if (chkHideMatches.Checked && listBoxFBContacts.SelectedIndex <= 0)
            {
                //just a sub label
                listBoxFBContacts.SelectedIndex = -1;
                return;
            }

            // A cleared selection, such as one set by the phone handler, changes nothing.
            if (listBoxFBContacts.SelectedIndex < 0)
                return;

            // The Keys map visible rows back to contact order and Friends positions, so the lookup
            // still works when matched entries are hidden.
            int phoneIndex = this._visiblePhoneContacts[listBoxPhoneContacts.SelectedIndex - 1].Key;
            ProfileAssets selectedContact = SyncClient.GetContacts().Values.ToArray()[phoneIndex];
            SyncBookFriend selectedFriend = null;
            int friendIndex = -1;
            // Row 0 leaves selectedFriend null, so after old matches are dropped the contact row
            // is only unmarked.
            if (listBoxFBContacts.SelectedIndex > 0)
            {
                friendIndex = this._visibleFBContacts[listBoxFBContacts.SelectedIndex - 1].Key;
                selectedFriend = this._settings.Friends[friendIndex];

                if (selectedContact.ContactId == selectedFriend.MatchedPhoneId)
                {
                    //nothing to do here
                    return;
                }
            }

            // Every friend already pointing at the selected contact loses the match and its
            // pending picture, birthday and name entries, so the contact ends up matched to at
            // most one friend. k counts Friends positions, so row k + 1 is that friend's row when
            // nothing is hidden; in hide mode no row is rewritten.
            int k = 0;
            foreach (SyncBookFriend friend in this._settings.Friends)
            {
                if (friend.MatchedPhoneId == selectedContact.ContactId)
                {
                    friend.MatchedPhoneId = string.Empty;

                    if (SyncClient.pendingPictures.Contains(friend.Id))
                    {
                        SyncClient.pendingPictures.Remove(friend.Id);
                    }
                    if (SyncClient.pendingBirthdays.Contains(friend.Id))
                    {
                        SyncClient.pendingBirthdays.Remove(friend.Id);
                    }
                    if (SyncClient.pendingNames.Contains(friend.Id))
                    {
                        SyncClient.pendingNames.Remove(friend.Id);
                    }

                    if (!chkHideMatches.Checked)
                    {
                        listBoxFBContacts.Items[k + 1] = friend.Name;
                    }

                    friend.MatchedPhoneId = string.Empty;
                }
                k++;
            }

            if (selectedFriend != null)
            {

                //remove highlight from previous match
                if (!chkHideMatches.Checked && selectedFriend.MatchedPhoneId.Length > 0 &&
                    SyncClient.contactIndexes.ContainsKey(selectedFriend.MatchedPhoneId))
                {
                    // contactIndexes gives the previous contact's position. Adding one skips
                    // the blank row, and the row gets its plain name back.
                    listBoxPhoneContacts.Items[SyncClient.contactIndexes[selectedFriend.MatchedPhoneId] + 1] =
                        SyncClient.GetContacts().Values.ToArray()[SyncClient.contactIndexes[selectedFriend.MatchedPhoneId]].FullName;
                }

                // Overwriting the id also ends the friend's old pairing, whose contact row was
                // restored just above. Example: if B pointed at X and is now picked for Y, X loses
                // its mark while B and Y gain theirs.
                selectedFriend.MatchedPhoneId = selectedContact.ContactId;

                // GetContacts() is keyed by contact id, so this fetches the chosen contact's
                // entry, which is passed with the friend to AddPendingUpdates.
                ProfileAssets contact = SyncClient.GetContacts()[selectedContact.ContactId];
                SyncClient.AddPendingUpdates(selectedFriend, contact);

                if (!chkHideMatches.Checked)
                {
                    listBoxPhoneContacts.Items[listBoxPhoneContacts.SelectedIndex] =
                        (selectedContact.FullName + " ✓");

                    listBoxFBContacts.Items[listBoxFBContacts.SelectedIndex] =
                        ("● " + selectedFriend.Name + " ✓");
                }
            }
            else
            {
                // Reached only with hide off, since hide mode returns earlier for row 0; the
                // contact row loses its mark.
                listBoxPhoneContacts.Items[listBoxPhoneContacts.SelectedIndex] =
                    selectedContact.FullName;
            }

            // Each change is saved at once, before any rows are removed.
            SBSettings.SaveSettings(this._settings);
            // In hide mode the new pair disappears: the _visible entries are removed at the same
            // offset as the rows so both stay aligned. The indexes are read before the selections
            // are cleared, and clearing comes before RemoveAt so the handlers re-entered by the -1
            // assignments only take their early returns.
            if (chkHideMatches.Checked)
            {
                this._visiblePhoneContacts.RemoveAt(listBoxPhoneContacts.SelectedIndex - 1);
                this._visibleFBContacts.RemoveAt(listBoxFBContacts.SelectedIndex - 1);

                var phoneIndex2 = listBoxPhoneContacts.SelectedIndex;
                var friendIndex2 = listBoxFBContacts.SelectedIndex;

                listBoxPhoneContacts.SelectedIndex = -1;
                listBoxFBContacts.SelectedIndex = -1;

                listBoxPhoneContacts.Items.RemoveAt(phoneIndex2);
                listBoxFBContacts.Items.RemoveAt(friendIndex2);
            }
        }

        /// <summary>
        /// Fills the _visible lists, each entry keyed by its position in Friends or in the store's
        /// order. With hide on, only unmatched friends and contacts with no friend pointing at them
        /// are kept.
        /// </summary>
        private void LoadVisibleContacts()
        {
            this._visiblePhoneContacts.Clear();
            this._visibleFBContacts.Clear();

            if (!chkHideMatches.Checked)
            {
                for (int i = 0; i < this._settings.Friends.Count; i++)
                {
                    this._visibleFBContacts.Add(new KeyValuePair<int, SyncBookFriend>(i, this._settings.Friends[i]));
                }
                
                int j = 0;
                foreach (ProfileAssets contact in SyncClient.GetContacts().Values)
                {
                    this._visiblePhoneContacts.Add(new KeyValuePair<int, ProfileAssets>(j, contact));
                    j++;
                }
                return;
            }
            
            // Contact ids claimed by a friend whose hasMatch() is true; those friends are left out
            // of the friend list.
            List<string> matchedIds = new List<string>();
            for (int i = 0; i < this._settings.Friends.Count; i++)
            {
                if (this._settings.Friends[i].hasMatch())
                {
                    matchedIds.Add(this._settings.Friends[i].MatchedPhoneId);
                }
                else
                {
                    this._visibleFBContacts.Add(new KeyValuePair<int, SyncBookFriend>(i, this._settings.Friends[i]));
                }
            }

            // ck advances for skipped contacts too, so each Key stays the store position used by
            // the friend handler. Example: with contacts X, Y, Z and only Y matched, the list
            // holds X with key 0 and Z with key 2.
            int ck = 0;
            foreach (var contact in SyncClient.GetContacts().Values)
            {
                if (!matchedIds.Contains(contact.ContactId))
                {
                    this._visiblePhoneContacts.Add(new KeyValuePair<int, ProfileAssets>(ck, contact));
                }
                ck++;
            }
        }

        /// <summary>
        /// Meaningful only without hiding, when row i + 1 holds contact i and friend i. Matched
        /// rows read "● name ✓", others the plain name, and a row is reassigned only when its text
        /// differs. Example: friends A and B with B pointing at Y, contacts X and Y, give phone
        /// rows blank, X, ● Y ✓ and friend rows blank, A, ● B ✓.
        /// </summary>
        private void MarkMatches()
        {
            if (chkHideMatches.Checked)
                return;

            List<string> matchedIds = new List<string>();
            foreach (SyncBookFriend friend in this._settings.Friends)
            {
                if (friend.hasMatch())
                {
                    matchedIds.Add(friend.MatchedPhoneId);
                }
            }

            // Collects the id of every listed contact, for the friend pass below.
            List<string> usedIds = new List<string>();

            for (int i = 0; i < SyncClient.GetContacts().Count; i++)
            {
                if (matchedIds.Contains((SyncClient.GetContacts().Values.ToArray())[i].ContactId))
                {
                    if (listBoxPhoneContacts.Items[i + 1].ToString() !=
                        string.Format("● {0} ✓", (SyncClient.GetContacts().Values.ToArray())[i].FullName))
                    {
                        listBoxPhoneContacts.Items[i + 1] =
                            "● " + (SyncClient.GetContacts().Values.ToArray())[i].FullName + " ✓";
                    }
                }
                else
                {
                    if (listBoxPhoneContacts.Items[i + 1].ToString() !=
                        string.Format("{0}", (SyncClient.GetContacts().Values.ToArray())[i].FullName))
                    {
                        listBoxPhoneContacts.Items[i + 1] =
                            (SyncClient.GetContacts().Values.ToArray())[i].FullName;
                    }
                }
                usedIds.Add((SyncClient.GetContacts().Values.ToArray())[i].ContactId);
            }

            for (int i = 0; i < this._settings.Friends.Count; i++)
            {
                // A friend is marked only if its MatchedPhoneId belongs to a contact currently in
                // the contacts. A match to a contact no longer present shows unmarked.
                if (usedIds.Contains(this._settings.Friends[i].MatchedPhoneId))
                {
                    if (listBoxFBContacts.Items[i + 1].ToString() !=
                        string.Format("● {0} ✓", this._settings.Friends[i].Name))
                    {
                        listBoxFBContacts.Items[i + 1] = "● " + this._settings.Friends[i].Name + " ✓";
                    }
                }
                else
                {
                    if (listBoxFBContacts.Items[i + 1].ToString() !=
                        string.Format("{0}", this._settings.Friends[i].Name))
                    {
                        listBoxFBContacts.Items[i + 1] = this._settings.Friends[i].Name;
                    }
                }
            }
        }

        /// <summary>
        /// Any change of the box rebuilds both lists, since the row-to-entry mapping differs
        /// between modes.
        /// </summary>
        private void chkHideMatches_CheckStateChanged(object sender, EventArgs e)
        {
            LoadContacts();
        }

        /// <summary>
        /// Hands the settings to subscribers; the form neither closes nor saves here.
        /// </summary>
        private void menuItemFinish_Click(object sender, EventArgs e)
        {
            if (this.Updated != null)
            {
                MatchEventArgs args = new MatchEventArgs();
                args.Settings = this._settings;
                this.Updated(this, args);
            }
        }

        /// <summary>
        /// Releases the designer container, if one was created, before the base form.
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
        /// Builds and places the controls, wiring both list handlers, the hide box, the Finish item
        /// and Load; names and captions come from StringTable.Lookup.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormManual));
            this.mainMenu1 = new MainMenu();
            this.menuItemFinish = new MenuItem();
            this.label1 = new Label();
            this.listBoxPhoneContacts = new ListBox();
            this.listBoxFBContacts = new ListBox();
            this.label2 = new Label();
            this.chkHideMatches = new CheckBox();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemFinish);
            // 
            // menuItemFinish
            // 
            this.menuItemFinish.Text = StringTable.Lookup(1516155466);
            this.menuItemFinish.Click += new EventHandler(this.menuItemFinish_Click);
            // 
            // label1
            // 
            this.label1.Location = new Point(24, 3);
            this.label1.Name = StringTable.Lookup(1516156043);
            this.label1.Size = new Size(127, 15);
            this.label1.Text = StringTable.Lookup(1516155481);
            // 
            // listBoxPhoneContacts
            // 
            this.listBoxPhoneContacts.Location = new Point(4, 20);
            this.listBoxPhoneContacts.Name = StringTable.Lookup(1516155491);
            this.listBoxPhoneContacts.Size = new Size(233, 100);
            this.listBoxPhoneContacts.TabIndex = 1;
            this.listBoxPhoneContacts.SelectedIndexChanged += new EventHandler(this.listBoxPhoneContacts_SelectedIndexChanged);
            // 
            // listBoxFBContacts
            // 
            this.listBoxFBContacts.Location = new Point(4, 143);
            this.listBoxFBContacts.Name = StringTable.Lookup(1516155404);
            this.listBoxFBContacts.Size = new Size(233, 100);
            this.listBoxFBContacts.TabIndex = 2;
            this.listBoxFBContacts.SelectedIndexChanged += new EventHandler(this.listBoxFBContacts_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new Point(25, 124);
            this.label2.Name = StringTable.Lookup(1516155412);
            this.label2.Size = new Size(108, 15);
            this.label2.Text = StringTable.Lookup(1516155427);
            // 
            // chkHideMatches
            // 
            this.chkHideMatches.Location = new Point(127, 245);
            this.chkHideMatches.Name = StringTable.Lookup(1516155595);
            this.chkHideMatches.Size = new Size(110, 20);
            this.chkHideMatches.TabIndex = 8;
            this.chkHideMatches.Text = StringTable.Lookup(1516155614);
            this.chkHideMatches.CheckStateChanged += new EventHandler(this.chkHideMatches_CheckStateChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = (Image)resources.GetObject(StringTable.Lookup(1516155619));
            this.pictureBox1.Location = new Point(1, 1);
            this.pictureBox1.Name = StringTable.Lookup(1516155531);
            this.pictureBox1.Size = new Size(20, 23);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = (Image)resources.GetObject(StringTable.Lookup(1516156111));
            this.pictureBox2.Location = new Point(4, 125);
            this.pictureBox2.Name = StringTable.Lookup(1516156119);
            this.pictureBox2.Size = new Size(23, 23);
            // 
            // FormManual
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.chkHideMatches);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listBoxFBContacts);
            this.Controls.Add(this.listBoxPhoneContacts);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = StringTable.Lookup(1516155549);
            this.Text = StringTable.Lookup(1516155564);
            this.Load += new EventHandler(this.FormMain_Load);
            this.ResumeLayout(false);
        }
    }
}
