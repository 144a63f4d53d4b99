/*
 * Builds the main page's three poster rows from hard-coded title and poster address arrays plus a
 * remotely fetched JSON list, and handles navigation, sign-out and genre tabs. Each time the page
 * appears, OnAppearing calls CombinedTitlesAndPosters to look up details for the hard-coded
 * titles, then adds those fetched items whose show title is on a fixed list. It shuffles the
 * combined list, clears the three collections and lets PopulateShows route each item by its path
 * string into one of them. The collections reach the views because the page is set as its own
 * BindingContext. A poster button click rebuilds the hard-coded list to find its item by poster
 * address, while selecting a row item opens DetailsPage with that item directly.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalbeLia.Views;

namespace TalbeLia
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Each row holds ShowData copies made by PopulateShows; being ObservableCollections, they
        /// notify the bound views when OnAppearing clears and refills them.
        /// </summary>
        public ObservableCollection<ShowData> RecentlyAiredShows { get; } = new ObservableCollection<ShowData>();
        public ObservableCollection<ShowData> NewReleaseShows { get; } = new ObservableCollection<ShowData>();
        public ObservableCollection<ShowData> ActionMovies { get; } = new ObservableCollection<ShowData>();

        /// <summary>
        /// This value is copied into each ShowData when it is built, so changing it later does not
        /// update items already in the rows.
        /// </summary>
        public bool IsOffline { get; set; }

        /// <summary>
        /// Each cell holds one image button whose Source is bound to the whole item (path "."), so
        /// the item itself must be usable as an image source, such as an address string. The button
        /// is 200 units tall on a dark grey background and sits in a StackLayout inside a ViewCell.
        /// </summary>
        private static DataTemplate CreatePosterTemplate()
        {
            return new DataTemplate(() =>
            {
                var posterButton = new ImageButton
                {
                    HeightRequest = 200,
                    BackgroundColor = Color.FromArgb("#313131"),
                };
                posterButton.SetBinding(ImageButton.SourceProperty, ".");

                var layout = new StackLayout();
                layout.Children.Add(posterButton);

                return new ViewCell { View = layout };
            });
        }

        /// <summary>
        /// Downloads the response body as one string. Any network or HTTP error is thrown to the
        /// caller, where the catch in OnAppearing turns it into the connection warning.
        /// </summary>
        private async Task<string> FetchJsonAsync()
        {
            using WebClient client = new WebClient();
            string json = await client.DownloadStringTaskAsync(@"https://api.github.com/repos/example-user/Project-Sample/contents/TalbeLia/Resources/showdata.json");
            return json;
        }

        private List<ShowData> ParseJson(string json)
        {
            // The response is a JSON object whose content field holds the real data as Base64
            // text. That text is decoded to bytes and read as UTF-8, and only then deserialized
            // into the ShowData list. Base64 decoding skips whitespace such as embedded line
            // breaks, but a missing content field or invalid Base64 throws.
            var jsonObj = JObject.Parse(json);
            var content = (string)jsonObj["content"];
            var decodedContent = Convert.FromBase64String(content);
            var decodedString = System.Text.Encoding.UTF8.GetString(decodedContent);
            return JsonConvert.DeserializeObject<List<ShowData>>(decodedString);
        }

        string showid;

        //show titles
        string[] recentlytitle = new string[] {@"https://www.imdb.com/title/tt20608100/",@"https://www.imdb.com/title/tt12741590/",
     @"https://www.imdb.com/title/tt25067120/",@"https://www.imdb.com/title/tt21058160/",@"https://www.imdb.com/title/tt13315298/",@"https://www.imdb.com/title/tt27971050/",@"https://www.imdb.com/title/tt13727096/",
     @"https://www.imdb.com/title/tt13507134/",@"https://www.imdb.com/title/tt22253690/",@"https://www.imdb.com/title/tt14485050/",@"https://www.imdb.com/title/tt7371688/"};
        /// <summary>
        /// Each title array is paired by index with the poster array of the same row, so the title
        /// at position i gets the poster at position i. Every title must end with a slash and start
        /// with the same 27-character prefix, because CombinedTitlesAndPosters cuts both off to get
        /// the show id.
        /// </summary>
        string[] newreleaseTitle = new string[] { @"https://www.imdb.com/title/tt31316980/", @"https://www.imdb.com/title/tt15920596/", @"https://www.imdb.com/title/tt26214576/", @"https://www.imdb.com/title/tt31249508/", @"https://www.imdb.com/title/tt27760158/", @"https://www.imdb.com/title/tt28237484/", @"https://www.imdb.com/title/tt18804826/", @"https://www.imdb.com/title/tt31149102/", @"https://www.imdb.com/title/tt30176542/", @"https://www.imdb.com/title/tt30273496/" };
        string[] actionTitle = new string[] { @"https://www.imdb.com/title/tt27962792/", @"https://www.imdb.com/title/tt26985312/", @"https://www.imdb.com/title/tt27526231/", @"https://www.imdb.com/title/tt26059534/", @"https://www.imdb.com/title/tt24627962/", @"https://www.imdb.com/title/tt18596794/", @"https://www.imdb.com/title/tt10870568/", @"https://www.imdb.com/title/tt31701422/", @"https://www.imdb.com/title/tt30321758/", @"https://www.imdb.com/title/tt26436329/", @"https://www.imdb.com/title/tt30556672/", @"https://www.imdb.com/title/tt28971396/" };

        //show posters
        string[] recentlyposter = new string[] { @"https://st.depositphotos.com/1033677/1272/v/450/depositphotos_12724291-stock-illustration-silver-picture-frame-isolated-on.jpg", @"https://images-na.ssl-images-amazon.com/images/I/41R-dKj7uUL.jpg" ,
        @"https://www.muhlenberg.edu/media/contentassets/images/resources/vpaa/registrar/printing-web-graphics/stock_1200x600.jpg",
        @"https://i.ytimg.com/vi/_mNwL-P0M00/maxresdefault.jpg",@"https://i.ytimg.com/vi/TFnLaMr5N40/maxresdefault.jpg",
        @"https://assets.vogue.com/photos/5957444738560554c21b600b/1:1/w_2112,h_2112,c_limit/Bowie-OTD-TNY-6.jpg",@"https://i.ytimg.com/vi/eyw9MQCJ7sI/maxresdefault.jpg",
        @"https://www.mgm-home.co.uk/RobinHood2Disc/Packaging/RH-Full-Iamge.jpg",@"https://i.ytimg.com/vi/iQ7iylwzXiE/maxresdefault.jpg",@"https://cdn.mos.cms.futurecdn.net/fT5387pBM9KrreEe8cfZki-970-80.jpg.webp"
        };
        /// <summary>
        /// Poster addresses double as lookup keys, because ImageButton_Clicked finds an item by its
        /// poster address. When an address repeats, as the three identical entries at the end of
        /// this array do, the first match in list order wins.
        /// </summary>
        string[] newreleasePoster = new string[] { @"https://res.cloudinary.com/tredence/image/fetch/w_480,h_720,c_limit/https://www.lesMillsbodyblast.com/wp-content/uploads/2014/12/Rubix-Blog-Video-Embed.jpg", @"https://www.shutterstock.com/image-illustration/steps-corn-medicine-300nw-711416305.jpg", @"https://www.motortrend.com/uploads/2024/09/S2324-AD27NY00136-hd.jpg", @"https://i0.wp.com/www.filmstories.co.uk/uploads/2009/08/Black_mirror.jpg", @"https://notimg.com/media/image/202305/01/v1_20230501173211_delivery_picture_dab2e4920c4bac8b6c4b97d5f94f655f.png", @"https://img.quizly.co/NTIyMDQ0NDE/image_1_1.jpeg", @"https://media.tenor.com/Y4DiJqTdUqQAAAAM/henry-cavill.gif", @"https://picsum.photos/400", @"https://picsum.photos/400", @"https://picsum.photos/400" };

        /// <summary>
        /// Only the first twelve of these entries are read, one for each actionTitle entry.
        /// </summary>
        string[] actionPoster = new string[] { @"https://i.ytimg.com/vi/HEtGGRbv0yM/hq720.jpg?sqp=-oaymwE7CK4FEIIDSFryq4qpAy0IARUAAAAAGAElAADIQj0AgKJD8AEB-AH-CYAC0AWKAgwIABABGD8gSCh_MA8=&rs=AOn4CLAfz2-0HUn4Eos_dFfw5TOAdCkO2A", @"https://static.wikia.nocookie.net/thecdrama/images/2/25/Blooming_in_Your_Spring_Poster.jpg/revision/latest?cb=20240621035335",  @"https://preview.redd.it/destined-with-you-c-drama-review-v0-63miv0cz59bd1.png?width=1080&crop=smart&auto=webp&s=4df32be0272d49cb107db47ca4cd54044fd6a84e",
            @"https://picsum.photos/540",@"https://picsum.photos/541",@"https://picsum.photos/536", @"https://picsum.photos/548", @"https://i0.wp.com/flameboyante.com/wp-content/uploads/2019/11/A496C3E0-1F53-419C-95E6-3D3817B9BF7D.jpeg?fit=542%2C600&ssl=1",
        @"https://bimilog.com/cdn/shop/products/original_27cd40f6-4221-47da-aa9e-7e352977716d.jpg?v=1532454461",
        @"https://media.tenor.com/FgbB3-ZNWaIAAAAM/camp-pampanga.gif", @"https://images.indianexpress.com/2024/06/Background-1.jpg", @"https://hips.hearstapps.com/hmg-prod/images/si1-1660340731.jpg", @"https://m.media-amazon.com/images/M/MV5BM2VhMmQzOGYtNTMxNS00NzlhLTkzM2UtOWVmOWNmN2M5MmYzXkEyXkFqcGdeQXVyMTQ0MzM4NTc@._V1_QL75_UX1000_CR0,73,1000,561_.jpg",
        @"https://picsum.photos/582",@"https://image.tmdb.org/t/p/w600_and_h900_bestv2/aJQmjF3sZg35y6wn4bsDRKajJjN.jpg"};

        /// <summary>
        /// Turns each hard-coded title into a ShowData by looking up its details with the two Show
        /// helpers, tagging it with its row name and pairing it with the poster at the same index.
        /// The three loops run in row order, so the list holds recently aired items, then new
        /// releases, then action items. It is called from OnAppearing and again on every poster
        /// button click, so each call repeats all the lookups.
        /// </summary>
        private List<ShowData> CombinedTitlesAndPosters()
        {
            // Combine the titles and posters
            var combinedData = new List<ShowData>();

            // Recently News
            for (int i = 0; i < recentlytitle.Length; i++)
            {
                string title = recentlytitle[i];
                // Worked example: for the first recently aired title, dropping the final slash and
                // then the first 27 characters leaves tt20608100. A title shorter than 28
                // characters throws here, outside the try, and ends the whole method.
                string sliceTitle = title.Substring(0, title.Length - 1);
                // showid is a page field that each loop overwrites, so it only holds the id for
                // the current iteration.
                showid = sliceTitle.Substring(27);
                // Any exception from the lookups or from building the item is written to the
                // console and that title is left out, so one failing title does not stop the rest.
                try
                {
                    var (poster, info, Episode, Status, toptitle, backposter) = Show.GetPosterBanner.GetPoster.Get(title);
                    var infosettings = Show.GetInfo.GetInfoMain.Get(info, showid, Episode, Status);
                    // The row name stored in path is what PopulateShows later switches on, so it
                    // must match the case labels exactly.
                    combinedData.Add(new ShowData
                    {
                        title = title,
                        image = recentlyposter[i],
                        path = "Recently Episodes",
                        showtitle = toptitle,
                        posterbanner = backposter,
                        Info = infosettings,
                        IsOffline = IsOffline,
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

            }

            // NewReleaseTitle
            for (int i = 0; i < newreleaseTitle.Length; i++)
            {
                string title = newreleaseTitle[i];
                string sliceTitle = title.Substring(0, title.Length - 1);
                showid = sliceTitle.Substring(27);

                try
                {
                    var (poster, info, Episode, Status, toptitle, backposter) = Show.GetPosterBanner.GetPoster.Get(title);
                    var infosettings = Show.GetInfo.GetInfoMain.Get(info, showid, Episode, Status);
                    // Items here are tagged New Release, the label that PopulateShows sends to
                    // NewReleaseShows.
                    combinedData.Add(new ShowData
                    {
                        title = title,
                        image = newreleasePoster[i],
                        path = "New Release",
                        showtitle = toptitle,
                        posterbanner = backposter,
                        Info = infosettings,
                        IsOffline = IsOffline,
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }


            //Action movies
            for (int i = 0; i < actionTitle.Length; i++)
            {
                string title = actionTitle[i];
                string sliceTitle = title.Substring(0, title.Length - 1);
                showid = sliceTitle.Substring(27);

                try
                {
                    var (poster, info, Episode, Status, toptitle, backposter) = Show.GetPosterBanner.GetPoster.Get(title);
                    var infosettings = Show.GetInfo.GetInfoMain.Get(info, showid, Episode, Status);
                    // Items here are tagged Action Movies, the label that PopulateShows sends to
                    // ActionMovies.
                    combinedData.Add(new ShowData
                    {
                        title = title,
                        image = actionPoster[i],
                        path = "Action Movies",
                        showtitle = toptitle,
                        posterbanner = backposter,
                        Info = infosettings,
                        IsOffline = IsOffline,
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            // The list may hold fewer items than the three title arrays together, since failing
            // titles are skipped.
            return combinedData;
        }

        /// <summary>
        /// OrderBy computes each item's random key once and then sorts by those keys, which gives a
        /// random order. A new list is returned and the input is left as it was.
        /// </summary>
        private static List<ShowData> ShuffleList(List<ShowData> shows)
        {
            return shows.OrderBy(show => Random.Shared.Next()).ToList();
        }


        /// <summary>
        /// Items are added in the order given, so the shuffled order becomes each row's order. An
        /// item whose path matches none of the three labels, including a null path, is dropped
        /// without notice.
        /// </summary>
        private void PopulateShows(List<ShowData> shows)
        {
            foreach (var show in shows)
            {
                switch (show.path)
                {
                    case "Recently Episodes":
                        RecentlyAirShows(show);
                        break;
                    case "New Release":
                        NewReleaseAirShows(show);
                        break;
                    case "Action Movies":
                        ActionAirShows(show);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds a copy rather than the item itself, and the copy takes the page's current IsOffline
        /// instead of the item's own value; the two methods below work the same way.
        /// </summary>
        private void RecentlyAirShows(ShowData data)
        {
            RecentlyAiredShows.Add(new ShowData
            {
                title = data.title,
                image = data.image,
                path = data.path,
                showtitle = data.showtitle,
                posterbanner = data.posterbanner,
                Info = data.Info,
                IsOffline = IsOffline,
            });
        }
        private void NewReleaseAirShows(ShowData data)
        {
            NewReleaseShows.Add(new ShowData
            {
                title = data.title,
                image = data.image,
                path = data.path,
                showtitle = data.showtitle,
                posterbanner = data.posterbanner,
                Info = data.Info,
                IsOffline = IsOffline,
            });
        }
        private void ActionAirShows(ShowData data)
        {
            ActionMovies.Add(new ShowData
            {
                title = data.title,
                image = data.image,
                path = data.path,
                showtitle = data.showtitle,
                posterbanner = data.posterbanner,
                Info = data.Info,
                IsOffline = IsOffline,
            });
        }

        /// <summary>
        /// Filled from preferences in OnAppearing and used for the avatar address and the displayed
        /// name.
        /// </summary>
        public string firstname, lastname;
        /// <summary>
        /// Because this is async void, the try/catch below is the only handler for its failures.
        /// Order matters here: the hard-coded list is built first, then the fetch and parse run. If
        /// any of these throws, control skips the clearing and refilling, so the rows keep what
        /// they held before and only the warning is shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {


                // Only Android and iOS are forced to the dark theme; other platforms keep their
                // current theme.
                if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    TalbeLia.App.Current.UserAppTheme = AppTheme.Dark;
                }
                else if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                {
                    TalbeLia.App.Current.UserAppTheme = AppTheme.Dark;
                }

                var data = CombinedTitlesAndPosters();

                // A network or parse failure here jumps to the catch, leaving the rows as they
                // were.
                var json = await FetchJsonAsync();
                var shows = ParseJson(json);
                foreach (var item in shows)
                {
                    // Only fetched items whose show title equals one of these exact names are kept;
                    // their path then picks the row. Matching is case-sensitive and needs the exact
                    // punctuation.
                    if (item.showtitle == "First Lady" || item.showtitle == "Marry Me, Juliet" || item.showtitle == "You're On My Register" ||
                        item.showtitle == "Once Upon A Star" || item.showtitle == "Trillion Dollar Heir" || item.showtitle == "My Benefactor: Sugar Series" ||
                        item.showtitle == "Glory Days" || item.showtitle == "A Grander Vision"|| item.showtitle == "Little Women" || item.showtitle == "Checkmate")
                    {
                        data.Add(item);
                    }
                }
                // Shuffling the merged list gives each row a different order on every appearance.
                var shuffle = ShuffleList(data);

                // The rows are filled again each time the page appears, so last time's items are
                // removed first.
                RecentlyAiredShows.Clear();
                NewReleaseShows.Clear();
                ActionMovies.Clear();
                PopulateShows(shuffle);
                // Setting the page as its own binding context exposes the three collections to the
                // bound views.
                BindingContext = this;

                // Color.FromArgb reads both stored strings as hex colour text, so whatever was
                // saved under these keys sets the sign-out button's look.
                string bgcolor = Preferences.Default.Get("bgcolor", default(string));
                string textcolor = Preferences.Default.Get("textcolor", default(string));
                signout_button.BackgroundColor = Color.FromArgb(bgcolor);
                signout_button.BorderColor = Color.FromArgb(textcolor);
                signout_button.TextColor = Colors.White;

                firstname = Preferences.Default.Get("firstname", default(string));
                lastname = Preferences.Default.Get("lastname", default(string));
                // First and last names are joined with no separator to form the avatar address,
                // while the displayed name puts a space between them.
                image1.Source = $@"https://dummyjson.com/icon/{firstname}{lastname}/128";
                name.Text = $"{firstname} {lastname}";

                // Clearing the selection lets the same poster be chosen again after returning from
                // DetailsPage. The SelectionChanged this fires carries no ShowData, so the
                // handlers' pattern check skips navigation, and the indicator they show is hidden.
                RecentlyAiredShowsItem.SelectedItem = null;
                NewReleaseShowsItem.SelectedItem = null;
                ActionMoviesItem.SelectedItem = null;
                // On success the loading indicator and the loaded view are hidden and the content
                // is shown. The catch sets the same three flags, so a failure also ends the
                // loading state.
                loading.IsVisible = false;

                loaded.IsVisible = false;
                content.IsVisible = true;
            }
            catch (Exception ex)
            {
                loaded.IsVisible = false;
                loading.IsVisible = false;
                content.IsVisible = true;
                await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel");
            }
        }

        /// <summary>
        /// Finds the clicked poster's item by matching its image address against a freshly built
        /// hard-coded list. Items that came only from the fetched JSON cannot be opened this way,
        /// and with repeated addresses the first match in list order is opened. If nothing matches,
        /// no page is pushed and the indicator is simply hidden again.
        /// </summary>
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            loading.IsVisible = true;
            ImageButton imageButton = (ImageButton)sender;

            // Ensure the sender is an ImageButton
            if (imageButton == null)
                return;

            // Navigate to DetailsPage
            if (Navigation != null)
            {
                // The button shows the item's poster, so its address picks the item.
                var poster = ((UriImageSource)imageButton.Source).Uri.OriginalString;

                // This repeats every detail lookup of CombinedTitlesAndPosters on each click
                // before navigating.
                var data = CombinedTitlesAndPosters();
                foreach (var item in data)
                {
                    if (item.image == poster)
                    {
                        // The push is awaited before the break, so the loading indicator below is
                        // hidden only once the details page has been pushed.
                        await Navigation.PushAsync(new DetailsPage(item));
                        break;
                    }
                }   

                // Hide loading indicator after navigation is complete
                loading.IsVisible = false;
            }
        }


        /// <summary>
        /// Both branches ask for confirmation and, on Yes, clear settings and return to the root
        /// page; only the prompt text depends on connectivity.
        /// </summary>
        private async void signout_OnClicked(object sender, EventArgs e)
        {
            bool isConnected = Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
            if (isConnected)
            {
                bool answer = await DisplayAlert("Sign Out", "Are you sure you want to sign out? ", "Yes", "No");
                if (answer)
                {
                    RemoveSettings();
                    await Navigation.PopToRootAsync();
                }
            }
            else
            {
                bool logoffOffline = await DisplayAlert("No Internet Connection", "Do you logoff while your offline?", "Yes", "No");
                if (logoffOffline)
                {
                    RemoveSettings();
                    await Navigation.PopToRootAsync();
                }
            }

        }

        /// <summary>
        /// Connectivity is checked again here, separately from the caller, so the state at this
        /// moment decides how much is cleared. When online, every stored profile value is blanked
        /// and the date of birth is reset to today's date. When offline, only the logged and
        /// isoffine flags are set to false and the rest of the profile stays stored.
        /// </summary>
        private void RemoveSettings()
        {
            bool isConnected = Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
            if (isConnected)
            {
                Preferences.Default.Set("logged", false);
                Preferences.Default.Set("isoffine", false);
                Preferences.Default.Set("firstname", "");
                Preferences.Default.Set("lastname", "");
                Preferences.Default.Set("contactnum", "");
                Preferences.Default.Set("dob", DateTime.Now.Date);
                Preferences.Default.Set("day", "");
                Preferences.Default.Set("month", "");
                Preferences.Default.Set("year", "");
                Preferences.Default.Set("indexgender", "");
                Preferences.Default.Set("indexlocation", "");
                Preferences.Default.Set("username", "");
                Preferences.Default.Set("password", "");
                Preferences.Default.Set("email", "");
                Preferences.Default.Set("userid", "");
                Preferences.Default.Set("code", "");
            }
            else
            {
                Preferences.Default.Set("isoffine", false);
                Preferences.Default.Set("logged", false);
            }    
        }

        /// <summary>
        /// PopAsync is started without being awaited.
        /// </summary>
        private void BackTapped(object sender, EventArgs e) =>  Navigation.PopAsync();
        
        private async void Setting_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }

        /// <summary>
        /// Opens DetailsPage only while the content view is showing and the current selection is a
        /// ShowData. The loading indicator is shown first in every case, and the push is not
        /// awaited.
        /// </summary>
        private void ItemRecently_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            loading.IsVisible = true;
            if (content.IsVisible == true)
            {
                if (RecentlyAiredShowsItem.SelectedItem is ShowData item)
                {
                    Navigation.PushAsync(new DetailsPage(item));
                }

            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Follows the same rules as the recently aired handler, applied to the new release row.
        /// </summary>
        private void ItemNewMovieTapped_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            loading.IsVisible = true;
            if (content.IsVisible == true)
            {
                if (NewReleaseShowsItem.SelectedItem is ShowData item)
                {
                    Navigation.PushAsync(new DetailsPage(item));
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Follows the same rules as the recently aired handler, applied to the action row.
        /// </summary>
        private void ItemActionMoviesTapped_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            loading.IsVisible = true;
            if (content.IsVisible == true)
            {
                if (ActionMoviesItem.SelectedItem is ShowData item)
                {
                    Navigation.PushAsync(new DetailsPage(item));
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Each genre button shows its own section and hides the other three, so exactly one of the
        /// four sections is visible after any click.
        /// </summary>
        private void RomanceButton_Clicked(object sender, EventArgs e)
        {
            Action.IsVisible = false;
            Romance.IsVisible = true;
            lgbtq.IsVisible = false;
            Horror.IsVisible = false;
        }
        private void ActionButton_Clicked(object sender, EventArgs e)
        {
            Action.IsVisible = true;
            Romance.IsVisible = false;
            lgbtq.IsVisible = false;
            Horror.IsVisible = false;
        }

        private void LgbtqButton_Clicked(object sender, EventArgs e)
        {
            Action.IsVisible = false;
            Romance.IsVisible = false;
            lgbtq.IsVisible = true;
            Horror.IsVisible = false;
        }

        private void HorrorButton_Clicked(object sender, EventArgs e)
        {
            Action.IsVisible = false;
            Romance.IsVisible = false;
            lgbtq.IsVisible = false;
            Horror.IsVisible = true;
        }

    }


    public partial class ShowData
    {
        /// <summary>
        /// By default Newtonsoft matches JSON keys to these properties ignoring case, so fetched
        /// items fill them from keys of the same names. OnAppearing filters fetched items by
        /// showtitle.
        /// </summary>
        public string showtitle { get; set; }
        public string title { get; set; }
        /// <summary>
        /// Holds the row label. PopulateShows routes only Recently Episodes, New Release and Action
        /// Movies.
        /// </summary>
        public string path { get; set; }
        /// <summary>
        /// The poster address shown in the row, which ImageButton_Clicked also uses as the key to
        /// find the item.
        /// </summary>
        public string image { get; set; }
        public string posterbanner { get; set; } = null;
        
        /// <summary>
        /// For hard-coded titles this is the text built by the info helper from the looked-up
        /// details; fetched items take it from the JSON.
        /// </summary>
        public string Info { get; set; }
        public bool IsOffline { get; set; }
    }
}
