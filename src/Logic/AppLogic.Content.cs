/*
 * Turns the JSON responses of the content web API into the app's entity objects. Each public
 * method builds an "api/..." path, gets the text from DownloadString, parses it with System.Json
 * and passes each item to a small converter that copies named fields. The generic ToContent and
 * ToEvent fill the fields that several entity types share, and callers add the rest. The
 * top-content lists and a category's magazine articles go through AndroidCacheProvider.Current,
 * while every other call downloads afresh. Articles and multimedia get their Content by filling
 * the placeholders of a template.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Json;
using System.Linq;
using DorviRen.Entities;
using DorviRen.Logic.Cache;

namespace DorviRen.Logic
{
    public static partial class AppLogic
    {
        #region Private Methods

        /// <summary>
        /// Accepts only exactly 14 digits, year through seconds with no separators, read with the
        /// invariant culture so the device locale can't change the result; any other form throws
        /// FormatException, and inside a list conversion that aborts the whole list.
        /// </summary>
        private static DateTime ParseDateTime(string datetime)
        {
            return DateTime.ParseExact(datetime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts each item of a JSON array; a null array gives an empty list
        /// </summary>
        private static List<T> ToList<T>(JsonValue array, Func<JsonValue, T> convert)
        {
            if (array == null)
                return new List<T>();

            // A non-null value must be a JSON array; ToList() enumerates at once, so any
            // conversion error surfaces here, not later.
            return (array as JsonArray).Select(convert).ToList();
        }

        /// <summary>
        /// Downloads a JSON array and converts each of its items
        /// </summary>
        private static List<T> DownloadList<T>(string operation, Func<JsonValue, T> convert)
        {
            // Nothing is cached or caught here, so a failed request or malformed text reaches the
            // public caller.
            return ToList(JsonValue.Parse(DownloadString(operation)), convert);
        }

        /// <summary>
        /// Only the four fields shared by all content kinds are copied; callers set the fields of
        /// their own type on the returned object.
        /// </summary>
        private static T ToContent<T>(JsonValue item) where T : Content, new()
        {
            return new T { Type = item["Type"], Id = item["Id"], Title = item["Title"], ImageUrl = item["ImageUrl"] };
        }

        /// <summary>
        /// A null image value becomes an empty list through ToList, so Images is not null after the
        /// fill methods.
        /// </summary>
        private static List<ArticleImage> ToImages(JsonValue images)
        {
            return ToList(images, image => new ArticleImage
                {
                    Id = image["Id"],
                    Title = image["Title"],
                    Description = image["Description"],
                    ImageUrl = image["ImageUrl"],
                    SmallImageUrl = image["SmallImageUrl"]
                });
        }

        private static CategoryArticles ToCategoryArticles(JsonValue item)
        {
            // TopArticle is one object and Articles an array of the same shape; both use the base
            // converter, so no Publish or Summary is read for them.
            return new CategoryArticles { TopArticle = ToContent<Content>(item["TopArticle"]), Articles = ToList(item["Articles"], ToContent<Content>) };
        }

        private static T ToEvent<T>(JsonValue item) where T : EventBase, new()
        {
            // Both Start and End must be in the 14-digit form; Summary is left to the non-generic
            // overload below.
            return new T { Id = item["Id"], Start = ParseDateTime(item["Start"]), End = ParseDateTime(item["End"]), Title = item["Title"] };
        }

        /// <summary>
        /// A method group named ToEvent, passed as a converter as in GetEventsByDay, binds to this
        /// overload because the generic one gives no way to infer T, so those lists hold Event
        /// objects with Summary set.
        /// </summary>
        private static Event ToEvent(JsonValue item)
        {
            var result = ToEvent<Event>(item);
            result.Summary = item["Summary"];
            return result;
        }

        private static StaticPage GetStaticPage(string operation)
        {
            var result = JsonValue.Parse(DownloadString(operation));
            // The response is a single object, not an array, so it bypasses ToList.
            return new StaticPage { Title = result["Title"], Content = result["Content"] };
        }

        private static void FillArticle(ArticleBase article, JsonObject item)
        {
            article.Id = item["Id"];
            article.Publish = ParseDateTime(item["Publish"]);
            article.Title = item["Title"];
            article.Summary = item["Summary"];
            article.ImageUrl = item["ImageUrl"];
            article.ImagesAuthor = item["ImagesAuthor"];
            article.Author = item["Author"];
            article.Images = ToImages(item["Images"]);
            // Title, Publish and Author are assigned first because the template step reads them
            // from the article. {content} goes in last, so placeholder-like text inside the
            // downloaded content is left untouched. A null value removes its placeholder, since
            // string.Replace treats a null replacement as empty.
            article.Content = ArticleTemplate.Replace("{title}", article.Title)
                                             .Replace("{date}", GetContentDateFormatted(article.Publish))
                                             .Replace("{author}", article.Author)
                                             .Replace("{content}", item["Content"]);
        }

        private static void FillGallery(Gallery gallery, JsonObject item)
        {
            gallery.Id = item["Id"];
            gallery.Title = item["Title"];
            // Unlike articles and multimedia, the description is stored as downloaded, with no
            // template.
            gallery.Description = item["Description"];
            gallery.Publish = ParseDateTime(item["Publish"]);
            gallery.ImageUrl = item["ImageUrl"];
            gallery.Images = ToImages(item["Images"]);
        }

        private static void FillMultimedia(Multimedia multimedia, JsonObject item)
        {
            multimedia.Id = item["Id"];
            multimedia.Title = item["Title"];
            multimedia.Code = item["Code"];
            multimedia.Publish = ParseDateTime(item["Publish"]);
            multimedia.ImageUrl = item["ImageUrl"];
            multimedia.Images = ToImages(item["Images"]);
            // All fields are assigned before this step, which reads Title and Publish and calls
            // GetYoutubeCode on the filled object with 640 by 360; as in FillArticle, {content}
            // goes in last.
            multimedia.Content = MultimediaTemplate.Replace("{title}", multimedia.Title)
                                                   .Replace("{date}", GetContentDateFormatted(multimedia.Publish))
                                                   .Replace("{video}", multimedia.GetYoutubeCode("640", "360"))
                                                   .Replace("{content}", item["Content"]);
        }

        /// <summary>
        /// Turns a page of contents into LatestContentsBase; an empty page has nothing older, so its
        /// LatestDate is DateTime.MinValue
        /// </summary>
        private static LatestContentsBase<ContentExtended> PZContentFromArray(JsonArray array)
        {
            var contents = ToList(array, item =>
                {
                    var content = ToContent<ContentExtended>(item);
                    content.Publish = ParseDateTime(item["Publish"]);
                    content.CategoryName = item["CategoryName"];
                    content.Summary = item["Summary"];
                    content.Author = item["Author"];
                    return content;
                });

            // LatestDate is the Publish of the last item in the server's order, with no sorting
            // here. With three items it is the third one's date, whatever the first two hold; a
            // null array also ends up in the MinValue branch.
            return new LatestContentsBase<ContentExtended>
                {
                    Contents = contents,
                    LatestDate = contents.Any() ? contents.Last().Publish : DateTime.MinValue
                };
        }

        /// <summary>
        /// Cached list of contents of api/{operation}[/{id}], keyed by operation and id
        /// </summary>
        private static List<Content> GetTopContent(string operation, int? id)
        {
            // The cache key keeps operation and id apart, while the path joins them:
            // GetTopContent("GetPromotedArticles", null) fetches "api/GetPromotedArticles", and an
            // id of 5 would fetch "api/GetPromotedArticles/5". Every caller in this file passes a
            // null id. The download is handed to the cache as a lambda, with an empty list as
            // default and the short duration.
            return AndroidCacheProvider.Current.GetItem(operation,
                id, () => DownloadList(id == null ? "api/" + operation : string.Format("api/{0}/{1}", operation, id), ToContent<Content>),
                defaultValue: new List<Content>(),
                duration: CacheDuration.Short);
        }

        #endregion

        #region Public Methods

        public static List<Content> GetHomeTopArticles()
        {
            return GetTopContent("GetHomeTopArticles", null);
        }

        public static List<CategoryArticles> GetArticlesByCategories()
        {
            return DownloadList("api/GetArticlesByCategories", ToCategoryArticles);
        }

        public static List<Content> GetPromotedArticles()
        {
            return GetTopContent("GetPromotedArticles", null);
        }

        public static List<GalleryBasic> GetGalleries()
        {
            return DownloadList("api/GetGalleries", item =>
                {
                    var gallery = ToContent<GalleryBasic>(item);
                    // The null check keeps a null CategoryId from reaching the int conversion, so
                    // a gallery without a category gets null instead of an error.
                    gallery.CategoryId = item["CategoryId"] != null ? (int?)item["CategoryId"] : null;
                    gallery.CategoryName = item["CategoryName"];
                    return gallery;
                });
        }

        public static List<Content> GetHomeTopMultimedia()
        {
            return GetTopContent("GetHomeTopMultimedia", null);
        }

        public static List<CategoryArticles> GetMultimediaByCategories()
        {
            return DownloadList("api/GetMultimediaByCategories", ToCategoryArticles);
        }

        public static List<Comment> GetTopComments()
        {
            return DownloadList("api/GetTopComments", item =>
                {
                    var comment = ToContent<Comment>(item);
                    comment.AuthorName = item["AuthorName"];
                    return comment;
                });
        }

        public static List<CategoryArticles> GetMagazineArticlesByCategories()
        {
            return DownloadList("api/GetMagazineArticlesByCategories", ToCategoryArticles);
        }

        /// <summary>
        /// An unknown article (Status NoArticle) carries nothing but its status
        /// </summary>
        public static MagazineArticle GetMagazineArticle(int id, string code)
        {
            // A null code is sent as an empty value, and EscapeDataString percent-encodes the rest
            // so spaces or & can't break the query: "a b" is sent as "a%20b".
            var result = JsonValue.Parse(DownloadString(string.Format("api/GetMagazineArticle/{0}?code={1}", id, Uri.EscapeDataString(code ?? string.Empty))));
            // The JSON number is cast through int to the enum, and that status alone decides
            // whether the rest of the object is read; a null PreviousId or NextId below is stored
            // as 0.
            var article = new MagazineArticle { Status = (MagazineArticleStatus)(int)result["Status"] };

            if (article.Status != MagazineArticleStatus.NoArticle)
            {
                FillArticle(article, result as JsonObject);
                article.PreviousId = result["PreviousId"] != null ? (int)result["PreviousId"] : 0;
                article.NextId = result["NextId"] != null ? (int)result["NextId"] : 0;
            }

            return article;
        }

        public static LatestContentsBase<ContentExtended> GetMagazineArticlesByCategory(int categoryId, DateTime date)
        {
            // The cache key is "magazinearticles" followed by the id, so category 7 gives
            // "magazinearticles7"; the lambda receives the date the cache asks for and puts it
            // into the query through FormatDateTime.
            return AndroidCacheProvider.Current.GetLatestContent<ContentExtended>("magazinearticles" + categoryId.ToString(), date, 50, operation: time =>
            {
                var services = DownloadString(string.Format("api/GetMagazineArticlesByCategory/{0}?date={1}", categoryId, FormatDateTime(time)));
                // A response that is not an array makes the cast give null, which
                // PZContentFromArray turns into an empty page with LatestDate DateTime.MinValue.
                return PZContentFromArray(JsonValue.Parse(services) as JsonArray);
            },
            defaultValue: new LatestContentsBase<ContentExtended>(),
            duration: CacheDuration.Normal);
        }

        public static List<Content> GetPromotedMagazineArticles()
        {
            return GetTopContent("GetPromotedMagazineArticles", null);
        }

        public static List<EventDay> GetEventDaysByMonth(DateTime month)
        {
            // Each day's Date must come in the 14-digit form, and DayNo and HasEvents take the
            // JSON value by implicit conversion.
            return DownloadList("api/GetEventDaysByMonth?month=" + ToMonthString(month), item => new EventDay
                {
                    Id = item["Id"],
                    Date = ParseDateTime(item["Date"]),
                    DayNo = item["DayNo"],
                    HasEvents = item["HasEvents"],
                    ImageUrl = item["ImageUrl"]
                });
        }

        public static List<Event> GetEventsByDay(DateTime day)
        {
            return DownloadList("api/GetEventsByDay?day=" + ToDayString(day), ToEvent);
        }

        public static EventDetails GetEvent(int id)
        {
            var result = JsonValue.Parse(DownloadString("api/GetEvent/" + id));
            // The generic overload is named with EventDetails, so Summary is not read; Publish and
            // Content are added instead.
            var eventDetails = ToEvent<EventDetails>(result);
            eventDetails.Publish = ParseDateTime(result["Publish"]);
            eventDetails.Content = result["Content"];

            return eventDetails;
        }

        public static List<Event> GetUpcommingEvents()
        {
            return DownloadList("api/GetUpcommingEvents", ToEvent);
        }

        public static StaticPage GetMagazineAccessCodeLocationDescription()
        {
            return GetStaticPage("api/GetMagazineAccessCodeLocationDescription");
        }

        public static StaticPage GetMagazineStaticPageHeader()
        {
            return GetStaticPage("api/GetMagazineStaticPageHeader");
        }

        public static StaticPage GetMagazineStaticPageContent(int id)
        {
            return GetStaticPage("api/GetMagazineStaticPageContent/" + id);
        }

        #endregion
    }
}
