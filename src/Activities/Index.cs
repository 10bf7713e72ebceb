/*
 * Runs the landscape launcher screen, built around a ViewFlipper. Three menu images pick flipper
 * children 0, 1 and 3, and tapping a gallery thumbnail opens child 2. OnCreate wires the menu
 * first, then each content group. Every group loads its categories and latest item on
 * AsyncExecutor background tasks and hands the results back through RunOnUiThread. Each
 * CategoriesAdapter gets a click action, a check against the matching current*Id field, and a
 * per-category date loader. On the detail page, an ImageSwitcher and a Gallery strip share
 * currentGalleryPosition, and taps and flings move it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using DorviRen.Logic;
using DorviRen.Logic.Controls;
using DorviRen.Entities;
using DorviRen.Logic.Adapters;
using DorviRen.Logic.Cache;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Webkit;
using Android.Views.Animations;
using Android.Util;

namespace DorviRen.Activities
{
    [Activity(Label = "FenteNor", MainLauncher = true, ScreenOrientation = ScreenOrientation.Landscape)]
    public class Index : ActivityBase, GestureDetector.IOnGestureListener, ViewSwitcher.IViewFactory
    {
        /// <summary>
        /// Left edges of the three menu images, used as shadow offsets. They stay at the int
        /// default 0 until the pre-draw listener in SetupMenu fills them.
        /// </summary>
        private int pressImageLeft, cameraImageLeft, videoImageLeft = 0;
        private bool schedulerToggle = true;
        /// <summary>
        /// Index of the flipper child now shown. The press, camera and video images set it to 0, 1
        /// and 3, and ShowGallery sets it to 2.
        /// </summary>
        private byte activeViewId = 0;
        /// <summary>
        /// Page container. SetupMenu must assign it before ChangeView is first called.
        /// </summary>
        private ViewFlipper flipper;
        // Position of the shadow component indicator
        private float currentShadowPosition = 0;
        // Shadow component indicator
        private View shadow;
        // WebView showing the active article
        private WebView articleWebView;
        // ID of the currently active article
        private int currentArticleId = 0;
        /// <summary>
        /// Category row clicked for the current article. Its background is reset when another
        /// article is chosen.
        /// </summary>
        private View previousArticleView = null;
        // Images adapter for the GridView of galleries
        private ImagesAdapter galleriesAdapter;
        /// <summary>
        /// Id of the gallery whose images fill galleriesAdapter. Thumbnail clicks pass it to
        /// ShowGallery.
        /// </summary>
        private int currentGalleryId = 0;
        /// <summary>
        /// Last non-null row clicked in the gallery categories. Its background is reset on the next
        /// gallery change.
        /// </summary>
        private View previousGalleryView = null;
        // WebView showing the active gallery
        private WebView galleryWebView;
        // Category ListView of galleries
        private ListView galleryCategoriesView;
        // WebView showing the active multimedia
        private WebView multimediaWebView;
        // ID of the currently active multimedia
        private int currentMultimediaId = 0;
        /// <summary>
        /// Category row clicked for the current multimedia. Its background is reset on the next
        /// change.
        /// </summary>
        private View previousMultimediaView = null;
        // Category ListView of multimedia
        private ListView multimediaCategoriesView;
        // Image viewer of the currently viewed gallery
        private ImageSwitcher switcher;
        /// <summary>
        /// Thumbnail strip on the detail page, kept in step with the switcher by
        /// ShowCurrentGalleryImage.
        /// </summary>
        private Android.Widget.Gallery gallery;
        /// <summary>
        /// Index into the strip's adapter. Taps and flings may push it out of range, and
        /// ShowCurrentGalleryImage wraps it back.
        /// </summary>
        private int currentGalleryPosition = 0;

        /// <summary>
        /// Sets the slide direction from how the new index compares with the active one. A move to
        /// a higher index enters from the right and leaves to the left, and a lower index does the
        /// reverse. Switching from 1 to 3 therefore slides in from the right. When the index is
        /// unchanged, neither the animations nor the page change.
        /// </summary>
        private void ChangeView(byte viewId)
        {
            // Update the animations based on the current position
            if (viewId > activeViewId)
            {
                flipper.InAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_in_right);
                flipper.OutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_out_left);
            }
            else if (activeViewId > viewId)
            {
                flipper.InAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_in_left);
                flipper.OutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_out_right);
            }

            if (viewId != activeViewId)
            {
                // Assigning DisplayedChild plays the in and out animations that were just set.
                flipper.DisplayedChild = viewId;
                activeViewId = viewId;
            }
        }

        /// <summary>
        /// Slides the shadow horizontally from its last stored offset to the new one, with an
        /// overshoot over 1500 ms.
        /// </summary>
        private void ChangeShadowPosition(float newPosition)
        {
            // An equal offset starts no animation. At startup this means a press image with left 0
            // leaves the shadow where it is.
            if (newPosition != currentShadowPosition)
            {
                // The X values are deltas from the shadow's laid-out position, not absolute
                // coordinates.
                TranslateAnimation a = new TranslateAnimation(currentShadowPosition, newPosition, 0, 0);
                a.Interpolator = new OvershootInterpolator();
                a.Duration = 1500;
                // FillAfter keeps the shadow at the end offset. Without it, the shadow would jump
                // back, and the next animation, which starts from currentShadowPosition, would
                // appear to start from the wrong place.
                a.FillAfter = true;

                // Stored before the animation starts, so a click during the animation uses the new
                // target as its starting point.
                currentShadowPosition = newPosition;

                shadow.StartAnimation(a);
            }
        }

        /// <summary>
        /// Finds the menu views, the shadow and the flipper. It sizes and places the shadow once
        /// layout has run, and binds each menu image to a page index.
        /// </summary>
        private void SetupMenu()
        {
            TextView currentDate = this.FindViewById<TextView>(Resource.Id.current_date);
            ImageView pressImage = this.FindViewById<ImageView>(Resource.Id.press_image);
            ImageView cameraImage = this.FindViewById<ImageView>(Resource.Id.camera_image);
            ImageView videoImage = this.FindViewById<ImageView>(Resource.Id.video_image);

            this.shadow = this.FindViewById<View>(Resource.Id.shadow);
            this.flipper = this.FindViewById<ViewFlipper>(Resource.Id.viewFlipper);

            currentDate.Text = AppLogic.CurrentDateFormatted;
            currentDate.Typeface = AppLogic.DefaultFont;

            // Calculate the proper values for the starting point for the indicator component
            // Can't do this properly in the OnCreate method as the width of images is set to 0 at the beginning
            pressImage.ViewTreeObserver.AddOnPreDrawListener(new PreDrawListener(pressImage, () =>
            {
                // The shadow is given the press image's width and the full height of the image's
                // parent layout.
                RelativeLayout.LayoutParams param = (RelativeLayout.LayoutParams)shadow.LayoutParameters;
                param.Width = pressImage.Width;
                param.Height = ((RelativeLayout)pressImage.Parent).Height;

                shadow.LayoutParameters = param;

                pressImageLeft = pressImage.Left;
                cameraImageLeft = cameraImage.Left;
                videoImageLeft = videoImage.Left;

                // Moves the shadow under the press image once its real left edge is known.
                ChangeShadowPosition(pressImageLeft);
            }));

            // Changes events that animate the indicator component and change the current view
            pressImage.Click += (sender, e) =>
            {
                ChangeShadowPosition(pressImageLeft);
                ChangeView(0);
            };
            cameraImage.Click += (sender, e) =>
            {
                ChangeShadowPosition(cameraImageLeft);
                ChangeView(1);
            };
            videoImage.Click += (sender, e) =>
            {
                ChangeShadowPosition(videoImageLeft);
                // The video image maps to child 3, because child 2 is the gallery detail page that
                // only ShowGallery opens.
                ChangeView(3);
            };
        }

        /// <summary>
        /// The id is recorded right away on the UI thread, so the categories' selected check
        /// reports the new article before its content has loaded. The article itself is fetched on
        /// a high-priority background task.
        /// </summary>
        private void ChangeArticle(int id, View currentView)
        {
            this.currentArticleId = id;
            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    Article article = AppLogic.GetArticle(id);

                    RunOnUiThread(() =>
                        {
                            // The parsed HTML is loaded with AppLogic's base URL, so relative
                            // links in the content resolve against it.
                            this.articleWebView.LoadDataWithBaseURL(AppLogic.GetBaseUrl(), article.GetParsedContent(), "text/html", "UTF-8", null);

                            if (this.previousArticleView != null)
                            {
                                this.previousArticleView.SetBackgroundColor(ContentImage.DefaultColor);
                            }

                            // Remembers the clicked row so the next article change can reset its
                            // background.
                            this.previousArticleView = currentView;
                        });
                });
        }

        /// <summary>
        /// Configures the article WebView and queues two independent high-priority tasks: one loads
        /// the latest article and one builds the category list. Their UI updates may arrive in
        /// either order.
        /// </summary>
        private void SetupArticles()
        {
            this.articleWebView = this.FindViewById<WebView>(Resource.Id.article_webview);
            ListView articleCategoriesView = this.FindViewById<ListView>(Resource.Id.article_categories);

            // Allow the WebView to run javascript from the HTML
            this.articleWebView.Settings.JavaScriptEnabled = true;
            // Allow the WebView to access the SD card
            this.articleWebView.Settings.AllowFileAccess = true;

            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    Article article = AppLogic.GetLatestArticle();
                    // Written from the background task, so the selected check returns false for
                    // every row until this runs.
                    this.currentArticleId = article.Id;

                    this.RunOnUiThread(() =>
                        {
                            this.articleWebView.LoadDataWithBaseURL(AppLogic.GetBaseUrl(), article.GetParsedContent(), "text/html", "UTF-8", null);
                        });
                });

            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    var articleCategories = AppLogic.GetArticleCategories().ToArray();

                    this.RunOnUiThread(() =>
                        {
                            // The first delegate reacts to a row click, the second says whether an
                            // id is the current article, and the third loads a category's articles
                            // for a given date.
                            articleCategoriesView.Adapter = new CategoriesAdapter(this, articleCategories, new Action<int, View>(
                            (int i, View v) =>
                            {
                                ChangeArticle(i, v);
                            }),
                            (i) =>
                            {
                                return i == currentArticleId;
                            },
                            (i, date) =>
                            {
                                return AppLogic.GetArticlesByCategory(i, date);
                            });
                        });
                });
        }

        /// <summary>
        /// Takes a getter rather than an id, so one path serves both a clicked category and the
        /// latest-gallery startup load. The getter runs on the background task, and there it also
        /// sets currentGalleryId.
        /// </summary>
        private void ChangeGallery(Func<Entities.Gallery> galleryGetter, View currentView)
        {
            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    Entities.Gallery gallery = galleryGetter();
                    this.currentGalleryId = gallery.Id;
                    this.RunOnUiThread(() =>
                        {
                            this.galleryWebView.LoadDataWithBaseURL(AppLogic.GetBaseUrl(), gallery.GetParsedDescription(), "text/html", "UTF-8", null);
                            // A new adapter is built per gallery, and the grid's click handler
                            // reads from it. Until the first call completes, the field is null and
                            // thumbnail clicks are ignored.
                            this.galleriesAdapter = new ImagesAdapter(this, 0, gallery.Images);

                            GridView galleriesView = this.FindViewById<GridView>(Resource.Id.galleries);
                            galleriesView.Adapter = this.galleriesAdapter;

                            if (this.previousGalleryView != null)
                            {
                                this.previousGalleryView.SetBackgroundColor(ContentImage.DefaultColor);
                            }
                            // The startup call passes null, so no row is remembered and the next
                            // change has nothing to reset.
                            if (currentView != null)
                            {
                                this.previousGalleryView = currentView;
                            }
                        });
                });
        }

        /// <summary>
        /// Sets up the thumbnail grid, the category list and the description WebView, then loads
        /// the latest gallery.
        /// </summary>
        private void SetupGalleries()
        {
            GridView galleriesView = this.FindViewById<GridView>(Resource.Id.galleries);
            galleriesView.ItemClick += (sender, e) =>
                {
                    if (galleriesAdapter != null)
                    {
                        // Opens the detail page on the clicked image of the gallery that currently
                        // fills the grid.
                        ShowGallery(currentGalleryId, this.galleriesAdapter.GetItem(e.Position).Id);
                    }
                };

            galleryCategoriesView = this.FindViewById<ListView>(Resource.Id.gallery_categories);

            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    var galleryCategories = AppLogic.GetGalleryCategories().ToArray();

                    this.RunOnUiThread(() =>
                        {
                            galleryCategoriesView.Adapter = new CategoriesAdapter(this, galleryCategories, new Action<int, View>(
                            (int i, View v) =>
                            {
                                ChangeGallery(() =>
                                {
                                    return AppLogic.GetGallery(i);
                                }, v);
                            }),
                            (i) =>
                            {
                                return i == currentGalleryId;
                            },
                            (i, date) =>
                            {
                                return AppLogic.GetGalleriesByCategory(i, date);
                            });
                        });
                });

            // Must be assigned before the ChangeGallery call below, whose UI callback loads into
            // this WebView.
            this.galleryWebView = this.FindViewById<WebView>(Resource.Id.gallery_webview);

            // Allow the WebView to run javascript from the HTML
            this.galleryWebView.Settings.JavaScriptEnabled = true;
            // Allow the WebView to access the SD card
            this.galleryWebView.Settings.AllowFileAccess = true;

            ChangeGallery(() =>
            {
                return AppLogic.GetLatestGallery();
            }, null);
        }

        /// <summary>
        /// Same flow as ChangeArticle: the id is set at once, then the item's raw Content HTML is
        /// loaded in the background and shown on the UI thread.
        /// </summary>
        private void ChangeMultimedia(int id, View currentView)
        {
            this.currentMultimediaId = id;
            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    Multimedia multimedia = AppLogic.GetMultimedia(id);

                    this.RunOnUiThread(() =>
                        {
                            this.multimediaWebView.LoadDataWithBaseURL(AppLogic.GetBaseUrl(), multimedia.Content, "text/html", "UTF-8", null);

                            if (this.previousMultimediaView != null)
                            {
                                this.previousMultimediaView.SetBackgroundColor(ContentImage.DefaultColor);
                            }

                            this.previousMultimediaView = currentView;
                        });
                });
        }

        /// <summary>
        /// Builds the multimedia category list, prepares the WebView for scripts, plugins and
        /// pop-up windows, and loads the latest item.
        /// </summary>
        private void SetupMultimedia()
        {
            this.multimediaCategoriesView = this.FindViewById<ListView>(Resource.Id.multimedia_categories);

            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    var multimediaCategories = AppLogic.GetMultimediaCategories().ToArray();

                    this.RunOnUiThread(() =>
                        {
                            multimediaCategoriesView.Adapter = new CategoriesAdapter(this, multimediaCategories, new Action<int, View>(
                            (int i, View v) =>
                            {
                                ChangeMultimedia(i, v);
                            }),
                            (i) =>
                            {
                                return i == currentMultimediaId;
                            },
                            (i, date) =>
                            {
                                return AppLogic.GetMultimediaByCategory(i, date);
                            });
                        });
                });

            this.multimediaWebView = this.FindViewById<WebView>(Resource.Id.multimedia_webview);
            // Giving the WebView a WebViewClient makes navigations inside the content load in this
            // view instead of being handed to a browser app.
            this.multimediaWebView.SetWebViewClient(new WebViewClient());

            // Allow the WebView to run javascript from the HTML
            this.multimediaWebView.Settings.JavaScriptEnabled = true;
            // Allow the WebView to access the SD card
            this.multimediaWebView.Settings.AllowFileAccess = true;
            // Allow the WebView to render Flash
            this.multimediaWebView.Settings.PluginsEnabled = true;
            // Allow the WebView to open a new window
            this.multimediaWebView.Settings.JavaScriptCanOpenWindowsAutomatically = true;

            // Turns plugins on so embedded plugin content is rendered.
            this.multimediaWebView.Settings.SetPluginState(WebSettings.PluginState.On);

            AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.High, () =>
                {
                    Multimedia multimedia = AppLogic.GetLatestMultimedia();
                    // As with articles, this is set on the background thread before the UI load is
                    // posted.
                    this.currentMultimediaId = multimedia.Id;

                    this.RunOnUiThread(() =>
                        {
                            this.multimediaWebView.LoadDataWithBaseURL(AppLogic.GetBaseUrl(), multimedia.Content, "text/html", "UTF-8", null);
                        });
                });
        }

        #region Gallery swipe and fling events

        /// <summary>
        /// Returning true from OnDown lets the GestureDetector go on to report the fling for this
        /// gesture.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return true;
        }

        /// <summary>
        /// A horizontal velocity past 1000 pixels per second in either direction steps through the
        /// images. A negative X (swipe left) shows the next image, and a positive X shows the
        /// previous one. Only when neither horizontal test matches does an upward swipe faster than
        /// 1000 go back to page 1 and move the shadow under the camera image.
        /// </summary>
        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (velocityX < -1000)
            {
                // May go past the last index. ShowCurrentGalleryImage wraps it to 0.
                currentGalleryPosition++;
                ShowCurrentGalleryImage();
            }
            else if (velocityX > 1000)
            {
                // May go below 0. ShowCurrentGalleryImage wraps it to the last index.
                currentGalleryPosition--;
                ShowCurrentGalleryImage();
            }
            else if (velocityY < -1000)
            {
                ChangeShadowPosition(cameraImageLeft);
                ChangeView(1);
            }

            return true;
        }

        public void OnLongPress(MotionEvent e)
        {
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return true;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return true;
        }

        #endregion Gallery swipe and fling events

        /// <summary>
        /// Wires the detail page. Strip taps set the position directly, touches on the switcher
        /// pass through TouchListener to this activity's gesture methods, and the factory and fade
        /// animations prepare the switcher.
        /// </summary>
        private void SetupGalleryDetails()
        {
            this.switcher = this.FindViewById<ImageSwitcher>(Resource.Id.switcher);
            this.gallery = this.FindViewById<Android.Widget.Gallery>(Resource.Id.gallery);
            this.gallery.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(gallery_ItemClick);

            this.switcher.SetOnTouchListener(new TouchListener(this));
            // The switcher asks MakeView for the image views it alternates between, so the factory
            // must be set before any image is shown.
            this.switcher.SetFactory(this);

            this.switcher.InAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_in);
            this.switcher.OutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_out);
        }

        private void gallery_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            currentGalleryPosition = e.Position;
            ShowCurrentGalleryImage();
        }

        /// <summary>
        /// Wraps the position at both ends. With 5 images, position 5 becomes 0 and position -1
        /// becomes 4. It then shows the full ImageUrl in the switcher, while the strip and grid use
        /// SmallImageUrl, and moves the strip selection to match.
        /// </summary>
        private void ShowCurrentGalleryImage()
        {
            // The strip's adapter is always the GalleryDetailsAdapter set in ShowGallery, which is
            // an ArrayAdapter of ArticleImage.
            var adapter = (ArrayAdapter<ArticleImage>)gallery.Adapter;
            if (currentGalleryPosition >= adapter.Count)
            {
                currentGalleryPosition = 0;
            }
            else if (currentGalleryPosition < 0)
            {
                currentGalleryPosition = adapter.Count - 1;
            }

            this.switcher.SetImageDrawable(UIHelper.GetDrawable(adapter.GetItem(currentGalleryPosition).ImageUrl, 500, 500));
            gallery.SetSelection(currentGalleryPosition);
        }

        /// <summary>
        /// Called by the ImageSwitcher. Each view fills the switcher and scales its image to fit
        /// while keeping its proportions.
        /// </summary>
        public View MakeView()
        {
            ImageView view = new ImageView(this);
            view.SetScaleType(ImageView.ScaleType.FitCenter);
            view.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);

            return view;
        }

        /// <summary>
        /// Flips to the detail page, then fetches the gallery on the calling UI thread, not on a
        /// background task.
        /// </summary>
        private void ShowGallery(int galleryId, int imageId)
        {
            ChangeView(2);

            var gallery = AppLogic.GetGallery(galleryId);
            this.gallery.Adapter = new GalleryDetailsAdapter(this, 0, gallery.Images);

            // Pairs each image with its index and takes the first whose Id equals imageId. For ids
            // 7, 9, 12 and imageId 9, this gives 1. First throws if no image has that id, so
            // imageId must belong to the gallery.
            currentGalleryPosition = gallery.Images.Select((v, i) => new { index = i, image = v.Id }).First(i => i.image == imageId).index;

            ShowCurrentGalleryImage();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.clear_cache:
                    {
                        AndroidCacheProvider.Current.ClearCache();

                        return true;
                    }
                case Resource.Id.toggle_scheduler:
                    {
                        // Stored right away, but the scheduler is only started in OnCreate, so the
                        // new value takes effect on the next launch of the activity.
                        schedulerToggle = !schedulerToggle;

                        // Store the new preferences
                        var prefs = this.GetSharedPreferences("FenteNor", FileCreationMode.Private);
                        var editor = prefs.Edit();
                        editor.PutBoolean("SchedulerToggle", schedulerToggle);
                        // Commit writes the preference synchronously, under the same file and key
                        // that OnCreate reads.
                        editor.Commit();

                        return true;
                    }
                default:
                    {
                        return base.OnOptionsItemSelected(item);
                    }
            }
        }

        /// <summary>
        /// Runs before the menu is shown, so the toggle item's title and icon follow the current
        /// schedulerToggle value. While prefetching is on, the item offers to turn it off.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var menuItem = menu.FindItem(Resource.Id.toggle_scheduler);

            if (schedulerToggle)
            {
                menuItem.SetTitle("Wyłącz wstępne pobieranie");
                menuItem.SetIcon(17301539);
            }
            else
            {
                menuItem.SetTitle("Włącz wstępne pobieranie");
                menuItem.SetIcon(17301540);
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // ActivityBase requests the no-title window feature here, which has to happen before
            // SetContentView.
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.index);

            // Restore the user preferences
            var prefs = GetSharedPreferences("FenteNor", FileCreationMode.Private);
            // Defaults to on when the preference has never been saved.
            this.schedulerToggle = prefs.GetBoolean("SchedulerToggle", true);

            // Runs first because it assigns the flipper and shadow that the other setup methods
            // and gesture handlers use.
            this.SetupMenu();

            // Setup various content groups
            this.SetupArticles();
            this.SetupGalleries();
            this.SetupMultimedia();
            this.SetupGalleryDetails();

            if (schedulerToggle && AppLogic.NetworkConnected)
            {
                // After scheduling all of the non-essential jobs, start the scheduler
                AsyncExecutor.QueueTask(AsyncExecutor.TaskPriority.Low, () =>
                    {
                        // The callback runs when the scheduler finishes. It hides the progress bar
                        // on the UI thread, since the scheduler may call it from another thread.
                        Scheduler scheduler = new Scheduler(() =>
                            {
                                this.RunOnUiThread(() =>
                                    {
                                        // Hide the progress bar when all of the tasks ar finished
                                        ProgressBar progressBar = this.FindViewById<ProgressBar>(Resource.Id.background_progress);
                                        progressBar.Visibility = ViewStates.Gone;
                                    });
                            });

                        scheduler.Start();
                    });
            }
            else
            {
                // Hide the progress bar because scheduler is either off or the network is not connected (scheduler
                // may immediately hide the progress bar if there are no tasks to enqueue)
                ProgressBar progressBar = this.FindViewById<ProgressBar>(Resource.Id.background_progress);
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Fills the gallery grid with 150 by 150 cells, each a bordered white tile showing an
        /// image's small version. Resource id 0 is passed because GetView builds every cell itself.
        /// </summary>
        private class ImagesAdapter : ArrayAdapter<ArticleImage>
        {
            public ImagesAdapter(Context context, int textViewResourceId, IList<ArticleImage> images)
                : base(context, textViewResourceId, images)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                LinearLayout layout;
                ArticleImage item = this.GetItem(position);

                if (convertView == null)
                {
                    layout = new GalleryImage() { ImageUrl = item.SmallImageUrl, BackgroundResource = Resource.Drawable.image_border, BackgroundColor = new Color(255, 255, 255) }.RenderView(((Activity)this.Context), parent);
                    layout.LayoutParameters = new AbsListView.LayoutParams(150, 150);
                }
                else
                {
                    layout = (LinearLayout)convertView;
                    // A recycled cell is re-rendered in place with the new item's image instead of
                    // a new layout being built.
                    new GalleryImage() { ImageUrl = item.SmallImageUrl, BackgroundResource = Resource.Drawable.image_border, BackgroundColor = new Color(255, 255, 255) }.RenderView(layout);
                }

                return layout;
            }
        }

        /// <summary>
        /// Runs an action once on the first pre-draw pass, when view sizes are known, then
        /// unregisters itself. Returning true lets that frame draw.
        /// </summary>
        private class PreDrawListener : Java.Lang.Object, ViewTreeObserver.IOnPreDrawListener
        {
            private Action a;
            private View view;

            public PreDrawListener(View view, Action a)
            {
                this.a = a;
                this.view = view;
            }
            public bool OnPreDraw()
            {
                this.a();
                this.view.ViewTreeObserver.RemoveOnPreDrawListener(this);

                return true;
            }
        }

        /// <summary>
        /// Forwards every touch on the switcher to a GestureDetector that calls back into the Index
        /// activity's gesture methods.
        /// </summary>
        private class TouchListener : Java.Lang.Object, View.IOnTouchListener
        {
            private GestureDetector gestureDetector;

            public TouchListener(Index activity)
            {
                gestureDetector = new GestureDetector(activity);
            }

            public bool OnTouch(View v, MotionEvent e)
            {
                return gestureDetector.OnTouchEvent(e);
            }
        }

        private class GalleryDetailsAdapter : ArrayAdapter<ArticleImage>
        {
            /// <summary>
            /// Horizontal padding on each strip item: 10 dp rounded to pixels, plus 5 pixels.
            /// </summary>
            private int paddingInPixels;

            public GalleryDetailsAdapter(Context context, int textViewResourceId, IList<ArticleImage> images)
                : base(context, textViewResourceId, images)
            {
                float density = this.Context.Resources.DisplayMetrics.Density;
                // Adding 0.5 before truncating rounds to the nearest pixel. At density 1.5, this
                // is 15.5, truncated to 15, then plus 5, giving 20 pixels.
                this.paddingInPixels = ((int)(10.0f * density + 0.5f)) + 5;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                LinearLayout layout;
                ArticleImage item = this.GetItem(position);

                if (convertView == null)
                {
                    layout = new GalleryImage() { ImageUrl = item.SmallImageUrl, BackgroundResource = Resource.Drawable.gallery_background }.RenderView(((Activity)this.Context), parent);
                    layout.SetPadding(paddingInPixels, 0, paddingInPixels, 0);
                }
                else
                {
                    layout = (LinearLayout)convertView;
                    new GalleryImage() { ImageUrl = item.SmallImageUrl, BackgroundResource = Resource.Drawable.gallery_background }.RenderView(layout);
                }

                return layout;
            }
        }
    }
}
