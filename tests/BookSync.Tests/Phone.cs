using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BookSync;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Lays out what a test starts from: the service stand-in's friends (started once, on the port of
/// the tests' config file), the phone's contacts and no saved settings beside the program.
/// </summary>
internal static class Phone
{
    public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
    private static readonly string friendsFile = Path.Combine(Folder, "friends-test.xml");
    private static HttpListener service;
    private static readonly BlockingCollection<Action> tests = new BlockingCollection<Action>();

    static Phone()
    {
        Thread forms = new Thread(() =>
        {
            foreach (Action test in tests.GetConsumingEnumerable())
            {
                test();
            }
        });
        forms.IsBackground = true;
        forms.Start();
    }

    /// <summary>
    /// Runs a test on the one thread that shows the forms, as the program has one. What an earlier
    /// test left queued there, such as the end of the program, is handled first.
    /// </summary>
    public static void Run(Action test)
    {
        ExceptionDispatchInfo failure = null;
        ManualResetEventSlim done = new ManualResetEventSlim();
        tests.Add(() =>
        {
            try
            {
                Application.DoEvents();
                test();
            }
            catch (Exception e)
            {
                failure = ExceptionDispatchInfo.Capture(e is TargetInvocationException ? e.InnerException : e);
            }
            done.Set();
        });
        Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "timed out");
        if (failure != null)
        {
            failure.Throw();
        }
    }

    /// <param name="friends">the service's friends as id:name:birthday, picture version 1</param>
    /// <param name="contacts">the phone's contacts as name:birthday, with ids from 1</param>
    public static void Reset(string[] friends, string[] contacts)
    {
        File.WriteAllText(friendsFile, "<user id='7'>" + string.Concat(friends.Select(friend => friend.Split(':')).Select(f =>
            "<friend id='" + f[0] + "' name='" + f[1] + "' birthday='" + f[2] + "' version='1' />")) + "</user>");
        File.WriteAllText(Path.Combine(Folder, "contacts.xml"), "<contacts>" + string.Concat(contacts.Select((contact, i) =>
            "<contact id='" + (i + 1) + "' fileAs='" + contact.Split(':')[0] + "' birthday='" + contact.Split(':')[1] + "' />")) + "</contacts>");
        File.Delete(Path.Combine(Folder, "settings.xml"));
        foreach (string pics in Directory.GetDirectories(Folder, "Pics*"))
        {
            Directory.Delete(pics, true);
        }
        if (service == null)
        {
            service = FriendService.Start(new Uri(SyncClient.LoginUrl("x")).Port, friendsFile);
        }
        NewRun();
    }

    /// <summary>
    /// Starts afresh what the program keeps for a run: it reads the contacts once.
    /// </summary>
    public static void NewRun()
    {
        typeof(SyncClient).GetField("contacts", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
    }

    /// <summary>
    /// Signs in as the browser would, and gives settings with that session and the service's
    /// friends, the first friends matched to the first contacts.
    /// </summary>
    public static SBSettings SignedIn(int matched)
    {
        string token = SyncClient.CreateToken();
        WebRequest signIn = WebRequest.Create(SyncClient.LoginUrl(token));
        signIn.Proxy = null;
        signIn.GetResponse().Close();
        SyncClient.GetSession(token);
        SyncClient.ReloadFriends();
        SBSettings settings = new SBSettings { ID = SyncClient.userId, SessionKey = SyncClient.sessionKey, Secret = SyncClient.sessionSecret };
        settings.Friends.AddRange(SyncClient.friends);
        for (int i = 0; i < matched; i++)
        {
            settings.Friends[i].MatchedPhoneId = (i + 1).ToString();
        }
        SBSettings.SaveSettings(settings);
        return settings;
    }

    public static Contact Contact(int id)
    {
        using (OutlookSession session = new OutlookSession())
        {
            return session.Contacts.Items.Single(contact => contact.ItemId == id);
        }
    }

    public static T Find<T>(Control form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Handles the form's messages until the condition holds, for 30 seconds at most.
    /// </summary>
    public static void PumpUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(30))
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.True(condition(), "timed out");
    }

    /// <summary>
    /// Runs the step once, in the modal loop of the dialog that is about to open, when a form of
    /// that type is shown and ready.
    /// </summary>
    public static void WhenShown<T>(Func<T, bool> ready, Action<T> step) where T : Form
    {
        EventHandler idle = null;
        idle = (sender, e) =>
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(open => open.Visible && ready(open));
            if (form != null)
            {
                Application.Idle -= idle;
                step(form);
            }
        };
        Application.Idle += idle;
    }

    /// <summary>
    /// Shows the main screen and waits until its pictures have loaded in the background.
    /// </summary>
    public static FormToSync MainScreen()
    {
        FormToSync main = new FormToSync();
        main.Show();
        return PicturesLoaded(main);
    }

    public static FormToSync PicturesLoaded(FormToSync main)
    {
        FriendListView box = Find<FriendListView>(main, "box");
        PumpUntil(() => box.Items.Cast<FriendItem>().All(item => SyncClient.GetContacts()[item.GetFriend().MatchedPhoneId].GetThumbnail() != null));
        Stopwatch watch = Stopwatch.StartNew();
        PumpUntil(() => watch.ElapsedMilliseconds > 300);
        return main;
    }

    /// <summary>
    /// A tap on the list, as the phone gives it: down, then up.
    /// </summary>
    public static void Tap(FriendListView box, int x, int line)
    {
        MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, x, line * box.LineHeight + 10, 0);
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { tap });
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { tap });
    }
}
