/*
 * Shows one chat thread between the representative and a contact, loads its messages a page at a
 * time, and sends new ones. Construction starts LoadListData. When no conversation id was given,
 * it first scans every page of the conversation list for the contact. PopulateDataAsync then loads
 * page 0, and the list scrolls to its end. The header button raises myOffset to fetch older pages,
 * which go above the shown messages. BindingContext is shared state that must hold a Conversation
 * before PopulateDataAsync reads it. A sent message is shown locally first and removed again if
 * the server refuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Plugin.Connectivity;
using Garledor.UI.Pages;
using Garledor.Core.Services;
using Garledor.Core.Models;
using Garledor.UI.Controls;
using NORRERA.App.Models;
using NORRERA.App.Cells;
using NORRERA.App.Services;
using NORRERA.App.Helpers;
using NORRERA.Config;
using Newtonsoft.Json;

namespace NORRERA.App.Pages
{
    public class MessagePage : BasePage
    {
        /// <summary>
        /// This is the conversation found on the server, or the passed-in model when it already has
        /// an id. Its Id decides whether TapSend_Tapped sends to an existing conversation or
        /// creates a new one.
        /// </summary>
        Conversation CurrentConversation;
        Conversation _model;
        Message LastMessage;
        /// <summary>
        /// This is the oldest message loaded so far. PopulateDataAsync scrolls back to it after
        /// putting an older page above it.
        /// </summary>
        Message FirstMessage;
        bool IsLoaded;
        /// <summary>
        /// This is the index of the message page last requested. It starts at 0, rises by one per
        /// header tap, and drops back by one when that page fails.
        /// </summary>
        int myOffset;
        /// <summary>
        /// This is the Offset the server returned with the latest message page. It is compared with
        /// myOffset to decide when no older page is left.
        /// </summary>
        int Offset;
        /// <summary>
        /// LoadConversations sets this when no conversation with the contact exists yet. It keeps
        /// PopulateDataAsync from showing a load error for a chat that has no history.
        /// </summary>
        bool isNewMessage;
        /// <summary>
        /// This is true while the editor holds the placeholder from a fresh start, so the next
        /// focus clears the editor.
        /// </summary>
        bool _isFirstFocus = true;

        CustomEditor _messageEntry;
        Image _sendImage;
        StackLayout mainLayout;
        Button refreshButton;
        ListView dataListView;
        ObservableCollection<Message> data;
        StackLayout headerLayout;
        ActivityIndicator indicator;
        Label titleLabel;

        public MessagePage(Conversation model)
        {
            this.data = new ObservableCollection<Message>();
            this.dataListView.ItemsSource = this.data;

            CurrentConversation = new Conversation();

            _model = model;

            // Constructors can't await, so the load is started and left running, with the page
            // showing a loading view until it ends.
            LoadListData().ConfigureAwait(false);
        }

        public MessagePage(string id, string idCuenta, Conversation model)
        {
            this.data = new ObservableCollection<Message>();
            this.dataListView.ItemsSource = this.data;

            CurrentConversation = new Conversation();
            
            _model = model;
            // The given id and contact overwrite the model's, so with a non-null id LoadListData
            // binds the model directly.
            _model.Id = id;
            _model.IdContact = idCuenta;

            LoadListData().ConfigureAwait(false);
        }

        protected async Task LoadListData()
        {
            // When offline, the page shows a retry view whose action reruns this whole load.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Action<object> retry = async (e) =>
                {
                    await LoadListData();
                };

                Content = new NoDataView(retry);
                return;
            }

            Content = new LoadingContentView();

            // With no conversation id, the contact's existing conversation is looked up so its
            // history can be shown; otherwise the model is bound as is.
            if (_model.Id == null)
            {
                await LoadConversations(_model);
            }
            else
            {
                CurrentConversation = _model;
                BindingContext = CurrentConversation;
            }

            // Both branches above set BindingContext, which PopulateDataAsync reads.
            await PopulateDataAsync();
            await ScrollToLast();

            Content = mainLayout;
        }

        async Task LoadConversations(Conversation model)
        {
            int paginationMyOffset = 0;

            int paginationOffset;

            do
            {
                // Conversation list pages are requested from 0 up to and including the Offset
                // reported by the latest page, so with Offset 2 pages 0, 1 and 2 are fetched.
                // Every item of every page is checked, so the last match wins.
                var response = await RestService<MessagingService, Conversation>.Instance.GetConversations(Settings.RepresentantID, paginationMyOffset);
                // A failed page ends the search; the chat's own load then shows the error.
                if (response?.Status != System.Net.HttpStatusCode.OK)
                    break;
                paginationOffset = response.Model.Offset;

                foreach (var item in response.Model.CurrentList)
                {
                    if (model.IdContact == item.IdContact)
                    {
                        CurrentConversation = item;
                    }
                }
                // True while no page so far holds the contact, so it ends true only when none does.
                isNewMessage = CurrentConversation.IdContact != model.IdContact;
                paginationMyOffset++;
            } while (paginationMyOffset <= paginationOffset);

            // A non-null Name tells a found conversation from the empty one made in the
            // constructor. Without a match, the passed-in model is bound so the title still has a
            // source.
            if (CurrentConversation.Name != null)
            {
                BindingContext = CurrentConversation;
            }
            else
            {
                BindingContext = _model;
            }
        }

        void MessageEntry_Focused(object sender, FocusEventArgs e)
        {
            // The placeholder is real editor text, so it is removed before the user types.
            if (_messageEntry.Text == AppResources.WriteMessage)
            {
                _messageEntry.Text = string.Empty;
            }

            // On the first focus after the placeholder was set, any text is cleared.
            // MessageEntry_Unfocused raises the flag again when the editor is left empty.
            if (_isFirstFocus)
            {
                _isFirstFocus = false;
                ((Editor)sender).Text = string.Empty;
            }
        }

        /// <summary>
        /// Ignores empty text and the placeholder text. The message is shown locally right away,
        /// and taken out again, with the error shown, when the send fails.
        /// </summary>
        async void TapSend_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_messageEntry.Text) || _messageEntry.Text == AppResources.WriteMessage)
                return;

            // The time uses day/month/year and a 12-hour clock with AM/PM. It is written in the
            // invariant culture, so the separators and AM/PM markers don't follow the device
            // locale.
            var message = new Message
            {
                Time = DateTime.Now.ToString("dd'/'MM'/'yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture),
                Content = _messageEntry.Text,
                Propio = true
            };

            this.data.Add(message);
            this.dataListView.ScrollTo(message, ScrollToPosition.End, false);

            Task<GenericResponse<Dictionary<string, string>>> sending = null;
            // The request is started here and reads the editor text before it is cleared below; it
            // is only awaited after the editor is reset.
            if (CurrentConversation.Id != null)
            {
                sending = RestService<MessagingService, Conversation>.Instance.SendMessage(CurrentConversation.Id, _messageEntry.Text);
            }
            else if (CurrentConversation.Id == null)
            {
                // With no conversation id yet, the first message creates a conversation with the
                // contact.
                sending = RestService<MessagingService, Conversation>.Instance.CreateConversation(Settings.RepresentantID, _model.IdContact, _messageEntry.Text);
            }

            _messageEntry.Text = string.Empty;
            _messageEntry.Text = AppResources.WriteMessage;
            _messageEntry.Unfocus();

            var sent = await sending;
            if (sent?.Status != System.Net.HttpStatusCode.OK)
            {
                this.data.Remove(message);
                await DisplayAlert(AppConfig.ApplicationName, sent.ErrorMessage(), AppResources.Close);
            }
        }

        void MessageEntry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (Editor)sender;
            // An editor left empty gets the placeholder back, and the first-focus flag is reset
            // for the next focus.
            if (entry.Text == string.Empty)
            {
                entry.Text = AppResources.WriteMessage;
                _isFirstFocus = true;
            }
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = (ListView)sender;
            // Clearing the selection keeps rows from staying highlighted and lets the same row
            // raise ItemSelected again.
            listView.SelectedItem = null;
        }

        protected override string ScreenName
        {
            get { return Title; }
        }

        protected async Task ScrollToLast()
        {
            // ItemsSource is untyped, so it is cast before counting; an empty list is not
            // scrolled.
            if (this.dataListView.ItemsSource.Cast<object>().ToList().Count > 0)
            {
                var lastObject = this.dataListView.ItemsSource.Cast<object>().LastOrDefault();
                this.dataListView.ScrollTo(lastObject, ScrollToPosition.End, true);
            }
        }

        /// <summary>
        /// Page 0 fills the list in server order. Later pages are inserted at index 0 from their
        /// newest message back, so the oldest ends up first, and the view stays on the message that
        /// was previously first.
        /// </summary>
        private async Task PopulateDataAsync()
        {
            // This relies on BindingContext already holding a Conversation, and its name becomes
            // both the page title and the header label.
            var model = BindingContext as Conversation;
            Title = model.Name;
            titleLabel.Text = model.Name;

            // myOffset picks the page: 0 on the first load, and higher numbers for older pages
            // requested from the header button.
            var response = await RestService<MessagingService, Conversation>.Instance.GetConversation(Settings.RepresentantID, model.Id, myOffset);

            if (response?.Model != null && response.Status == System.Net.HttpStatusCode.OK && response.Model.CurrentList != null)
            {
                Offset = response.Model.Offset;
                if (myOffset == 0)
                {
                    LastMessage = response.Model.CurrentList.Last();
                    FirstMessage = response.Model.CurrentList.First();

                    foreach (var item in response.Model.CurrentList)
                    {
                        this.data.Add(item);
                    }
                }
                else
                {
                    // temp holds the previously oldest message so the view can return to it. For
                    // example, with [D, E] shown and the page [A, B, C], inserting C, B, A at
                    // index 0 gives [A, B, C, D, E], and the view is placed at D.
                    var temp = FirstMessage;
                    LastMessage = FirstMessage;
                    FirstMessage = response.Model.CurrentList.First();

                    // The page comes oldest first, so it is inserted from its newest message back.
                    foreach (var item in Enumerable.Reverse(response.Model.CurrentList))
                    {
                        this.data.Insert(0, item);
                    }
                    dataListView.ScrollTo(temp, ScrollToPosition.Start, false);
                }
            }
            else if(!isNewMessage)
            {
                // An older page that failed is asked for again on the next tap.
                if (myOffset > 0)
                    myOffset--;
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
            }

            // The load button is removed once the page just loaded is the last one the server
            // counts, or when it reports none. With Offset 3, that happens after page 2. This
            // check also runs after a failure, using the previous Offset.
            if (myOffset == Offset - 1 || Offset == 0)
            {
                dataListView.Header = null;
            }
        }

        protected override void OnDisappearing()
        {
            // Requests still pending on the messaging service are cancelled once the page leaves
            // view.
            RestService<MessagingService, Conversation>.Factory.CancelRequests();
            base.OnDisappearing();
        }

        void TapGestureCloseModal_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        async void RefreshButton_Clicked(object sender, EventArgs e)
        {
            // Nothing is requested once myOffset has reached Offset.
            if (myOffset == Offset)
                return;
            myOffset++;
            // The button is hidden and disabled while the page loads, so it can't be tapped twice.
            EnableIndicator(true);
            await PopulateDataAsync();
            EnableIndicator(false);
        }

        protected override void InitializePhoneUI()
        {
            var bottomBackButton = new Image
            {
                Source = "ic_atras.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = AppConfig.PrimaryColor,
            };

            titleLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };

            // On iOS the title is centred instead of left-aligned.
            if (Device.RuntimePlatform == Device.iOS)
            {
                titleLabel.HorizontalTextAlignment = TextAlignment.Center;
                titleLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            }

            var TapGestureCloseModal = new TapGestureRecognizer();
            TapGestureCloseModal.Tapped += TapGestureCloseModal_Tapped;
            bottomBackButton.GestureRecognizers.Add(TapGestureCloseModal);

            indicator = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false,
                Color = AppConfig.AccentColor,
            };

            refreshButton = new Button()
            {
                BackgroundColor = AppConfig.SecondaryColor,
                Text = AppResources.LoadData,
                TextColor = Color.White
            };

            headerLayout = new StackLayout
            {
                Padding = new Thickness(20, 10, 20, 0),
                Children =
                {
                    refreshButton,
                    indicator
                },
            };
            BackgroundColor = Color.White;

            mainLayout = new StackLayout
            {
                Spacing = 0,
            };

            refreshButton.Clicked += RefreshButton_Clicked;

            // The button sits in the list's own header, so it stays above the oldest message and
            // scrolls with the list.
            dataListView = new ListView
            {
                Header = headerLayout,
                ItemTemplate = new MessengerDataTemplate(),
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                IsPullToRefreshEnabled = false,
            };

            dataListView.ItemSelected += OnItemSelected;

            mainLayout.Children.Add(dataListView);

            // The editor starts with the placeholder as its text, and the focus handlers add and
            // remove it.
            _messageEntry = new CustomEditor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 60,
                BackgroundColor = Color.FromHex("#EFEFEF"),
                Keyboard = Keyboard.Chat,
                Text = AppResources.WriteMessage
            };
            _messageEntry.Focused += MessageEntry_Focused;
            _messageEntry.Unfocused += MessageEntry_Unfocused;

            _sendImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                Source = "ic_enviar_verde.png",
            };

            var sendTapGestureRecognizer = new TapGestureRecognizer();
            sendTapGestureRecognizer.Tapped += TapSend_Tapped;
            _sendImage.GestureRecognizers.Add(sendTapGestureRecognizer);

            StackLayout messageLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex("#EFEFEF"),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(10, 5),
                Children =
                {
                    _messageEntry,
                    _sendImage
                }
            };

            mainLayout.Children.Add(messageLayout);
        }

        protected override void InitializeTabletUI()
        {
            // Tablets use the phone layout unchanged.
            InitializePhoneUI();
        }

        void EnableIndicator(bool status)
        {
            refreshButton.IsEnabled = !status;
            refreshButton.IsVisible = !status;
            indicator.IsVisible = status;
            indicator.IsRunning = status;
        }
    }
}
