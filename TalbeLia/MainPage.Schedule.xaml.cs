/*
 * Loads a broadcast schedule and show details into MainPage's panels. opensched toggles the
 * schedule frame, and each time it opens it fetches the current weekday's schedule. The weekday
 * handlers fetch a chosen day instead. Each schedule response is a JSON array, and every row is
 * split into three index-aligned string lists bound to three separate views. ImgSelected fetches
 * one show's details by the title carried on the tapped button and fills the details frame, which
 * detailsclose hides and empties. A WebException from any download shows the same connection
 * alert, and the method returns before any list, button or field changes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalbeLia
{
    public partial class MainPage : ContentPage
    {

        /// <summary>
        /// This async void method is an event handler, so nothing awaits it. The download runs only
        /// on the hide-to-show transition, and closing the frame makes no request.
        /// </summary>
        public async void opensched(object sender, EventArgs e){
		    // Each tap toggles the frame. Hiding it leaves the lists bound, and showing it again
		    // reloads today's schedule.
		    if(schedframe.IsVisible==false){
				// The frame is shown before the request starts, so it is already visible while the
				// schedule is loading.
				schedframe.IsVisible=true;
				// Casting DayOfWeek gives 0 for Sunday through 6 for Saturday. These are the same
				// numbers the day handlers send as theday, so sunday() sends 0.
				int today = (int) DateTime.Now.DayOfWeek;
				// Every day button is reset to MediumBlue, then today's is set to DodgerBlue.
				foreach (var daybtn in new[] { sundaybtn, mondaybtn, tuesdaybtn, wednesdaybtn, thursdaybtn, fridaybtn, saturdaybtn }) daybtn.Background=Colors.MediumBlue;
				// DayOfWeek only yields 0 to 6, so every possible value matches one case and no
				// default is needed.
				switch(today){
					case 0:
						sundaybtn.Background=Colors.DodgerBlue;
					break;
					case 1:
						mondaybtn.Background=Colors.DodgerBlue;
					break;
					case 2:
						tuesdaybtn.Background=Colors.DodgerBlue;
					break;
					case 3:
						wednesdaybtn.Background=Colors.DodgerBlue;
					break;
					case 4:
						thursdaybtn.Background=Colors.DodgerBlue;
					break;
					case 5:
						fridaybtn.Background=Colors.DodgerBlue;
					break;
					case 6:
						saturdaybtn.Background=Colors.DodgerBlue;
					break;
				}
				// These are parallel lists: entry i in each one belongs to the same show. They are
				// bound to separate views, so they must be filled together to stay aligned.
				List<string> hours = new List<string>();
				List<string> images = new List<string>();
				List<string> titles = new List<string>();
				// The using declaration disposes the client when the method exits, which happens
				// after the awaited download has finished.
				using var WC = new System.Net.WebClient();
                // The day is sent as a bare number, for example theday=3 for Wednesday.
                JArray apidata;
                // This request uses a fixed host, while the weekday handlers build their address
                // from urllink. The two paths can reach different servers if urllink differs.
                try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync("https://streamguide.example/admin/apischedule.php?theday="+ today)); }
                catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
    
				// Each element adds exactly one entry to each of the three lists, even when its
				// fields are missing. For example, a three-element array gives three hours, three
				// images and three titles, so index i still lines up across the views.
				for(int i=0; i<apidata.Count(); ++i)
				{
					// The hour, minute and am/pm fields are joined with only a colon. For example,
					// "8", "30", "pm" gives "8:30pm". A missing field casts to null and adds
					// nothing to the string.
					hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
					images.Add((string) apidata[i]["imglink"]);
					titles.Add((string) apidata[i]["showtitle"]);
				}
				// A plain List raises no change notifications, so the views refresh only because
				// ItemsSource is given a new list here. An empty array sets three empty lists and
				// clears the views.
				ListLabel.ItemsSource=hours;
				ListImg.ItemsSource=images;
				Listtitle.ItemsSource=titles;
			}else{
				// Hiding the frame leaves the lists and the day highlight as they are. The next
				// opening replaces both with today's values.
				schedframe.IsVisible=false;
			}
		}
		/// <summary>
		/// The weekday handlers differ only in the theday value and which button is highlighted.
		/// Like opensched, each fills the three parallel lists together.
		/// </summary>
		private async void monday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			// Monday is sent as the fixed value 1, the same number DayOfWeek.Monday gives in
			// opensched. On failure the method returns here, so the buttons keep their earlier
			// highlight.
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=1")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            // The loop is the same as in opensched, so the three lists stay aligned in the same
            // way.
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			// The views are rebound before the highlight changes, so the highlight moves only
			// after the new rows are in place.
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			// Exactly one day button ends up DodgerBlue and the other six are reset to MediumBlue.
			mondaybtn.Background=Colors.DodgerBlue;
			tuesdaybtn.Background=Colors.MediumBlue;
			wednesdaybtn.Background=Colors.MediumBlue;
			thursdaybtn.Background=Colors.MediumBlue;
			fridaybtn.Background=Colors.MediumBlue;
			saturdaybtn.Background=Colors.MediumBlue;
			sundaybtn.Background=Colors.MediumBlue;
		}
		/// <summary>
		/// Requests theday=2 and highlights tuesdaybtn. If the download throws, the previous day's
		/// rows and highlight stay on screen.
		/// </summary>
		private async void tuesday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=2")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			mondaybtn.Background=Colors.MediumBlue;
			tuesdaybtn.Background=Colors.DodgerBlue;
			wednesdaybtn.Background=Colors.MediumBlue;
			thursdaybtn.Background=Colors.MediumBlue;
			fridaybtn.Background=Colors.MediumBlue;
			saturdaybtn.Background=Colors.MediumBlue;
			sundaybtn.Background=Colors.MediumBlue;
		}
		/// <summary>
		/// Requests theday=3 and highlights wednesdaybtn. Only the number in the query and the
		/// highlighted button differ from monday.
		/// </summary>
		private async void wednesday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=3")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			mondaybtn.Background=Colors.MediumBlue;
			tuesdaybtn.Background=Colors.MediumBlue;
			wednesdaybtn.Background=Colors.DodgerBlue;
			thursdaybtn.Background=Colors.MediumBlue;
			fridaybtn.Background=Colors.MediumBlue;
			saturdaybtn.Background=Colors.MediumBlue;
			sundaybtn.Background=Colors.MediumBlue;
		}
		/// <summary>
		/// Requests theday=4 and highlights thursdaybtn, with the same failure behaviour as the
		/// other weekday handlers.
		/// </summary>
		private async void thursday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=4")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			mondaybtn.Background=Colors.MediumBlue;
			tuesdaybtn.Background=Colors.MediumBlue;
			wednesdaybtn.Background=Colors.MediumBlue;
			thursdaybtn.Background=Colors.DodgerBlue;
			fridaybtn.Background=Colors.MediumBlue;
			saturdaybtn.Background=Colors.MediumBlue;
			sundaybtn.Background=Colors.MediumBlue;
		}
		/// <summary>
		/// Requests theday=5 and highlights fridaybtn. An empty response array clears all three
		/// views and still moves the highlight.
		/// </summary>
		private async void friday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=5")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			mondaybtn.Background=Colors.MediumBlue;
			tuesdaybtn.Background=Colors.MediumBlue;
			wednesdaybtn.Background=Colors.MediumBlue;
			thursdaybtn.Background=Colors.MediumBlue;
			fridaybtn.Background=Colors.DodgerBlue;
			saturdaybtn.Background=Colors.MediumBlue;
			sundaybtn.Background=Colors.MediumBlue;
		}
		/// <summary>
		/// Requests theday=6 and highlights saturdaybtn. Six is the highest value DayOfWeek
		/// produces.
		/// </summary>
		private async void saturday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=6")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			mondaybtn.Background=Colors.MediumBlue;
			tuesdaybtn.Background=Colors.MediumBlue;
			wednesdaybtn.Background=Colors.MediumBlue;
			thursdaybtn.Background=Colors.MediumBlue;
			fridaybtn.Background=Colors.MediumBlue;
			saturdaybtn.Background=Colors.DodgerBlue;
			sundaybtn.Background=Colors.MediumBlue;
		}
		/// <summary>
		/// Requests theday=0, because DayOfWeek.Sunday is 0. Opening the schedule on a Sunday and
		/// tapping this button therefore request the same day.
		/// </summary>
		private async void sunday(object sender, EventArgs e){
			List<string> hours = new List<string>();
			List<string> images = new List<string>();
			List<string> titles = new List<string>();
			using var WC = new System.Net.WebClient();
			JArray apidata;
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync(urllink+"admin/apischedule.php?theday=0")); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            for(int i=0; i<apidata.Count(); ++i)
			{
				hours.Add((string) apidata[i]["thehour"]+":"+(string) apidata[i]["minute"]+(string) apidata[i]["ampm"]);
				images.Add((string) apidata[i]["imglink"]);
				titles.Add((string) apidata[i]["showtitle"]);
			}
			ListLabel.ItemsSource=hours;
			ListImg.ItemsSource=images;
			Listtitle.ItemsSource=titles;
			mondaybtn.Background=Colors.MediumBlue;
			tuesdaybtn.Background=Colors.MediumBlue;
			wednesdaybtn.Background=Colors.MediumBlue;
			thursdaybtn.Background=Colors.MediumBlue;
			fridaybtn.Background=Colors.MediumBlue;
			saturdaybtn.Background=Colors.MediumBlue;
			sundaybtn.Background=Colors.DodgerBlue;
		}
		private async void ImgSelected(object sender, EventArgs e){
			// The handler expects a Button as its sender. Any other sender type throws
			// InvalidCastException at this cast.
			var btn=(Button)sender;
			// CommandParameter carries the show title used for the details lookup. A null
			// parameter would throw at ToString below.
			object title =btn.CommandParameter;
			// The frame is shown before the download. If the request fails, the frame stays
			// visible with whatever detailsclose last left, which is empty fields.
			detailsframe.IsVisible=true;
			using var WC = new System.Net.WebClient();
			// EscapeDataString keeps titles containing spaces, '&' or '=' from breaking the query
			// string.
			JArray apidata;
			// Like opensched, this request goes to a fixed host rather than to urllink.
			try { apidata = JArray.Parse(await WC.DownloadStringTaskAsync("https://streamguide.example/admin/apidetails.php?showtitle="+Uri.EscapeDataString(title.ToString()))); }
			catch (System.Net.WebException) { await DisplayAlert("WARNING", "Please check your internet connection. ", "Cancel"); return; }
            // Only the first element of the response is used. An empty array leaves the panel,
            // already made visible, blank.
            if (apidata.Count == 0) return;
            // Each cast from a JToken gives null for a missing key, so only the fields present in
            // the first element are filled.
            detailsimg.Source=(string) apidata[0]["showimg"];
			detailstitle.Text=(string) apidata[0]["showtitle"];
			detailsyear.Text=(string) apidata[0]["showyear"];
			detailsstars.Text=(string) apidata[0]["showstars"];
			detailsdesc.Text=(string) apidata[0]["showdesc"];
			
		}
		/// <summary>
		/// This is the only method in this code that hides the details frame. ImgSelected never
		/// resets the fields itself, so clearing them here is what keeps one show's data from
		/// appearing under the next.
		/// </summary>
		private void detailsclose(object sender, EventArgs e){
			detailsframe.IsVisible=false;
			// Every details field is cleared on close, so the panel reopens blank rather than
			// showing the previous show.
			detailsimg.Source="";
			// The image is cleared first and the text fields after it, and all five are reset
			// together so none of them keeps a stale value.
			detailstitle.Text="";
			detailsyear.Text="";
			detailsstars.Text="";
			detailsdesc.Text="";
		}
		private void OnToggleFullscreenClicked(object sender, EventArgs e)
		{
		}

		private void OnToggleMaximizeClicked(object sender, EventArgs e)
		{
		}

		private void OnToggleMinimizeClicked(object sender, EventArgs e)
		{
		}
	}
}
