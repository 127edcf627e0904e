/*
 * Shows a login page in a browser and ends as a dialog whose result is OK once a navigation's path
 * or query contains "success", and Cancel otherwise.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

public sealed class LoginBrowserForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components;
    private MainMenu mainMenu1;
    private WebBrowser webBrowser1;

    public LoginBrowserForm()
    {
        InitializeComponent();
    }

    internal LoginBrowserForm(string url)
        : this(new Uri(url))
    {
    }

    internal LoginBrowserForm(Uri url)
        : this()
    {
        webBrowser1.Navigate(url);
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
        this.mainMenu1 = new System.Windows.Forms.MainMenu();
        this.webBrowser1 = new System.Windows.Forms.WebBrowser();
        this.SuspendLayout();
        // 
        // webBrowser1
        // 
		this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.webBrowser1.Location = new System.Drawing.Point(0, 0);
        this.webBrowser1.Name = nameof(BookSync);

        this.webBrowser1.Size = new System.Drawing.Size(240, 268);
        this.webBrowser1.Navigated += new WebBrowserNavigatedEventHandler(this.webBrowser1_Navigated);


        //  
        // Form1
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.Controls.Add(this.webBrowser1);
        this.Menu = this.mainMenu1;
        this.Name = "Logon";
		this.Text = "Logon";

		this.Closed += new EventHandler(Logon_Closed);
        this.ResumeLayout(false);

    }

    private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
    {
		// A case-sensitive substring test that ignores the host; setting DialogResult closes the
		// form when it is shown modally.
		if (e.Url.PathAndQuery.Contains("success"))
		{
			DialogResult = DialogResult.OK;                
        }

    }

    private void Logon_Closed(object sender, EventArgs e)
    {

        // Closing before a successful navigation leaves the result as Cancel.
        if (DialogResult != DialogResult.OK)
        {
            DialogResult = DialogResult.Cancel;
        }
    }


}
