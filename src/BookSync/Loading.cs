using System;
using System.Windows.Forms;

namespace BookSync
{
    /// <summary>
    /// The normal start. Signs in where there is no saved session that the service still takes,
    /// reloads the friends into the settings and opens the main screen; the program ends when that
    /// closes.
    /// </summary>
    public class Loading : Form
    {
        private Label labelLoading;

        public Loading()
        {
            InitializeComponent();
        }

        private void Loading_Shown(object sender, EventArgs e)
        {
            // Paints the form before the calls to the service begin.
            Refresh();

            SBSettings settings = SBSettings.GetSettings() ?? new SBSettings();
            SyncClient.userId = settings.ID;
            SyncClient.sessionKey = settings.SessionKey;
            SyncClient.sessionSecret = settings.Secret;
            if (settings.SessionKey == null || !SyncClient.HasValidSession())
            {
                string token = SyncClient.CreateToken();
                if (new LoginBrowserForm(SyncClient.LoginUrl(token)).ShowDialog() != DialogResult.OK)
                {
                    MessageBox.Show("BookSync needs you to sign in.", "BookSync", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    Close();
                    return;
                }
                SyncClient.GetSession(token);
                settings.ID = SyncClient.userId;
                settings.SessionKey = SyncClient.sessionKey;
                settings.Secret = SyncClient.sessionSecret;
            }

            // A known friend keeps its match and the picture last put into its contact, and takes
            // the rest anew; a new friend is added.
            SyncClient.ReloadFriends();
            foreach (SyncBookFriend friend in SyncClient.friends)
            {
                int known = settings.Friends.FindIndex(saved => saved.Id == friend.Id);
                if (known < 0)
                {
                    settings.Friends.Add(friend);
                }
                else
                {
                    friend.MatchedPhoneId = settings.Friends[known].MatchedPhoneId;
                    friend.Pic = settings.Friends[known].Pic;
                    settings.Friends[known] = friend;
                }
            }
            SBSettings.SaveSettings(settings);

            FormToSync main = new FormToSync();
            main.Closed += new EventHandler(FormToSync_Closed);
            main.Show();
            Hide();
        }

        private void FormToSync_Closed(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelLoading = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelLoading
            // 
            this.labelLoading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Text = "Loading your friends...";
            this.labelLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Loading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelLoading);
            this.Name = "Loading";
            this.Text = "BookSync";
            this.Shown += new System.EventHandler(this.Loading_Shown);
            this.ResumeLayout(false);
        }
    }
}
