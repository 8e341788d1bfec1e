/*
 * Shows one activity's details. Each constructor starts a fetch of the full event from the feed
 * service without awaiting it, and a loading view shows in the meantime. On success, the reply
 * fills the header rows, the body text and any link or file rows, and then the scrolled layout
 * replaces the loading view. InitializePhoneUI builds the labels and layouts, and the two fetch
 * methods only fill them, so those fields must exist before a reply arrives. A failed fetch shows
 * its error and pops the page, and leaving the page cancels pending feed requests.
 */
using System;
using NORRERA.App.Models;
using NORRERA.App.Helpers;
using Garledor.UI.Pages;
using NORRERA.App.Models.Enums;
using Xamarin.Forms;
using Garledor.Core.Services;
using NORRERA.App.Services;
using System.Threading.Tasks;
using NORRERA.App.Pages.Controls;
using NORRERA.Config;

namespace NORRERA.App.Pages
{
    /// <summary>
    /// The base page receives the Events item passed to either constructor, and Data is replaced
    /// with the fetched detail once the reply is loaded.
    /// </summary>
    public class ActivitySchedulePage : DetailPage<Events>
    {
        /// <summary>
        /// These hold the event id and type used by GetData and are set only by the first
        /// constructor; the second constructor passes its own values straight to
        /// GetDataNotification.
        /// </summary>
        string _Id;
        string _eventType;
        /// <summary>
        /// Starts as an empty Events, so it is non-null before the fetch. Each fetch method
        /// replaces it with response.Model and then rewrites its StartDate and EndDate text into
        /// display form.
        /// </summary>
        Events _singleEventDetail = new Events();

        StackLayout headerLayout;
        Label modelKindTitle;
        Image modelIcon;
        Label modelStartDate;
        Label modelTitle;
        Label modelDescription;
        StackLayout headerContentLayout;
        StackLayout contentLayout;
        StackLayout mainLayout;
        HtmlWebViewSource htmlSource;
        Label bodyLabel;
        StackLayout bodyLayout;
        /// <summary>
        /// Holds the list item given to the first constructor, and GetData reads its icon, kind
        /// title, colour and kind. The second constructor never sets it.
        /// </summary>
        Events _singleEvent;

        /// <summary>
        /// Builds only the empty scaffolding: header (icon, kind title, start date, title) and
        /// content. The rows are added after the fetch. The layout is not attached to Content until
        /// the fetch has completed.
        /// </summary>
        protected override void InitializePhoneUI()
        {
            BackgroundColor = Color.White;
            mainLayout = new StackLayout();

            headerLayout = new StackLayout { Padding = 20 };
            contentLayout = new StackLayout { Padding = 20, Spacing = 10 };

            // The header sits above the content. contentLayout gets headerContentLayout now but
            // bodyLayout only after the fetch, so the body always follows the key/value rows.
            mainLayout.Children.Add(headerLayout);
            mainLayout.Children.Add(contentLayout);

            var topContentLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
            };

            // The icon has a fixed size of 40 by 40, so images of any size take the same room
            // beside the kind title.
            modelIcon = new Image { WidthRequest = 40, HeightRequest = 40 };

            modelKindTitle = new Label
            {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
            };

            modelStartDate = new Label
            {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };

            modelTitle = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            };

            modelDescription = new Label
            {
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            };

            var modelStartDateAndTitle = new StackLayout
            {
                Spacing = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // The kind title and start date stack beside the icon, while modelTitle is added below
            // the whole icon row.
            modelStartDateAndTitle.Children.Add(modelKindTitle);
            modelStartDateAndTitle.Children.Add(modelStartDate);

            bodyLabel = new Label
            {
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            };

            // bodyLabel is added first, so the description shows above any link or file rows that
            // a fetch appends later.
            bodyLayout = new StackLayout();
            bodyLayout.Children.Add(bodyLabel);

            topContentLayout.Children.Add(modelIcon);
            topContentLayout.Children.Add(modelStartDateAndTitle);
            headerLayout.Children.Add(topContentLayout);
            headerLayout.Children.Add(modelTitle);

            // This layout receives the fetched key/value rows in this order: contact or subject,
            // start date, start hour, end date, end hour.
            headerContentLayout = new StackLayout { VerticalOptions = LayoutOptions.Fill };
            contentLayout.Children.Add(headerContentLayout);
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Builds one horizontal row made of a bold grey key and a grey value, spaced 3 apart. A
        /// null value leaves the second label empty, so only the key shows, for example for a call
        /// session whose Contact is null.
        /// </summary>
        StackLayout pairLabel(string key, string value)
        {
            var container = new StackLayout();
            container.VerticalOptions = LayoutOptions.FillAndExpand;
            container.Orientation = StackOrientation.Horizontal;
            container.Spacing = 3;
            container.Children.Add(new Label
            {
                Text = key,
                TextColor = Color.Gray,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
            });
            container.Children.Add(new Label
            {
                Text = value,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Gray,
            });
            return container;
        }
        /// <summary>
        /// Builds the same row as pairLabel, but shows the value underlined in the primary colour.
        /// The row has no tap handling of its own. Callers add a TapGestureRecognizer to the
        /// returned container, so a tap on the key also triggers it.
        /// </summary>
        StackLayout pairLinkLabel(string key, string value)
        {
            var container = new StackLayout();
            container.VerticalOptions = LayoutOptions.FillAndExpand;
            container.Orientation = StackOrientation.Horizontal;
            container.Spacing = 3;
            container.Children.Add(new Label
            {
                Text = key,
                TextColor = Color.Gray,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
            });
            container.Children.Add(new UnderlineLabel
            {
                Text = value,
                IsUnderlined = true,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = global::Config.Styles.Colors.PrimaryColor,
            });
            return container;
        }
        /// <summary>
        /// Tablets get exactly the phone layout.
        /// </summary>
        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }

        /// <summary>
        /// Returns the page Title, which becomes the kind title only after a fetch succeeds.
        /// </summary>
        protected override string ScreenName
        {
            get
            {
                return this.Title;
            }
        }

        /// <summary>
        /// Used when a full list item is at hand. The fetch is started but not awaited, so the
        /// constructor returns while the loading view is still showing.
        /// </summary>
        public ActivitySchedulePage(Events activitySchedule) : base(activitySchedule)
        {
            _Id = activitySchedule.Id;
            _eventType = activitySchedule.IdEventType;
            _singleEvent = new Events();
            _singleEvent = activitySchedule;
            GetData().ConfigureAwait(false);
        }

        /// <summary>
        /// Used with only an id and an event type; the item goes to the base. GetDataNotification
        /// then takes every displayed field from the reply.
        /// </summary>
        public ActivitySchedulePage(string id, string eventType, Events activitySchedule) : base(activitySchedule)
        {
            GetDataNotification(id, eventType).ConfigureAwait(false);
        }
        /// <summary>
        /// Loads the full event for the feed-item constructor. Icon, title, colour and kind come
        /// from the list item, and every detail field comes from the service reply. Because the
        /// constructor does not await it, the loading view shows until this finishes; a failed
        /// call shows its error and leaves the page.
        /// </summary>
        async Task GetData()
        {
            Content = new LoadingContentView();
      
            // Sends Settings.RepresentantID together with the id and type stored by the first
            // constructor.
            var response = await RestService<FeedService, Events>.Instance.GetEvent(Settings.RepresentantID, _Id, _eventType);
            // A null response also takes this branch, because its lifted null status is not equal
            // to OK.
            if (response?.Status != System.Net.HttpStatusCode.OK)
            {
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                // Popping the page keeps the user from being left on the loading view after the
                // alert closes.
                await Navigation.PopAsync();
                return;
            }
            _singleEventDetail = response.Model;

            // The reply's IdEventType is overwritten with the type the page was opened with.
            _singleEventDetail.IdEventType = _eventType;

            modelIcon.Source = _singleEvent.Icon;
            Data = _singleEventDetail;

            Title = _singleEvent.KindTitle;
            this.headerLayout.BackgroundColor = _singleEvent.KindColor;
            // These kind checks read the list item, not the reply.
            if (_singleEvent.Kind == KindActivity.CallSession) 
            {
                // This changes the list item's Title, not the detail's.
                _singleEvent.Title = AppResources.MeetingEvent;
                headerContentLayout.Children.Add(pairLabel(AppResources.Contact, _singleEventDetail.Contact));
            }
            if (_singleEvent.Kind == KindActivity.Homework) 
            {
                headerContentLayout.Children.Add(pairLabel(AppResources.HomeworkSubject, _singleEventDetail.Class));
                // A link row appears only for a non-empty absolute URL. A relative value such as
                // files/a.pdf fails CheckURLValid, so no row is added.
                if (_singleEventDetail.Vinculo != null && _singleEventDetail.Vinculo != string.Empty && CheckURLValid(_singleEventDetail.Vinculo))
                {
                    var link = pairLinkLabel(AppResources.Link, AppResources.Open);
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += async (object sender, EventArgs e) =>
                    {
                        // DisplayAlert returns true for its accept button, which here shows the
                        // Cancel text, while its cancel button shows the Open text. So the link
                        // opens only when result is false, which means Open was tapped.
                        var result = await DisplayAlert("T-BOX", AppResources.OpenLink, AppResources.Cancel, AppResources.Open);
                        if (!result)
                        {
                            Device.OpenUri(new Uri(_singleEventDetail.Vinculo));
                        }
                    };
                    link.GestureRecognizers.Add(tapGestureRecognizer);
                    bodyLayout.Children.Add(link);
                }
                if (_singleEventDetail.Adjunto != null && _singleEventDetail.Adjunto != string.Empty && CheckURLValid(_singleEventDetail.Adjunto))
                {
                    // The attachment row follows the same rule as the link row and appears only
                    // for a non-empty absolute URL.
                    var link = pairLinkLabel(AppResources.File, AppResources.Download);                    
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += async (object sender, EventArgs e) =>
                    {
                        // Uses the same button order as the link dialog, so false means Download
                        // was tapped.
                        var result = await DisplayAlert("T-BOX", AppResources.DownloadFile, AppResources.Cancel, AppResources.Download);
                        if (!result)
                        {
                            Device.OpenUri(new Uri(_singleEventDetail.Adjunto));
                        }
                    };
                    link.GestureRecognizers.Add(tapGestureRecognizer);
					bodyLayout.Children.Add(link);
                }
            }
            // Convert.ToDateTime parses with the current culture and throws on text it cannot
            // read. The result is stored back as two-digit day, two-digit month and four-digit
            // year, where each slash becomes the culture's date separator.
            if(_singleEventDetail.StartDate != null)
            {
                var date = Convert.ToDateTime(_singleEventDetail.StartDate).ToString("dd/MM/yyyy");
                _singleEventDetail.StartDate = date;
                // The same start date gets a label chosen by kind: due date for homework, date for
                // call sessions and starting date for every other kind.
                if (_singleEvent.Kind == KindActivity.Homework)
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.DueDate, _singleEventDetail.StartDate));
                }
                else if (_singleEvent.Kind == KindActivity.CallSession)
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.Date, _singleEventDetail.StartDate));
                }
                else
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.StartingDate, _singleEventDetail.StartDate));
                }
            }
            if (_singleEventDetail.StartTime != null)
            {
                // Homework shows no start hour because its start date is already shown as the due
                // date. This check reads the reply's Kind, not the list item's.
                if (_singleEventDetail.Kind != KindActivity.Homework)
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.StartingHour, _singleEventDetail.StartTime));
                }
            }
            if(_singleEventDetail.EndDate != null)
            {
                // The end date goes through the same parse and format as the start date.
                var date1 = Convert.ToDateTime(_singleEventDetail.EndDate).ToString("dd/MM/yyyy");
                _singleEventDetail.EndDate = date1;
                headerContentLayout.Children.Add(pairLabel(AppResources.EndingDate, _singleEventDetail.EndDate));
            }
            if (_singleEventDetail.EndTime != null)
            {
                headerContentLayout.Children.Add(pairLabel(AppResources.EndingHour, _singleEventDetail.EndTime));
            }
            // An event without a description shows its rows with no body text.
            if(_singleEventDetail.Description != null)
            {
                bodyLabel.Text = _singleEventDetail.Description;
            }

            // bodyLayout holds the body text and the link and attachment rows added earlier.
            contentLayout.Children.Add(bodyLayout);

            // Swapping in the scroll view is the last step, so the filled layout appears all at
            // once instead of row by row.
            Content = new ScrollView
            {
                Content = mainLayout
            };
        }
        /// <summary>
        /// Accepts only well-formed absolute URIs, and it also guards new Uri in the tap handlers
        /// against receiving a relative string.
        /// </summary>
        public static bool CheckURLValid(string strURL)
        {
            return Uri.IsWellFormedUriString(strURL, UriKind.Absolute);            
        }
        /// <summary>
        /// Follows the same steps as GetData for the id-and-type constructor. The icon, kind title,
        /// colour, kind and title all come from the reply, and the reply also becomes the
        /// BindingContext.
        /// </summary>
        async Task GetDataNotification(string id, string eventTypeId)
        {
            Content = new LoadingContentView();

            var response = await RestService<FeedService, Events>.Instance.GetEvent(Settings.RepresentantID, id, eventTypeId);
            if (response?.Status != System.Net.HttpStatusCode.OK)
            {
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
                return;
            }
            _singleEventDetail = response.Model;
            // The id and type are written onto the reply from the arguments, so Data and the
            // BindingContext carry them.
            _singleEventDetail.Id = id;
            _singleEventDetail.IdEventType = eventTypeId;
            BindingContext = _singleEventDetail;

            modelIcon.Source = _singleEventDetail.Icon;
            Data = _singleEventDetail;

            Title = _singleEventDetail.KindTitle;
            this.headerLayout.BackgroundColor = _singleEventDetail.KindColor;
            if (_singleEventDetail.Kind == KindActivity.CallSession)
            {
                // For call sessions, this replaces the detail's own Title.
                _singleEventDetail.Title = AppResources.MeetingEvent;
                headerContentLayout.Children.Add(pairLabel(AppResources.Contact, _singleEventDetail.Contact));
            }
            if (_singleEventDetail.Kind == KindActivity.Homework)
            {
                headerContentLayout.Children.Add(pairLabel(AppResources.HomeworkSubject, _singleEventDetail.Class));
                if (_singleEventDetail.Vinculo != null && _singleEventDetail.Vinculo != string.Empty && CheckURLValid(_singleEventDetail.Vinculo))
                {
                    var link = pairLinkLabel(AppResources.Link, AppResources.Open);
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += async (object sender, EventArgs e) =>
                    {
                        // Here the accept button shows the Open text, so true means Open was
                        // tapped, which is the reverse of the button order used in GetData.
                        var result = await DisplayAlert("T-BOX", AppResources.OpenLink, AppResources.Open, AppResources.Cancel);
                        if (result)
                        {
                            Device.OpenUri(new Uri(_singleEventDetail.Vinculo));
                        }
                    };
                    link.GestureRecognizers.Add(tapGestureRecognizer);
                    bodyLayout.Children.Add(link);
                }
                if (_singleEventDetail.Adjunto != null && _singleEventDetail.Adjunto != string.Empty && CheckURLValid(_singleEventDetail.Adjunto))
                {
                    var link = pairLinkLabel(AppResources.File, AppResources.Download);
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += async (object sender, EventArgs e) =>
                    {
                        // Accept shows the Download text, so the file opens only when result is
                        // true.
                        var result = await DisplayAlert("T-BOX", AppResources.DownloadFile, AppResources.Download, AppResources.Cancel);
                        if (result)
                        {
                            Device.OpenUri(new Uri(_singleEventDetail.Adjunto));
                        }
                    };
                    link.GestureRecognizers.Add(tapGestureRecognizer);
                    bodyLayout.Children.Add(link);
                }
            }
            if (_singleEventDetail.StartDate != null)
            {
                // The date is parsed and reformatted just as in GetData.
                var date = Convert.ToDateTime(_singleEventDetail.StartDate).ToString("dd/MM/yyyy");
                _singleEventDetail.StartDate = date;
                if (_singleEventDetail.Kind == KindActivity.Homework)
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.DueDate, _singleEventDetail.StartDate));
                }
                else if (_singleEventDetail.Kind == KindActivity.CallSession)
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.Date, _singleEventDetail.StartDate));
                }
                else
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.StartingDate, _singleEventDetail.StartDate));
                }
            }
            if (_singleEventDetail.StartTime != null)
            {
                if (_singleEventDetail.Kind != KindActivity.Homework)
                {
                    headerContentLayout.Children.Add(pairLabel(AppResources.StartingHour, _singleEventDetail.StartTime));
                }
            }
            if (_singleEventDetail.EndDate != null)
            {
                var date1 = Convert.ToDateTime(_singleEventDetail.EndDate).ToString("dd/MM/yyyy");
                _singleEventDetail.EndDate = date1;
                headerContentLayout.Children.Add(pairLabel(AppResources.EndingDate, _singleEventDetail.EndDate));
            }
            if (_singleEventDetail.EndTime != null)
            {
                headerContentLayout.Children.Add(pairLabel(AppResources.EndingHour, _singleEventDetail.EndTime));
            }
            if (_singleEventDetail.Description != null)
            {
                bodyLabel.Text = _singleEventDetail.Description;
            }

            // bodyLayout is placed under the key/value rows, carrying the description and any link
            // or file rows.
            contentLayout.Children.Add(bodyLayout);

            Content = new ScrollView
            {
                Content = mainLayout
            };
        }
        /// <summary>
        /// Calls CancelRequests on the static Factory of this RestService pairing, which is reached
        /// through the type and not through this page instance, and then runs the base handling.
        /// </summary>
        protected override void OnDisappearing()
        {
            RestService<FeedService, Events>.Factory.CancelRequests();
            base.OnDisappearing();
        }
    }
}
