/*
 * Plain data classes for articles, galleries, multimedia, comments, events, magazine articles and
 * static pages, most holding only auto-properties. Listing types derive from Content.
 * LatestContentsBase<T> pairs a date with a list of items constrained to IContentBase;
 * ContentExtended implements that interface, so every Latest* class carries ContentExtended items.
 * ArticleBase and Gallery pass their HTML through AppLogic.ParseImages, and Multimedia rebuilds an
 * embed tag from its Code.
 */
using System;
using System.Collections.Generic;
using DorviRen.Logic;
using System.Text.RegularExpressions;

namespace DorviRen.Entities {
    /// <summary>
    /// Shared fields of full articles. Article and MagazineArticle add links to neighbouring
    /// articles in different forms.
    /// </summary>
    [Serializable]
    public class ArticleBase {

        public int Id { get; set; }
        public DateTime Publish { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Content { get; set; }
        public string ImageUrl { get; set; }
        public string ImagesAuthor { get; set; }
        public string Author { get; set; }

        public List<ArticleImage> Images { get; set; }


        /// <summary>
        /// Returns Content as rewritten by AppLogic.ParseImages. The Content property itself keeps
        /// its stored value.
        /// </summary>
        public string GetParsedContent() {
            return AppLogic.ParseImages(Content);
        }



    }

    [Serializable]
    public class Article : ArticleBase {

        /// <summary>
        /// Neighbours are held as whole Article objects, whereas MagazineArticle keeps only their
        /// ids.
        /// </summary>
        public Article Previous { get; set; }
        public Article Next { get; set; }

    }


    /// <summary>
    /// Not marked Serializable, unlike the Content class it holds.
    /// </summary>
    public class CategoryArticles {
        public Content TopArticle { get; set; }
        public List<Content> Articles { get; set; }
    }

    [Serializable]
    public class Content {
        public string Type { get; set; }
        public string Title { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
    }

    public class Comment : Content {

        public String AuthorName { get; set; }

    }

    /// <summary>
    /// The only Content subtype here that implements IContentBase, which makes it the item type of
    /// every Latest* class.
    /// </summary>
    [Serializable]
    public class ContentExtended : Content, IContentBase {

        public DateTime Publish { get; set; }
        public string CategoryName { get; set; }
        public string Summary { get; set; }
        public string Author { get; set; }
        
    }

    [Serializable]
    public class ArticleImage {

        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public string ImageUrl { get; set; }
        public string SmallImageUrl { get; set; }



    }

    public class EventBase {

        public int Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public string Title { get; set; }




    }

    public class Event : EventBase {

        public string Summary { get; set; }
    }

    public class EventDay {

        /// <summary>
        /// Id and DayNo are bytes, so each can hold only values from 0 to 255.
        /// </summary>
        public byte Id { get; set; }
        public DateTime Date { get; set; }
        public byte DayNo { get; set; }
        public bool HasEvents { get; set; }
        public string ImageUrl { get; set; }
        
    }

    public class EventDetails: EventBase {

        public DateTime Publish { get; set; }
        public string Content { get; set; }
    }



    /// <summary>
    /// Pairs LatestDate with the item list. T must implement IContentBase.
    /// </summary>
    public class LatestContentsBase<T> where T: IContentBase {

        public DateTime LatestDate { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance reports zero items until filled. The setter
        /// can still replace the list.
        /// </summary>
        public List<T> Contents { get; set; } = new List<T>();
    }


    public class LatestMultimedia : LatestContentsBase<ContentExtended> { }
    public class LatestGalleries : LatestContentsBase<ContentExtended> { }
    
    public class GalleryBasic : Content {
        public int? CategoryId { get; set; }
        public string CategoryName { get; set; }
    }

    [Serializable]
    public class Gallery {

        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Publish { get; set; }
        public string ImageUrl { get; set; }
        public List<ArticleImage> Images { get; set; }
        public Gallery Previous { get; set; }
        public Gallery Next { get; set; }


        /// <summary>
        /// Returns Description as rewritten by AppLogic.ParseImages, the same step ArticleBase
        /// applies to Content.
        /// </summary>
        public string GetParsedDescription() {
            return AppLogic.ParseImages(Description);
        }



    }

    public class LatestArticles : LatestContentsBase<ContentExtended> { }

    public class LatestContent : LatestContentsBase<ContentExtended> { }


    /// <summary>
    /// PreviousId and NextId take the place of Article's object links.
    /// </summary>
    public class MagazineArticle : ArticleBase {
        public MagazineArticleStatus Status { get; set; }
        public int PreviousId { get; set; }
        public int NextId { get; set; }
    }


    [Serializable]
    public class Multimedia {

        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Code { get; set; }
        public DateTime Publish { get; set; }
        public string ImageUrl { get; set; }
        public List<ArticleImage> Images { get; set; }
        public Multimedia Previous { get; set; }
        public Multimedia Next { get; set; }

        /// <summary>
        /// Takes the src of the first iframe in Code whose src value is double-quoted and preceded
        /// by a space, and wraps it in a new iframe with width and height inserted as given. For
        /// example, Code &lt;iframe width="560" src="V"&gt; with 300 and 200 gives &lt;iframe
        /// type="text/html" width='300' height='200' src='V' frameborder='0'
        /// allowfullscreen&gt;&lt;/iframe&gt;. If no iframe matches, indexing [0] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string GetYoutubeCode(string width, string height) {
            var source = Regex.Matches(Code, @"<iframe[^>]* src=""(?<source>([^""]*))""[^>]*>")[0].Groups["source"].Value;
            return string.Format("<iframe type=\"text/html\" width='" + width + "' height='" + height + "' src='" + 
                        source + "' frameborder='0' allowfullscreen></iframe>");
        }


    }

    public class StaticPage {

        public string Title { get; set; }
        public string Content { get; set; }
    }
}
