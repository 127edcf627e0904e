/*
 * Pairs unmatched friends with phone contacts by full name when the form loads, then saves the
 * settings and lists each pair made. A friend takes the first contact, in GetContacts order, whose
 * name equals its own ignoring case and which no friend holds yet. The pairing is written at once,
 * so each contact goes to one friend only. Settings must be set before the form loads, and Done
 * only raises MatchChanged, leaving closing to the handler.
 */
using System;
using System.Windows.Forms;

namespace BookSync
{
    /// <summary>
    /// Pairs each unmatched friend with the contact of the same name, ignoring case, that no friend
    /// points at yet, and shows the pairs made. Done hands the settings back through MatchChanged.
    /// </summary>
    public class FriendMatchForm : Form
    {
        private EventHandler<MatchEventArgs> matchChanged;
        private MainMenu mainMenu1;
        private MenuItem menuItemDone;
        private Label labelMatches;
        private ListBox listBoxMatches;

        public SBSettings Settings;

        public FriendMatchForm()
        {
            InitializeComponent();
        }

        public void AddMatchChanged(EventHandler<MatchEventArgs> handler)
        {
            matchChanged += handler;
        }

        private void FriendMatchForm_Load(object sender, EventArgs e)
        {
            foreach (SyncBookFriend friend in Settings.Friends)
            {
                if (friend.hasMatch())
                {
                    continue;
                }
                foreach (ProfileAssets contact in SyncClient.GetContacts().Values)
                {
                    // The match ignores case but AddPendingUpdates compares exactly, so friend
                    // "ann lee" paired with contact "Ann Lee" still gets a pending name.
                    if (string.Equals(contact.FullName, friend.Name, StringComparison.OrdinalIgnoreCase)
                        && !Settings.Friends.Exists(paired => paired.MatchedPhoneId == contact.ContactId))
                    {
                        friend.MatchedPhoneId = contact.ContactId;
                        SyncClient.AddPendingUpdates(friend, contact);
                        listBoxMatches.Items.Add(friend.Name + " - " + contact.FullName);
                        break;
                    }
                }
            }
            // Counts only the pairs made in this load, not friends that were already paired.
            labelMatches.Text = listBoxMatches.Items.Count + " friends were matched by name.";
            SBSettings.SaveSettings(Settings);
        }

        private void menuItemDone_Click(object sender, EventArgs e)
        {
            if (matchChanged != null)
            {
                MatchEventArgs args = new MatchEventArgs();
                args.Settings = Settings;
                matchChanged(this, args);
            }
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.labelMatches = new System.Windows.Forms.Label();
            this.listBoxMatches = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemDone);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            // 
            // labelMatches
            // 
            this.labelMatches.Location = new System.Drawing.Point(4, 3);
            this.labelMatches.Name = "labelMatches";
            this.labelMatches.Size = new System.Drawing.Size(233, 15);
            // 
            // listBoxMatches
            // 
            this.listBoxMatches.Location = new System.Drawing.Point(4, 20);
            this.listBoxMatches.Name = "listBoxMatches";
            this.listBoxMatches.Size = new System.Drawing.Size(233, 225);
            // 
            // FriendMatchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.listBoxMatches);
            this.Controls.Add(this.labelMatches);
            this.Menu = this.mainMenu1;
            this.Name = "FriendMatchForm";
            this.Text = "Automatic Match";
            this.Load += new System.EventHandler(this.FriendMatchForm_Load);
            this.ResumeLayout(false);
        }
    }
}
