// Stand-in for the friends web service and its sign-in, which can't be had here: a small HTTP
// server on loopback. Usage: FriendService.exe PORT DATAFILE
//   /auth.createToken                 a new token
//   /login?token=T                    the sign-in page: signs the token in and redirects to /login/success
//   /auth.getSession?token=T          a signed-in token's session (key, secret, user id), once
//   /users.getLoggedInUser?...        the session's user id            (signed)
//   /friends.get?...                  the user's friends from DATAFILE  (signed)
//   /pic/SIZE/ID_VERSION.jpg          a friend's picture, drawn from its data (SIZE square, small or big)
// A signed call carries session_key and sig, the MD5 hex of its other parameters as name=value,
// sorted by name, followed by the session's secret. Every failure is answered <error>text</error>.
// The sessions are kept in DATAFILE.sessions, so that they outlast a restart, as a service's do.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public static class FriendService
{
    private static readonly Dictionary<string, bool> tokens = new Dictionary<string, bool>();
    private static readonly Dictionary<string, string> secrets = new Dictionary<string, string>();
    private static string sessionsFile;
    private static readonly Dictionary<string, int> sizes = new Dictionary<string, int> { { "square", 50 }, { "small", 100 }, { "big", 200 } };

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Answers requests one at a time on a background thread until the listener is stopped.
    /// </summary>
    public static HttpListener Start(int port, string dataFile)
    {
        sessionsFile = dataFile + ".sessions";
        if (File.Exists(sessionsFile))
        {
            foreach (string[] session in File.ReadAllLines(sessionsFile).Select(line => line.Split(' ')))
            {
                secrets[session[0]] = session[1];
            }
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), dataFile);
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, string dataFile)
    {
        HttpListenerResponse response = context.Response;
        string type = "text/xml";
        byte[] body;
        try
        {
            // The data file is read for every request, so that it can be changed while the server runs.
            XElement user = XDocument.Load(dataFile).Root;
            string path = context.Request.Url.AbsolutePath;
            string site = "http://" + context.Request.Url.Authority + "/";
            if (path.StartsWith("/pic/"))
            {
                body = Picture(user, path);
                type = "image/jpeg";
            }
            else if (path == "/login")
            {
                string token = context.Request.QueryString["token"] ?? string.Empty;
                if (!tokens.ContainsKey(token))
                {
                    throw new InvalidOperationException("Unknown token.");
                }
                tokens[token] = true;
                response.Redirect(site + "login/success?token=" + token);
                body = new byte[0];
            }
            else if (path == "/login/success")
            {
                body = Encoding.UTF8.GetBytes("<html><body>Signed in.</body></html>");
                type = "text/html";
            }
            else
            {
                body = Encoding.UTF8.GetBytes(Call(path, context.Request.QueryString, user, site).ToString());
            }
        }
        catch (Exception e)
        {
            body = Encoding.UTF8.GetBytes(new XElement("error", e.Message).ToString());
        }
        response.ContentType = type;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    private static XElement Call(string path, NameValueCollection query, XElement user, string site)
    {
        string token = query["token"] ?? string.Empty;
        switch (path)
        {
            case "/auth.createToken":
                token = Guid.NewGuid().ToString("N");
                tokens[token] = false;
                return new XElement("token", token);
            case "/auth.getSession":
                bool signedIn;
                if (!tokens.TryGetValue(token, out signedIn) || !signedIn)
                {
                    throw new InvalidOperationException("The token is not signed in.");
                }
                tokens.Remove(token);
                string key = Guid.NewGuid().ToString("N");
                secrets[key] = Guid.NewGuid().ToString("N");
                File.AppendAllText(sessionsFile, key + " " + secrets[key] + "\n");
                return new XElement("session", new XAttribute("key", key), new XAttribute("secret", secrets[key]), new XAttribute("uid", (string)user.Attribute("id")));
        }

        CheckSignature(query);
        switch (path)
        {
            case "/users.getLoggedInUser":
                return new XElement("uid", (string)user.Attribute("id"));
            case "/friends.get":
                return new XElement("friends", user.Elements("friend").Select(friend => new XElement("friend",
                    friend.Attribute("id"), friend.Attribute("name"), friend.Attribute("birthday"),
                    new XAttribute("pic_square", PictureUrl(site, "square", friend)),
                    new XAttribute("pic_small", PictureUrl(site, "small", friend)),
                    new XAttribute("pic_big", PictureUrl(site, "big", friend)))));
        }
        throw new InvalidOperationException("Unknown method.");
    }

    private static void CheckSignature(NameValueCollection query)
    {
        string secret;
        if (!secrets.TryGetValue(query["session_key"] ?? string.Empty, out secret))
        {
            throw new InvalidOperationException("Invalid session.");
        }
        StringBuilder text = new StringBuilder();
        foreach (string name in query.AllKeys.Where(name => name != "sig").OrderBy(name => name, StringComparer.Ordinal))
        {
            text.Append(name).Append('=').Append(query[name]);
        }
        text.Append(secret);
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
        if (string.Concat(hash.Select(b => b.ToString("x2"))) != query["sig"])
        {
            throw new InvalidOperationException("Invalid signature.");
        }
    }

    private static string PictureUrl(string site, string size, XElement friend)
    {
        return site + "pic/" + size + "/" + (string)friend.Attribute("id") + "_" + (string)friend.Attribute("version") + ".jpg";
    }

    /// <summary>
    /// Draws the friend's initials on a colour taken from its id and picture version, at the size
    /// that the path names. A picture of an older version is gone.
    /// </summary>
    private static byte[] Picture(XElement user, string path)
    {
        string[] parts = path.Split('/');
        string[] name = Path.GetFileNameWithoutExtension(parts[3]).Split('_');
        XElement friend = user.Elements("friend").First(f => (string)f.Attribute("id") == name[0] && (string)f.Attribute("version") == name[1]);
        int size = sizes[parts[2]];
        int seed = name[0].Aggregate(name[1].Length, (sum, c) => sum * 31 + c) * 7 + int.Parse(name[1]) * 97;
        using (Bitmap bitmap = new Bitmap(size, size))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (Font font = new Font(FontFamily.GenericSansSerif, size / 4f, FontStyle.Bold, GraphicsUnit.Pixel))
        using (MemoryStream stream = new MemoryStream())
        {
            graphics.Clear(Color.FromArgb(64 + (seed & 127), 64 + ((seed >> 7) & 127), 64 + ((seed >> 14) & 127)));
            string initials = string.Concat(((string)friend.Attribute("name")).Split(' ').Where(word => word.Length > 0).Select(word => word[0]));
            StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            graphics.DrawString(initials, font, Brushes.White, new RectangleF(0, 0, size, size), centre);
            bitmap.Save(stream, ImageFormat.Jpeg);
            return stream.ToArray();
        }
    }
}
