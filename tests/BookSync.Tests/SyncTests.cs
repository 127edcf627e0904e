/*
 * Tests how the program brings matched friends' pictures, names and birthdays onto the phone's
 * contacts. It covers a silent run through the entry point, the main screen's list with its check
 * boxes, a sync from the menu, and a single friend's form. Each test rebuilds the service's
 * friends and the contacts, then signs in with the first friends matched.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BookSync;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

public class SyncTests
{
    [Fact]
    public void SilentSyncPutsTheMatchedFriendsBigPicturesOnTheirContacts()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new[] { "1:Anna Berg:1980-03-15", "2:Ben Carter:1975-11-02" }, new[] { "Anna Berg:", "Ben Carter:" });
            Phone.SignedIn(1);
            // The "sync" argument runs the program without forms. Only friend 1 is matched, so
            // contact 2 stays without a picture.
            typeof(FormToSync).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "sync" } });
            Assert.Equal(200, Phone.Contact(1).Picture.Width);
            Assert.Null(Phone.Contact(2).Picture);
        });
    }

    [Fact]
    public void MainScreenListsPicturesAlwaysAndNamesAndBirthdaysWhenTicked()
    {
        Phone.Run(() =>
        {
            Phone.Reset(
                new[] { "1:Anna Berg:1980-03-15", "2:Ben Carter:1975-11-02", "3:Cara Dunn:1990-07-21", "4:Dan Eder:1985-01-30", "5:Eva Falk:1992-05-09", "6:Finn Gray:1970-02-14" },
                new[] { "Anna Berg:1980-03-15", "Ben Carter:1975-11-02", "Cara Dunn:1990-07-21", "Dan E.:1985-01-30", "Eva Falk:2000-05-08" });
            SBSettings settings = Phone.SignedIn(5);
            for (int id = 1; id <= 5; id++)
            {
                Contact contact = Phone.Contact(id);
                // Contact 2's Body and friend 3's saved Pic do not match the current picture
                // addresses. Each of these makes its friend need a picture; Anna's and the others'
                // match.
                contact.Body = id == 2 ? "old.jpg" : settings.Friends[id - 1].Pic_small;
                contact.Update();
                // Friend 3's contact still has the big picture from before.
                settings.Friends[id - 1].Pic = id == 3 ? "old.jpg" : settings.Friends[id - 1].Pic_Big;
            }
            SBSettings.SaveSettings(settings);

            // The list is rebuilt while its first picture is still downloading.
            FormToSync main = new FormToSync();
            // This thread holds the monitor of the form's http object until Monitor.Exit. Until
            // then, a background download that locks that object has to wait.
            object download = typeof(FormToSync).GetField("http", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            Monitor.Enter(download);
            main.Show();
            FriendListView box = Phone.Find<FriendListView>(main, "box");
            // Ticking names adds Dan E., whose name differs from Dan Eder. Eva Falk's birthday
            // differs but only counts once birthdays are ticked, giving four. Friend 6 has no
            // contact and is never listed.
            Assert.Equal(new[] { "Ben Carter", "Cara Dunn" }, box.Items.Cast<FriendItem>().Select(item => item.User_Name));
            Phone.Find<CheckBox>(main, "chkNames").CheckState = CheckState.Checked;
            Assert.Equal(new[] { "Ben Carter", "Cara Dunn", "Dan E." }, box.Items.Cast<FriendItem>().Select(item => item.User_Name));
            Monitor.Exit(download);
            Phone.PicturesLoaded(main);
            // Items hold the very images cached for their contacts.
            Assert.All(box.Items.Cast<FriendItem>(), item => Assert.Same(SyncClient.GetContacts()[item.GetFriend().MatchedPhoneId].GetThumbnail(), item.Image));
            Phone.Find<CheckBox>(main, "chkBirthdays").CheckState = CheckState.Checked;
            Assert.Equal(4, box.Items.Count);
            Assert.Equal("There are 4 friends that need to be updated.", Phone.Find<Label>(main, "lblToSync").Text);
            Phone.PicturesLoaded(main).Close();
        });
    }

    [Fact]
    public void SyncUpdatesTheSelectedFriendsContactsAsTickedAndListsThemNoMore()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new[] { "1:Anna Berg:1980-03-15", "2:Ben Carter:1975-11-02" }, new[] { "anna:", "ben:" });
            Phone.SignedIn(2);
            FormToSync main = Phone.MainScreen();
            FriendListView box = Phone.Find<FriendListView>(main, "box");
            // A tap at x 200 clears the item's selection, while a tap at x 100 opens the friend.
            // Only Anna is synced.
            Phone.Tap(box, 200, 1);
            Assert.False(((FriendItem)box.Items[1]).Selected);

            main.Menu.MenuItems[1].PerformClick();
            Contact anna = Phone.Contact(1);
            Assert.Equal(200, anna.Picture.Width);
            // Names were not ticked, so Anna's contact keeps its own name. Her contact's Body and
            // saved Pic now hold the current picture addresses, so she leaves the list.
            Assert.Equal("anna", anna.FileAs);
            Assert.Null(Phone.Contact(2).Picture);
            SyncBookFriend annaFriend = SBSettings.GetSettings().Friends[0];
            Assert.Equal(annaFriend.Pic_small, anna.Body);
            Assert.Equal(annaFriend.Pic_Big, annaFriend.Pic);
            Assert.Equal(new[] { "ben" }, box.Items.Cast<FriendItem>().Select(item => item.User_Name));

            Phone.Find<CheckBox>(main, "chkNames").CheckState = CheckState.Checked;
            Phone.Find<CheckBox>(main, "chkBirthdays").CheckState = CheckState.Checked;
            // With both boxes ticked, the second sync writes names and birthdays to both contacts,
            // and Ben his picture. Nothing is then left to sync.
            main.Menu.MenuItems[1].PerformClick();
            Assert.Equal("Anna Berg 1980-03-15", Phone.Contact(1).FileAs + " " + Phone.Contact(1).Birthday.ToString("yyyy-MM-dd"));
            Assert.Equal("Ben Carter 1975-11-02", Phone.Contact(2).FileAs + " " + Phone.Contact(2).Birthday.ToString("yyyy-MM-dd"));
            Assert.NotNull(Phone.Contact(2).Picture);
            Assert.True(Phone.Find<Panel>(main, "panelNoSync").Visible);
            Assert.False(main.Menu.MenuItems[1].Enabled);
            Phone.PicturesLoaded(main).Close();

            // After clearing the cached contacts, a new main screen reads the file again. It finds
            // nothing to update, so the changes were stored.
            Phone.NewRun();
            main = Phone.MainScreen();
            Phone.Find<CheckBox>(main, "chkNames").CheckState = CheckState.Checked;
            Phone.Find<CheckBox>(main, "chkBirthdays").CheckState = CheckState.Checked;
            Assert.Equal("There are 0 friends that need to be updated.", Phone.Find<Label>(main, "lblToSync").Text);
            main.Close();
        });
    }

    [Fact]
    public void TappingAFriendOpensItAndItsSyncUpdatesOnlyWhatItsContactNeeds()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new[] { "1:Anna Berg:1980-03-15" }, new[] { "Anna Berg:" });
            Phone.SignedIn(1);
            FormToSync main = Phone.MainScreen();
            bool[] ticked = null;
            Phone.WhenShown<FriendSyncForm>(
                single => Phone.Find<PictureBox>(single, StringTable.Lookup(1516158505)).Image.Width == 64,
                single =>
                {
                    ticked = new[] { 1516158594, 1516158650, 1516157276 }.Select(box => Phone.Find<CheckBox>(single, StringTable.Lookup(box)).Checked).ToArray();
                    single.Menu.MenuItems[1].PerformClick();
                });
            Phone.Tap(Phone.Find<FriendListView>(main, "box"), 100, 0);

            // The three boxes are found by their StringTable keys. The contact has Anna's name but
            // no birthday or picture, and afterwards only the picture and birthday are written.
            Assert.Equal(new[] { true, false, true }, ticked);
            Contact anna = Phone.Contact(1);
            Assert.Equal(200, anna.Picture.Width);
            Assert.Equal("1980-03-15", anna.Birthday.ToString("yyyy-MM-dd"));
            Assert.Equal("There are 0 friends that need to be updated.", Phone.Find<Label>(main, "lblToSync").Text);
            Phone.PicturesLoaded(main).Close();
        });
    }
}
