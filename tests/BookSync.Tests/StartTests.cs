using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using BookSync;
using Xunit;

public class StartTests
{
    private static void Start()
    {
        Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
        Loading loading = new Loading();
        loading.Show();
        Phone.PumpUntil(() => Application.OpenForms.OfType<FormToSync>().Any());
        Phone.PicturesLoaded(Application.OpenForms.OfType<FormToSync>().Single()).Close();
        Phone.PumpUntil(() => loading.IsDisposed);
    }

    [Fact]
    public void StartSignsInWhereTheSessionIsRefusedKeepsMatchesAndGoesStraightInNextTime()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new[] { "1:Anna Berg:1980-03-15", "2:Ben Carter:1975-11-02" }, new[] { "Anna:" });
            // The service has no session named "refused". Starting must therefore sign in again
            // for user 7.
            SBSettings saved = new SBSettings { ID = "7", SessionKey = "refused", Secret = "s" };
            saved.Friends.Add(new SyncBookFriend { Id = "1", Name = "Anna", MatchedPhoneId = "1", Pic = "old.jpg" });
            SBSettings.SaveSettings(saved);

            Start();
            SBSettings settings = SBSettings.GetSettings();
            Assert.NotEqual("refused", settings.SessionKey);
            Assert.Equal("7", settings.ID);
            // Names are refreshed from the service. Anna keeps her contact and old picture, and
            // Ben is added with neither.
            Assert.Equal(new[] { "Anna Berg:1:old.jpg", "Ben Carter::" }, settings.Friends.Select(f => f.Name + ":" + f.MatchedPhoneId + ":" + f.Pic));
            Assert.Contains("/pic/big/1_1.jpg", settings.Friends[0].Pic_Big);

            // With the new saved session the service accepts the calls, so no new session key is
            // made.
            Start();
            Assert.Equal(settings.SessionKey, SBSettings.GetSettings().SessionKey);
        });
    }

    [Fact]
    public void ServiceTakesOnlyCallsSignedWithTheSessionsSecret()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new string[0], new string[0]);
            // A token that was never signed in through the login address gives no session.
            Assert.Throws<WebException>(() => SyncClient.GetSession(SyncClient.CreateToken()));
            Phone.SignedIn(0);
            Assert.True(SyncClient.HasValidSession());
            string secret = SyncClient.sessionSecret;
            SyncClient.sessionSecret = "wrong";
            Assert.False(SyncClient.HasValidSession());
            // The secret is restored first, so that the last check fails only on the unknown key.
            SyncClient.sessionSecret = secret;
            SyncClient.sessionKey = "unknown";
            Assert.False(SyncClient.HasValidSession());
        });
    }

    [Fact]
    public void HelpOpensFromTheMainScreenAndUninstallDeletesTheSettingsAfterItsYes()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new string[0], new string[0]);
            Phone.SignedIn(0);
            FormToSync main = Phone.MainScreen();
            bool helped = false;
            Phone.WhenShown<MainForm>(help => true, help =>
            {
                helped = true;
                help.Menu.MenuItems[0].PerformClick();
            });
            Click(Phone.Find<LinkLabel>(main, "linkHelp"));
            Assert.True(helped);

            // The confirmation box is found by its type name, and its Yes button by its text.
            Phone.WhenShown<Form>(box => box.GetType().Name == "MessageBoxForm", box => Click(box.Controls.OfType<Button>().Single(button => button.Text == "Yes")));
            Click(Phone.Find<LinkLabel>(main, "linkLogout"));
            Assert.True(main.IsDisposed);
            Assert.False(File.Exists(Path.Combine(Phone.Folder, "settings.xml")));
        });
    }

    /// <summary>
    /// Raises the control's Click through its protected handler, as a user's click would.
    /// </summary>
    private static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }
}
