using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorviRen.Entities;
using Xunit;
using static DorviRen.Logic.AppLogic;

namespace DorviRen.Tests
{
    /// <summary>
    /// AppLogic's public calls through the news portal's stand-in, checked against data.json.
    /// </summary>
    [Collection("app")]
    public class AppLogicTests : IDisposable
    {
        private readonly Launcher.Device device = new Launcher.Device();
        private readonly Portal portal;

        public AppLogicTests(Portal portal)
        {
            this.portal = portal;
            this.device.Start("Test");
        }

        public void Dispose()
        {
            this.device.Settle();
        }

        /// <summary>
        /// Joins the ids with single spaces, so a whole list's order is checked in one string
        /// comparison.
        /// </summary>
        private static string Ids(IEnumerable<Content> items)
        {
            return string.Join(" ", items.Select(c => c.Id));
        }

        /// <summary>Each kind has its own categories, ids and titles.</summary>
        [Fact]
        public void Categories()
        {
            this.device.RunUi(() =>
            {
                var kinds = new[] { GetArticleCategories(), GetGalleryCategories(), GetMultimediaCategories(), GetMagazineCategories() };
                // The same id can occur in several kinds (1 is in three), so each kind is checked
                // as its own group, split by " | ".
                Assert.Equal("1 Kraj, 2 Świat, 5 Sport | 1 Miasto, 3 Kultura | 1 Reportaże, 4 Wywiady | 14 Magazyn, 16 Historia",
                    string.Join(" | ", kinds.Select(d => string.Join(", ", d.Select(c => c.Key + " " + c.Value)))));
            });
        }

        /// <summary>Articles: latest, one with neighbours in its template, a category's pages merged, the lists.</summary>
        [Fact]
        public void Articles()
        {
            // Removes whatever file GetFilePath names for this key before the fetch. File.Delete
            // ignores a missing file, but a missing directory would throw.
            File.Delete(GetFilePath("article4840"));
            this.device.RunUi(() =>
            {
                Assert.Equal(4841, GetLatestArticle().Id);

                var article = GetArticle(4840, true, true);
                // Previous is the next older item in the category and Next the next newer one.
                // Category 5 runs 4843 4840 4844, so Previous is 4844 and Next is 4843.
                Assert.Equal(("Derby dla gospodarzy", "Adam Gol", "Piotr Foto", 2, 4844, 4843),
                    (article.Title, article.Author, article.ImagesAuthor, article.Images.Count, article.Previous.Id, article.Next.Id));
                // (?s) lets . match line breaks, so the pattern only needs its four parts to
                // appear in this order anywhere in the page.
                Assert.Matches("(?s)<title>Derby dla gospodarzy</title>.*jQuery JavaScript Library.*autor: Adam Gol.*<p>Mecz na stadionie.</p>", article.Content);

                Assert.Equal("4841 4842 4843 4840 4844 4845 4846 4847 4848 4849 4850 4851 4852 4853 4854 " + string.Join(" ", Enumerable.Range(4900, 35)),
                    Ids(GetArticlesByCategory(5, DateTime.Now).Contents));

                Assert.Equal("4820 4843 4831 4830 4821", Ids(GetTopArticles(4840)));
                Assert.Equal("4820 4830 4840", Ids(GetHomeTopArticles()));
                Assert.Equal("4820 4840 4831", Ids(GetPromotedArticles()));
                var byCategories = GetArticlesByCategories();
                Assert.Equal("4820 4830 4841", Ids(byCategories.Select(c => c.TopArticle)));
                // Category 5 is the third category. Its TopArticle is 4841, and Articles are the
                // next four of that category: 4842 4843 4840 4844.
                Assert.Equal("4842 4843 4840 4844", Ids(byCategories[2].Articles));
            });
        }

        /// <summary>Galleries: latest, one with images and neighbours, the lists.</summary>
        [Fact]
        public void Galleries()
        {
            File.Delete(GetFilePath("gallery18"));
            this.device.RunUi(() =>
            {
                Assert.Equal("Nowy most", GetLatestGallery().Title);

                var gallery = GetGallery(18, true, true);
                // Category 1 runs 19 18 17 12, so the older neighbour, 17, is Previous and the
                // newer one, 19, is Next.
                Assert.Equal(("Miasto nocą", 17, 19), (gallery.Title, gallery.Previous.Id, gallery.Next.Id));
                Assert.Equal(new[] { "Stadion", "Teatr", "Dworzec" }, gallery.Images.Select(i => i.Title));
                Assert.Contains("<p>Zdjęcia z nocy.</p>", gallery.Description);

                Assert.Equal("19 18 17 12", Ids(GetGalleriesByCategory(1, DateTime.Now).Contents));
                Assert.Equal("20 19 21 17 12", Ids(GetTopGalleries(18)));
                var all = GetGalleries();
                Assert.Equal("19 20 18 17 21 12", Ids(all));
                Assert.Equal(new int?[] { 1, 3, 1, 1, 3, 1 }, all.Select(g => g.CategoryId));
                // all[1] is gallery 20, in category 3, which the gallery categories name
                // "Kultura".
                Assert.Equal("Kultura", all[1].CategoryName);
            });
        }

        /// <summary>Videos: latest, one embedding the video built from its Code, the lists.</summary>
        [Fact]
        public void Videos()
        {
            File.Delete(GetFilePath("multimediaitem71"));
            this.device.RunUi(() =>
            {
                Assert.Equal(72, GetLatestMultimedia().Id);

                var video = GetMultimedia(71, true, true);
                Assert.Equal(("Spacer po rynku", 70, 72), (video.Title, video.Previous.Id, video.Next.Id));
                Assert.Matches("(?s)<title>Spacer po rynku</title>.*jQuery JavaScript Library.*<iframe type=\"text/html\" width='640' height='360' src='http://video.example/embed/rynek71'", video.Content);

                // Category 4 holds only two videos, so this page is shorter than ten.
                Assert.Equal("73 74", Ids(GetMultimediaByCategory(4, DateTime.Now).Contents));
                Assert.Equal("72 73 70 74", Ids(GetTopMultimedia(71)));
                Assert.Equal("72 71", Ids(GetHomeTopMultimedia()));
                var byCategories = GetMultimediaByCategories();
                Assert.Equal("72 73", Ids(byCategories.Select(c => c.TopArticle)));
                // The first category's TopArticle is 72, so its Articles start at the next one: 71
                // 70.
                Assert.Equal("71 70", Ids(byCategories[0].Articles));
            });
        }

        /// <summary>Comments: pages merged past ten, with what they are on; the five newest.</summary>
        [Fact]
        public void Comments()
        {
            this.device.RunUi(() =>
            {
                var comments = GetComments(DateTime.Now).Contents;
                Assert.Equal("1 2 3 4 5 6 7 8 9 10 11 12", Ids(comments));
                // For a comment, CategoryName carries the title of the article it is on.
                Assert.Equal(("Piękny mecz!", "kibic", "Derby dla gospodarzy"), (comments[0].Title, comments[0].Author, comments[0].CategoryName));

                var top = GetTopComments();
                Assert.Equal("1 2 3 4 5", Ids(top));
                // top[2] is the third newest comment, id 3.
                Assert.Equal("marek", top[2].AuthorName);
            });
        }

        /// <summary>The magazine: its lists; a wrong code gives no content, an unknown id NoArticle.</summary>
        [Fact]
        public void Magazine()
        {
            this.device.RunUi(() =>
            {
                Assert.Equal("4867 4866 4865 4864", Ids(GetMagazineArticlesByCategory(14, DateTime.Now).Contents));
                Assert.Equal("4865 4866 4867 4870 4864", Ids(GetTopMagazineArticles()));
                // Without an id all five come back. Passing 4866 drops it and leaves the other
                // four in the same order.
                Assert.Equal("4865 4867 4870 4864", Ids(GetTopMagazineArticles(4866)));
                Assert.Equal("4866 4865", Ids(GetPromotedMagazineArticles()));
                var byCategories = GetMagazineArticlesByCategories();
                Assert.Equal("4867 4870", Ids(byCategories.Select(c => c.TopArticle)));
                Assert.Equal("4866 4865 4864", Ids(byCategories[0].Articles));

                var wrongCode = GetMagazineArticle(4866, "XEOx");
                Assert.Equal((MagazineArticleStatus.WrongCode, "Ludzie portu", 4865, 4867), (wrongCode.Status, wrongCode.Title, wrongCode.PreviousId, wrongCode.NextId));
                Assert.DoesNotContain("Płatny tekst", wrongCode.Content);
                var unknown = GetMagazineArticle(48662, "XEOx");
                Assert.Equal(MagazineArticleStatus.NoArticle, unknown.Status);
                Assert.Null(unknown.Title ?? unknown.Content);
            });
        }

        /// <summary>Events: the month's days marked when events run, a day's events, one event, upcoming ones.</summary>
        [Fact]
        public void Events()
        {
            // data.json's events: id, day after today, hour, hours long.
            var today = this.portal.Server.Started.Date;
            // For example, (22, -3, 10, 56) starts three days ago at 10:00 and ends 56 hours
            // later, yesterday at 18:00.
            var events = new[] { (21, -10, 19, 3), (22, -3, 10, 56), (23, 0, 18, 3), (24, 0, 20, 2), (25, 1, 17, 2), (26, 2, 12, 4), (27, 5, 19, 3), (28, 12, 9, 8), (29, 25, 20, 3), (30, 40, 11, 6) }
                .Select(e => (Id: e.Item1, Start: today.AddDays(e.Item2).AddHours(e.Item3), Hours: e.Item4)).ToList();
            // The offsets start at 1 - today.Day, so the first date is the month's first day. On
            // the 17th of a 30-day month, -16 to 13 give the 1st to the 30th.
            var days = Enumerable.Range(1 - today.Day, DateTime.DaysInMonth(today.Year, today.Month)).Select(n => today.AddDays(n));

            var eventDays = GetEventDaysByMonth(today);
            Assert.Equal(days, eventDays.Select(d => d.Date));
            // A day is marked when an event starts before the next midnight and ends after this
            // one. Event 22 therefore marks three days: three days ago, two days ago and
            // yesterday.
            Assert.Equal(days.Select(d => events.Any(e => e.Start < d.AddDays(1) && e.Start.AddHours(e.Hours) > d)), eventDays.Select(d => d.HasEvents));

            // Event 22 ended yesterday, so only today's 23 (18:00) and 24 (20:00) run today,
            // ordered by start.
            Assert.Equal(new[] { 23, 24 }, GetEventsByDay(today).Select(e => e.Id));
            var match = GetEvent(23);
            // Event 23 starts today at 18:00 and lasts 3 hours, so it ends at 21:00.
            Assert.Equal(("Mecz derbowy", today.AddHours(18), today.AddHours(21)), (match.Title, match.Start, match.End));
            Assert.StartsWith("<p>Bilety w kasach.</p>", match.Content);
            Assert.Equal(events.Where(e => e.Start >= DateTime.Now).OrderBy(e => e.Start).Select(e => e.Id), GetUpcommingEvents().Select(e => e.Id));
        }

        /// <summary>The magazine's three static pages.</summary>
        [Fact]
        public void StaticPages()
        {
            Assert.Equal("Gdzie kupić kod", GetMagazineAccessCodeLocationDescription().Title);
            Assert.Equal("Magazyn", GetMagazineStaticPageHeader().Title);
            var page = GetMagazineStaticPageContent(1);
            // GetMagazineStaticPageContent(1) asks for the page keyed "1".
            Assert.Equal(("Regulamin", "<p>Kod działa na jednym urządzeniu.</p>"), (page.Title, page.Content));
        }
    }
}
