// Stand-in of the news portal's server (see README): answers the API that AppLogic reads from data.json and media/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Json = System.Collections.Generic.Dictionary<string, object>;
using Query = System.Collections.Specialized.NameValueCollection;

namespace NewsPortal;

/// <summary>
/// A small HTTP/1.1 server on 127.0.0.1. It takes requests in origin form and in proxy form for any
/// host, so it can serve as http_proxy, and closes the connection after each answer.
/// </summary>
public class Server : IDisposable
{
    private const string Format = "yyyyMMddHHmmss";
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true
    };
    // Id: 0 no {id}, 1 {id} needed, 2 {id} optional.
    private readonly Dictionary<string, (int Id, Func<int?, Query, object> Answer)> routes = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> files = new(StringComparer.OrdinalIgnoreCase);
    private readonly string directory;
    private TcpListener listener;
    private Data data;

    /// <summary>A server on port (0: a free one) reading data.json and media/ from this assembly's directory.</summary>
    public Server(int port)
    {
        this.Port = port;
        this.directory = Path.GetDirectoryName(typeof(Server).Assembly.Location);
        foreach (var names in new[] { "article Article Articles Article", "gallery Gallery Galleries Gallery",
            "multimedia Multimedia Multimedia Multimedia", "magazine MagazineArticle MagazineArticles Magazine" })
        {
            var n = names.Split(' ');
            var k = n[0];
            this.Add("Get" + n[3] + "Categories", 0, (id, q) => this.data.Categories[k].Select(c => D("Id", c.Id, "Title", c.Title)).ToList());
            this.Add("api/Get" + n[2] + "ByCategory", 1, (id, q) => this.ByCategory(k, id.Value, Date(q, "date", Format)));
            this.Add("api/GetTop" + n[2], 2, (id, q) => id.HasValue && this.Find(k, id.Value) == null ? null
                : this.Of(k).Where(i => i.Id != id).OrderByDescending(i => i.Reads).Take(5).Select(this.Content).ToList());
            if (k != "magazine")
            {
                this.Add("api/GetLatest" + n[1], 0, (id, q) => this.Full(this.Of(k).FirstOrDefault(), false, false));
                this.Add("api/Get" + n[1], 1, (id, q) => this.Full(this.Find(k, id.Value), Flag(q, "previous"), Flag(q, "next")));
            }
            if (k != "gallery")
            {
                this.Add("api/Get" + n[2] + "ByCategories", 0, (id, q) => this.data.Categories[k].Select(c => this.Of(k).Where(i => i.Cat == c.Id).ToList())
                    .Where(l => l.Count > 0).Select(l => D("TopArticle", this.Content(l[0]), "Articles", l.Skip(1).Take(4).Select(this.Content).ToList())).ToList());
            }
        }
        this.Add("api/GetHomeTopArticles", 0, (id, q) => this.Of("article").Where(i => i.Home).Select(this.Content).ToList());
        this.Add("api/GetHomeTopMultimedia", 0, (id, q) => this.Of("multimedia").Where(i => i.Home).Select(this.Content).ToList());
        this.Add("api/GetPromotedArticles", 0, (id, q) => this.Of("article").Where(i => i.Promoted).Select(this.Content).ToList());
        this.Add("api/GetPromotedMagazineArticles", 0, (id, q) => this.Of("magazine").Where(i => i.Promoted).Select(this.Content).ToList());
        this.Add("api/GetGalleries", 0, (id, q) => this.Of("gallery").Select(i => With(this.Content(i), "CategoryId", i.Cat, "CategoryName", this.CategoryName(i))).ToList());
        this.Add("api/GetComments", 0, (id, q) => this.Page10(this.Of("comment"), Date(q, "date", Format)));
        this.Add("api/GetTopComments", 0, (id, q) => this.Of("comment").Take(5).Select(i => With(this.Content(i), "AuthorName", i.Author)).ToList());
        this.Add("api/GetMagazineArticle", 1, (id, q) => this.MagazineArticle(id.Value));
        this.Add("api/GetEventDaysByMonth", 0, (id, q) => this.EventDays(Date(q, "month", "yyyyMM")));
        this.Add("api/GetEventsByDay", 0, (id, q) => this.Running(Date(q, "day", "yyyyMMdd")).Select(Event).ToList());
        this.Add("api/GetEvent", 1, (id, q) => this.data.Events.Where(e => e.Id == id).Select(e => D("Id", e.Id, "Start", Fmt(e.Start), "End", Fmt(e.End),
            "Title", e.Title, "Publish", Fmt(e.Publish), "Content", e.Content)).FirstOrDefault());
        this.Add("api/GetUpcommingEvents", 0, (id, q) => this.data.Events.Where(e => e.Start >= DateTime.Now).OrderBy(e => e.Start).Take(10).Select(Event).ToList());
        this.Add("api/GetMagazineAccessCodeLocationDescription", 0, (id, q) => this.Page("access"));
        this.Add("api/GetMagazineStaticPageHeader", 0, (id, q) => this.Page("header"));
        this.Add("api/GetMagazineStaticPageContent", 1, (id, q) => this.Page(id.ToString()));
    }

    /// <summary>The port listened on; after Start, the one taken when 0 was asked for.</summary>
    public int Port { get; private set; }

    /// <summary>The time of Start, to the second: data.json's dates count from it.</summary>
    public DateTime Started { get; private set; }

    /// <summary>Reads the data, dating it from now, and starts listening.</summary>
    public void Start()
    {
        this.Load();
        var tcp = new TcpListener(IPAddress.Loopback, this.Port);
        tcp.Start();
        this.listener = tcp;
        this.Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await tcp.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => this.Handle(client));
            }
        });
    }

    /// <summary>Stops listening.</summary>
    public void Stop()
    {
        this.listener?.Stop();
        this.listener = null;
    }

    /// <summary>Same as Stop.</summary>
    public void Dispose()
    {
        this.Stop();
    }

    private void Load()
    {
        var now = DateTime.Now;
        this.Started = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        this.data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(this.directory, "data.json")), Options);
        this.data.Items["comment"] = this.data.Comments;
        foreach (var pair in this.data.Items)
        {
            // An item with Repeat stands for a series: Repeat more of it, each Every hours older, ids and titles numbered on.
            pair.Value.AddRange(pair.Value.Where(i => i.Repeat > 0).ToList().SelectMany(i => Enumerable.Range(1, i.Repeat).Select(n => new Item
            {
                Id = i.Id + n, Cat = i.Cat, Img = i.Img, Ago = i.Ago + n * i.Every, Title = i.Title + " " + n, Summary = i.Summary, Content = i.Content, Author = i.Author
            })));
            pair.Value.ForEach(i => (i.Kind, i.Publish) = (pair.Key, this.Started.AddHours(-i.Ago)));
            pair.Value.Sort((a, b) => b.Publish.CompareTo(a.Publish));
        }
        foreach (var e in this.data.Events)
        {
            e.Publish = this.Started.AddHours(-e.Ago);
            e.Start = this.Started.Date.AddDays(e.Day).AddHours(e.Hour);
            e.End = e.Start.AddHours(e.Hours);
        }
        var media = Path.Combine(this.directory, "media");
        this.files.Clear();
        foreach (var file in Directory.Exists(media) ? Directory.GetFiles(media, "*", SearchOption.AllDirectories) : new string[0])
        {
            this.files[Path.GetRelativePath(media, file).Replace('\\', '/')] = file;
        }
    }

    private void Handle(TcpClient client)
    {
        using (client)
        {
            try
            {
                client.ReceiveTimeout = 10000;
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                var (status, type, body) = this.Answer(request);
                stream.Write(Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                    status, Reason(status), type, body.Length)));
                stream.Write(body);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>Status, content type and body for a request line split at spaces.</summary>
    private (int, string, byte[]) Answer(string[] request)
    {
        if (request.Length != 3 || !request[2].StartsWith("HTTP/") || !Uri.TryCreate(new Uri("http://any/"), request[1], out var uri))
        {
            return Text(400);
        }
        var path = Uri.UnescapeDataString(uri.AbsolutePath).Trim('/');
        var s = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var api = s.Length > 1 && s[0].Equals("api", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        if (s.Length > 0 && s.Length <= api + 2 && this.routes.TryGetValue(string.Join("/", s.Take(api + 1)), out var route))
        {
            int? id = s.Length == api + 2 && int.TryParse(s[api + 1], out var value) ? value : null;
            if ((s.Length == api + 2) != id.HasValue || route.Id == (id.HasValue ? 0 : 1))
            {
                return Text(404);
            }
            try
            {
                var result = route.Answer(id, HttpUtility.ParseQueryString(uri.Query));
                return result == null ? Text(404) : (200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(result, Options));
            }
            catch (Exception e)
            {
                return Text(e is FormatException || e is ArgumentException ? 400 : 500);
            }
        }
        return this.files.TryGetValue(path, out var file) ? (200, file.EndsWith(".png") ? "image/png" : "application/octet-stream", File.ReadAllBytes(file)) : Text(404);
    }

    private void Add(string operation, int id, Func<int?, Query, object> answer)
    {
        this.routes[operation] = (id, answer);
    }

    /// <summary>The items of a kind (article, gallery, multimedia, magazine, comment), newest first.</summary>
    private List<Item> Of(string kind)
    {
        return this.data.Items[kind];
    }

    private Item Find(string kind, int id)
    {
        return this.Of(kind).FirstOrDefault(i => i.Id == id);
    }

    /// <summary>The next older (step 1) or newer (step -1) item of the item's kind and category.</summary>
    private Item Neighbour(Item item, int step)
    {
        var list = this.Of(item.Kind).Where(i => i.Cat == item.Cat).ToList();
        var n = list.IndexOf(item) + step;
        return n >= 0 && n < list.Count ? list[n] : null;
    }

    private string CategoryName(Item i)
    {
        return i.Kind == "comment" ? this.Find("article", i.On)?.Title : this.data.Categories[i.Kind].FirstOrDefault(c => c.Id == i.Cat)?.Title;
    }

    private string Url(int picture)
    {
        return picture == 0 ? null : this.data.Media + picture + ".png";
    }

    private Json Content(Item i)
    {
        return D("Type", i.Kind, "Id", i.Id, "Title", i.Title, "ImageUrl", this.Url(i.Kind == "comment" ? this.Find("article", i.On)?.Img ?? 0 : i.Img));
    }

    private List<Json> Page10(IEnumerable<Item> items, DateTime before)
    {
        return items.Where(i => i.Publish < before).Take(10).Select(i => With(this.Content(i),
            "Publish", Fmt(i.Publish), "CategoryName", this.CategoryName(i), "Summary", i.Summary, "Author", i.Author)).ToList();
    }

    private List<Json> ByCategory(string kind, int category, DateTime before)
    {
        return this.data.Categories[kind].Any(c => c.Id == category) ? this.Page10(this.Of(kind).Where(i => i.Cat == category), before) : null;
    }

    /// <summary>An Article, Gallery or Multimedia (a MagazineArticle's start) with the neighbours asked for.</summary>
    private Json Full(Item i, bool previous, bool next)
    {
        if (i == null)
        {
            return null;
        }
        var d = D("Id", i.Id, "Title", i.Title, "Publish", Fmt(i.Publish), "ImageUrl", this.Url(i.Img), "Images", (i.Images ?? new int[0]).Select(n =>
        {
            this.data.Pics.TryGetValue(n.ToString(), out var pic);
            return D("Id", n, "Title", pic?[0], "Description", pic?[1], "ImageUrl", this.Url(n), "SmallImageUrl", this.data.Media + "Small/" + n + ".png");
        }).ToList());
        d[i.Kind == "gallery" ? "Description" : "Content"] = i.Content;
        if (i.Kind == "article" || i.Kind == "magazine")
        {
            With(d, "Summary", i.Summary, "ImagesAuthor", i.ImagesAuthor, "Author", i.Author);
        }
        if (i.Kind == "multimedia")
        {
            d["Code"] = i.Code;
        }
        return i.Kind == "magazine" ? d : With(d, "previous", previous ? this.Full(this.Neighbour(i, 1), false, false) : null,
            "next", next ? this.Full(this.Neighbour(i, -1), false, false) : null);
    }

    /// <summary>The stand-in sells no codes: Status 3 without Content, or 2 and nothing else for an unknown id.</summary>
    private Json MagazineArticle(int id)
    {
        var item = this.Find("magazine", id);
        var d = this.Full(item ?? new Item { Kind = "magazine" }, false, false);
        With(d, "Content", null, "Status", 3, "PreviousId", item == null ? null : this.Neighbour(item, 1)?.Id, "NextId", item == null ? null : this.Neighbour(item, -1)?.Id);
        if (item == null)
        {
            d = d.ToDictionary(p => p.Key, p => p.Key == "Status" ? (object)2 : null);
        }
        return d;
    }

    /// <summary>The events running on a day, by Start.</summary>
    private IEnumerable<Item> Running(DateTime day)
    {
        return this.data.Events.Where(e => e.Start < day.AddDays(1) && e.End > day).OrderBy(e => e.Start);
    }

    private List<Json> EventDays(DateTime month)
    {
        return Enumerable.Range(1, DateTime.DaysInMonth(month.Year, month.Month)).Select(n =>
        {
            var e = this.Running(month.AddDays(n - 1)).FirstOrDefault();
            return D("Id", n, "Date", Fmt(month.AddDays(n - 1)), "DayNo", n, "HasEvents", e != null, "ImageUrl", e == null ? "" : this.Url(e.Img) ?? "");
        }).ToList();
    }

    private Json Page(string key)
    {
        return this.data.Pages.TryGetValue(key, out var page) ? D("Title", page.Title, "Content", page.Content) : null;
    }

    private static Json Event(Item e)
    {
        return D("Id", e.Id, "Start", Fmt(e.Start), "End", Fmt(e.End), "Title", e.Title, "Summary", e.Summary);
    }

    private static Json D(params object[] pairs)
    {
        return With(new Json(), pairs);
    }

    private static Json With(Json d, params object[] pairs)
    {
        for (var n = 0; n < pairs.Length; n += 2)
        {
            d[(string)pairs[n]] = pairs[n + 1];
        }
        return d;
    }

    private static string Fmt(DateTime date)
    {
        return date.ToString(Format, CultureInfo.InvariantCulture);
    }

    private static DateTime Date(Query q, string name, string format)
    {
        return DateTime.ParseExact(q[name], format, CultureInfo.InvariantCulture);
    }

    private static bool Flag(Query q, string name)
    {
        return bool.Parse(q[name] ?? "False");
    }

    private static (int, string, byte[]) Text(int status)
    {
        return (status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(Reason(status) + "\n"));
    }

    private static string Reason(int status)
    {
        return status switch { 200 => "OK", 400 => "Bad Request", 404 => "Not Found", _ => "Internal Server Error" };
    }
}

/// <summary>data.json: categories (Id, Title) and items of each kind, comments, events, static pages.</summary>
public class Data
{
    public string Media;
    public Dictionary<string, List<Item>> Categories, Items;
    public Dictionary<string, string[]> Pics;
    public List<Item> Comments, Events;
    public Dictionary<string, Item> Pages;
}

/// <summary>A category, article, gallery, video, magazine article, comment, event or page; Ago: hours before Start.</summary>
public class Item
{
    public int Id, Cat, Img, Reads, On, Day, Hour, Hours, Repeat, Every;
    public double Ago;
    public bool Home, Promoted;
    public string Title, Summary, Content, Code, Author, ImagesAuthor, Kind;
    public int[] Images;
    public DateTime Publish, Start, End;
}
