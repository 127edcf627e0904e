/*
 * Shows a fixed help text on matching, syncing and the sync start argument, with a Close menu item
 * that shuts the form.
 */
using System;
using System.Windows.Forms;

namespace BookSync
{
    /// <summary>
    /// The help screen.
    /// </summary>
    public class MainForm : Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItemClose;
        private Label labelHelp;

        public MainForm()
        {
            InitializeComponent();
        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemClose = new System.Windows.Forms.MenuItem();
            this.labelHelp = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemClose);
            // 
            // menuItemClose
            // 
            this.menuItemClose.Text = "Close";
            this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
            // 
            // labelHelp
            // 
            this.labelHelp.Location = new System.Drawing.Point(4, 4);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Size = new System.Drawing.Size(232, 260);
            this.labelHelp.Text = "Matching: Match > Automatic pairs each friend with the contact of the same name. " +
                "Match > Manual pairs them by hand: pick a contact, then its friend; the blank friend unpairs it." +
                "\r\n\r\nSyncing: the main screen lists the friends whose contact needs a new picture, " +
                "and with the boxes ticked a new name or birthday. Tap a friend to see it, tap its tick to leave it out, " +
                "then choose Sync." +
                "\r\n\r\nStarted with the argument sync, BookSync puts every matched friend's picture into its contact " +
                "without showing a screen.";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelHelp);
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "Help";
            this.ResumeLayout(false);
        }
    }
}
