/*
 * Fetches one video from each listed YouTube playlist and shows them in the page's recent, authors
 * and carousel lists and in a featured section. LoadData calls LoadLatestVideos, which calls
 * GetPlaylistVideos for each playlist. GetPlaylistVideos builds a Data API URL and hands it to
 * FetchFromApi, which tries it with each usable key in turn. Each video found is tagged with its
 * channel name and sets that channel's flag in FeaturedChannels, which LoadVideosToFeaturedSection
 * reads to decide whether to add placeholder rows. When no video is found, LoadData fills the
 * three lists with four sample entries.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.Maui.Graphics;
using TalbeLia.Models;

namespace TalbeLia
{
    public partial class MainPage : ContentPage
    {
        // 🔑 YouTube API Keys - add more keys as needed
        private List<string> YT_API_KEYS = new()
        {
            "YOUR_YOUTUBE_API_KEY_1",
            "YOUR_YOUTUBE_API_KEY_2",
            "YOUR_YOUTUBE_API_KEY_3",
            "YOUR_YOUTUBE_API_KEY_4",
            "YOUR_YOUTUBE_API_KEY_5"
        };

        /// <summary>
        /// Flags the channels that yielded a video. Only LoadLatestVideos sets them true and
        /// nothing here resets them, so once a flag is set the featured placeholders stay off on
        /// later loads. Names without a playlist below stay false.
        /// </summary>
        private Dictionary<string, bool> FeaturedChannels = new()
        {
            { "Willie Revillame", false },
            { "Tito Sotto", false },
            { "Eat Bulaga", false },
            { "Kapamilya", false },
            { "Kapuso", false },
            { "TV5", false },
            { "PBA", false }
        };

        /// <summary>
        /// Maps each channel name to the playlist ID queried for it. Every key here also appears in
        /// FeaturedChannels.
        /// </summary>
        private Dictionary<string, string> ChannelPlaylists = new()
        {
            { "Eat Bulaga", "UU5sGSoCQ8PL5bPbGfd4bGJg" },
            { "Kapamilya", "UUs4KE-SgXknR3aQ1AbTJX8Q" },
            { "Kapuso", "UU58J4mP-gWB4nXe0wWXMEFA" },
            { "TV5", "UUcWdb-gXtH5u9Ot3sZWfy3A" },
            { "PBA", "UUFryQ3xS7gjHcRwCg_zS5JA" }
        };

        /// <summary>
        /// Async void, so callers cannot await it. The page lists are set only after
        /// LoadLatestVideos completes.
        /// </summary>
        private async void LoadData()
        {
            // False covers both a thrown exception and a run where every channel returned nothing.
            // In the second case the empty lists just assigned are replaced below.
            if (await LoadLatestVideos())
                return;

            // fallback default videos
            var fallback = new List<Video>();
            for (int i = 1; i <= 4; i++)
            {
                fallback.Add(new Video
                {
                    ThumbnailUrl = "https://via.placeholder.com/150",
                    Title = $"Sample Video {i}",
                    PlayUrl = "https://example.com/video.mp4"
                });
            }
            RecentVideosList.ItemsSource = fallback;
            FeaturedAuthorsList.ItemsSource = fallback;
            RecentVideosCarousel.ItemsSource = fallback;
        }

        private async Task<bool> LoadLatestVideos()
        {
            // A channel whose request fails is skipped; the videos of the others are kept.
            try
            {
                // Enumerating a copy keeps the loop valid even if ChannelPlaylists changes while
                // an await is pending.
                var playlists = new Dictionary<string, string>(ChannelPlaylists);
                var allVideos = new List<Video>();

                foreach (var kvp in playlists)
                {
                    var channel = kvp.Key;
                    var playlistId = kvp.Value;
                    // Stays null when the fetch throws, so the check below skips that channel.
                    List<Video> videos = null;
                    try
                    {
                        videos = await GetPlaylistVideos(playlistId);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    if (videos != null && videos.Count > 0)
                    {
                        // The request asks for maxResults=1, so this is the only item returned.
                        var video = videos[0];
                        video.Channel = channel;
                        allVideos.Add(video);
                        FeaturedChannels[channel] = true;
                    }
                }

                RecentVideosList.ItemsSource = allVideos;
                FeaturedAuthorsList.ItemsSource = allVideos;
                RecentVideosCarousel.ItemsSource = allVideos;
                LoadVideosToFeaturedSection(allVideos);
                // For example, five playlists with two failing give three videos and true, while
                // five failures give an empty list and false.
                return allVideos.Count > 0;
            }
            catch
            {
                return false;
            }
        }

        private async Task<List<Video>> GetPlaylistVideos(string playlistId)
        {
            // The URL embeds the first key. FetchFromApi looks for that exact key= text and swaps
            // in whichever key it is trying.
            string url = $"https://www.googleapis.com/youtube/v3/playlistItems?part=snippet&maxResults=1&playlistId={playlistId}&key={YT_API_KEYS[0]}";
            string json = await FetchFromApi(url);
            // An item missing one of the fields read below throws at runtime. The per-channel
            // catch in LoadLatestVideos turns that into a skipped channel.
            var data = JsonConvert.DeserializeObject<dynamic>(json);

            var videos = new List<Video>();
            if (data?.items != null)
            {
                foreach (var item in data.items)
                {
                    var snippet = item["snippet"];
                    videos.Add(new Video
                    {
                        Title = snippet["title"],
                        ThumbnailUrl = snippet["thumbnails"]["high"]["url"],
                        PlayUrl = $"https://www.youtube.com/watch?v={snippet["resourceId"]["videoId"]}"
                    });
                }
            }
            return videos;
        }

        private static DataTemplate CreateFeaturedSectionTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    TextColor = Colors.White,
                    BackgroundColor = Colors.MediumBlue,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(25, 5, 25, 5)
                };
                // The path "." binds the label text to the whole binding context rather than to
                // one property.
                label.SetBinding(Label.TextProperty, ".");

                var section = new StackLayout
                {
                    HeightRequest = 200,
                    WidthRequest = 1700
                };
                section.Children.Add(label);

                // LoadVideosToFeaturedSection takes View out of this cell and places it straight
                // into a StackLayout.
                return new ViewCell { View = section };
            });
        }

        private void LoadVideosToFeaturedSection(List<Video> videos)
        {
            var featuredList = new StackLayout();
            foreach (var video in videos)
            {
                var sectionDiv = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 200,
                    WidthRequest = 1700
                };

                // Load template
                var viewCell = (ViewCell)CreateFeaturedSectionTemplate().CreateContent();
                // Setting the context on the view feeds the "." binding, so the label shows the
                // Video object converted to text.
                viewCell.View.BindingContext = video;
                sectionDiv.Children.Add(viewCell.View);

                featuredList.Children.Add(sectionDiv);
            }

            // fallback if no featured videos
            if (!FeaturedChannels.Any(c => c.Value))
            {
                for (int i = 1; i <= 7; i++)
                {
                    featuredList.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HeightRequest = 200,
                        Children =
                        {
                            new Label
                            {
                                Text = $"Video {i}",
                                BackgroundColor = Colors.MediumBlue,
                                TextColor = Colors.White,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Padding = new Thickness(25, 5, 25, 5)
                            }
                        }
                    });
                }
            }
            // Replaces whatever the featured section held before.
            FeaturedSection.Content = featuredList;
        }

        private async Task<string> FetchFromApi(string url)
        {
            int attempts = 0;
            while (attempts < YT_API_KEYS.Count)
            {
                try
                {
                    // The index is incremented before any skip or failure, so both continue and
                    // the catch move on to the next key.
                    string apiKey = YT_API_KEYS[attempts++];
                    // Empty keys and keys beginning with "YOUR_" are never sent.
                    if (string.IsNullOrEmpty(apiKey) || apiKey.StartsWith("YOUR_"))
                        continue;

                    // With the first key this replace changes nothing. For later keys it swaps the
                    // key= value.
                    string requestUrl = url.Replace($"key={YT_API_KEYS[0]}", $"key={apiKey}");
                    var request = WebRequest.Create(requestUrl);
                    request.Method = "GET";
                    // The timeout is in milliseconds, so each attempt waits at most ten seconds.
                    request.Timeout = 10000;
                    request.Headers.Add("Accept", "application/json");
                    request.Headers.Add("Referer", $"https://{DeviceInfo.Name}");
                    request.Headers.Add("User-Agent", $"{DeviceInfo.Name}/{DeviceInfo.Manufacturer} {DeviceInfo.Version}/{apiKey}");
                    request.Credentials = CredentialCache.DefaultCredentials;

                    using (var response = await request.GetResponseAsync())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new System.IO.StreamReader(stream))
                    {
                        string result = await reader.ReadToEndAsync();
                        // An empty body falls through to the next key instead of being returned.
                        if (!string.IsNullOrEmpty(result))
                            return result;
                    }
                }
                catch
                {
                    // Any failure, such as a timeout or an error status, moves on to the next key.
                    continue;
                }
            }
            // Reached when every key was skipped, threw, or returned nothing. GetPlaylistVideos
            // lets this exception propagate.
            throw new WebException("All API keys failed");
        }
    }
}
