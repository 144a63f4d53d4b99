/*
 * Drives a live-schedule video page. At construction it picks a server base URL by comparing the
 * device's first IP address with a remote location file. It then loads ads, the next three
 * scheduled shows, slider images and four random posters, and starts two dispatcher timers. Opened
 * toggles playback: when starting, it asks the server what is playing now, seeks into the video by
 * an offset worked out from the current minute and second, and starts a background loop
 * (playertimer) that switches between the show and ads at fixed seconds of the hour. Shared fields
 * carry state between these steps: urllink prefixes every request, reloadtime ("mm:ss") tells both
 * timers when to refetch, adnumber steps through adsarray, and watchstart/watchstop hold viewing
 * times as seconds past the hour.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Devices;

namespace TalbeLia;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// Compared with the string downloaded into curversion; only an exact match lets slidertimer
    /// rotate the slider images.
    /// </summary>
    string version = "1.0.0";
    string device = "android tablet";
    /// <summary>
    /// Base URL for every API call. The constructor sets it to the location file's "local" or
    /// "intl" entry, and watch reports also send it as iplocation.
    /// </summary>
    string urllink = "";
    string curversion = "";
    string VSource = "";
    string secondshow = "";
    string counttitle = "";
    string showepisode = "";
    string showlength;
    int jslidercount;
    int showqty;
    /// <summary>
    /// Position in jsonSlider shown on the next slider tick, cycling from 0 to 3.
    /// </summary>
    int i;
    int set;
    /// <summary>
    /// Seconds into the current video to seek to. Opened derives it from the time of day; a reload
    /// in playertimer reads it from the server's "starttime".
    /// </summary>
    int starttime;
    /// <summary>
    /// Seconds past the hour (minute*60+second, 0 to 3599) when viewing began; playertimer resets
    /// it to 0 after the half-hour report.
    /// </summary>
    int watchstart;
    int watchstop;
    int watchtotal;
    /// <summary>
    /// Clock time in "mm:ss" form at which displaytimer and playertimer refetch schedule data. It
    /// is "30:00" or "00:00", so a match happens at most once per half hour or hour.
    /// </summary>
    string reloadtime;
    string videoname;
    int watchedhour;
    /// <summary>
    /// Index into adsarray for the next ad. It is incremented after each ad and set back to 0 once
    /// it passes 41, so it cycles from 0 to 41.
    /// </summary>
    int adnumber;
    DateTime timeStarted;
    /// <summary>
    /// Keeps the playertimer loop going. It is set true before the thread starts and false when
    /// Opened stops playback, which ends the loop after its current sleep.
    /// </summary>
    bool running;
    string linkcurrentshows;
    string linknowplaying;
    string linkslider;
    string linkrandomshows;
    string linkschedule;
    string linkdetails;
    string linkadcounter;
    string linkcontentcounter;
    string linkapidatacollect;

    Newtonsoft.Json.Linq.JArray jshowsdata = new Newtonsoft.Json.Linq.JArray();
    Newtonsoft.Json.Linq.JArray jsonSlider = new Newtonsoft.Json.Linq.JArray();
    Newtonsoft.Json.Linq.JArray jsliderdata = new Newtonsoft.Json.Linq.JArray();
    Newtonsoft.Json.Linq.JArray adsarray = new Newtonsoft.Json.Linq.JArray();
    public MainPage()
    {
        // InitializeComponent must run first so the named elements exist before item sources and
        // templates are assigned.
        InitializeComponent();
        RecentlyAiredShowsItem.ItemsSource = RecentlyAiredShows;
        NewReleaseShowsItem.ItemsSource = NewReleaseShows;
        ActionMoviesItem.ItemsSource = ActionMovies;
        LoadData();
        Listtitle.ItemTemplate = CreateItemTemplate();
        ListImg.ItemTemplate = CreatePosterTemplate();

        // Adds a handler that accepts a server certificate only when SslPolicyErrors is None,
        // meaning the default chain and name checks passed.
        ServicePointManager.ServerCertificateValidationCallback +=
            delegate (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };

            WebClient client = new WebClient ();
            string locationcheck = client.DownloadString(@"https://talbelia.example/codes/locationip.json");
            Newtonsoft.Json.Linq.JArray jlocation = Newtonsoft.Json.Linq.JArray.Parse(locationcheck);
            // Uses the first address resolved for the device's own host name. If it equals the
            // file's "current" value, the "local" base URL is chosen; otherwise "intl".
            string checkip = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName()).AddressList[0].ToString();

            if (checkip == (string)jlocation[0]["current"])
            {
                urllink = (string)jlocation[0]["local"];
            }
            else
            {
                urllink = (string)jlocation[0]["intl"];
            }

            
             curversion = client.DownloadString(@"https://talbelia.example/codes/version.txt");
           
            // The DayOfWeek cast gives 0 for Sunday through 6 for Saturday. These values, with the
            // hour and minute, key the ad and schedule queries.
            int theday = (int)DateTime.Now.DayOfWeek;
            int theHour = DateTime.Now.Hour;
            int theMinute = DateTime.Now.Minute;
            string adsrequest = (urllink + "admin/apiads.php?theday=" + theday.ToString() + "&thehour=" + theHour.ToString());
            string adsinfo = client.DownloadString(adsrequest);
            adsarray = Newtonsoft.Json.Linq.JArray.Parse (adsinfo);

            string currentshows = (urllink + "admin/apicurrentshowsdt.php"+"?day=" + theday.ToString() + "&hour=" + theHour.ToString() + "&min=" + theMinute.ToString());
            string jresult = client.DownloadString (currentshows);
            // The first three entries fill the upcoming-show tiles, each time shown as hour and
            // start minute joined by a colon. The response must hold at least three items, or
            // indexing throws.
            Newtonsoft.Json.Linq.JArray jshowsdata = Newtonsoft.Json.Linq.JArray.Parse (jresult);

            img0.Source = (string)jshowsdata[0]["imglink"];
            timebx0.Text = (string)jshowsdata[0]["thehour"] + ":" + (string)jshowsdata[0]["startmin"];
            img1.Source = (string)jshowsdata[1]["imglink"];
            timebx1.Text = (string)jshowsdata[1]["thehour"] + ":" + (string)jshowsdata[1]["startmin"];
            img2.Source = (string)jshowsdata[2]["imglink"];
            timebx2.Text = (string)jshowsdata[2]["thehour"] + ":" + (string)jshowsdata[2]["startmin"];

            // The first show's length decides when displaytimer next refetches: a length of "30"
            // means a refresh at minute 30, anything else at the top of the hour.
            showlength = (string)jshowsdata[0]["length"];
            reloadtime = "00:00";
            if (showlength == "30")
            {
                reloadtime = "30:00";
            }

            // Fires on the UI dispatcher every second; displaytimer acts only when the clock reads
            // exactly reloadtime.
            IDispatcherTimer showtimer = Application.Current.Dispatcher.CreateTimer();
            showtimer.Interval = TimeSpan.FromSeconds(1);
            showtimer.Tick += displaytimer;
            showtimer.Start();

            string sliderlink = urllink + "apislider.php";
            string JSliderResult = client.DownloadString(sliderlink);
            jsonSlider = Newtonsoft.Json.Linq.JArray.Parse (JSliderResult);
            // Shows slide 0 now; the five-second bannertimer then steps through the slides via
            // slidertimer.
            imgSlider.Source = (string)jsonSlider[0]["slider"];

            IDispatcherTimer bannertimer = Application.Current.Dispatcher.CreateTimer();
            bannertimer.Interval = TimeSpan.FromSeconds(5);
            bannertimer.Tick += slidertimer;
            bannertimer.Start();

            string rndlink = urllink + "apirndshowimg.php";
            string JRndResult = client.DownloadString(rndlink);
            Newtonsoft.Json.Linq.JArray JRnd = Newtonsoft.Json.Linq.JArray.Parse (JRndResult);

            // JRnd must hold at least four entries for the four poster slots.
            more0.Source = (string)JRnd[0]["link"];
            more1.Source = (string)JRnd[1]["link"];
            more2.Source = (string)JRnd[2]["link"];
            more3.Source = (string)JRnd[3]["link"];

    }

     /// <summary>
     /// Formats the clock as "mm:ss" and, only on the second it equals reloadtime, rebuilds the
     /// three upcoming-show tiles with the same query the constructor uses. For example, with
     /// reloadtime "30:00" it refreshes at 12:30:00, 13:30:00 and so on.
     /// </summary>
     public void displaytimer(object sender, EventArgs e)
    {

        int showday = (int)DateTime.Now.DayOfWeek;
        int showHour = DateTime.Now.Hour;
        int showMinute = DateTime.Now.Minute;


        WebClient client = new WebClient ();

        DateTime theclock = DateTime.Now;

        string formatdate = theclock.ToString("mm:ss");

        if ( reloadtime == formatdate)
        {

        string currentshows = (urllink + "admin/apicurrentshowsdt.php"+"?day=" + showday.ToString() + "&hour=" + showHour.ToString() + "&min=" + showMinute.ToString());
        string showresult = client.DownloadString (currentshows);
        Newtonsoft.Json.Linq.JArray showdata = Newtonsoft.Json.Linq.JArray.Parse (showresult);

            img0.Source = (string)showdata[0]["imglink"];
            timebx0.Text = (string)showdata[0]["thehour"] + ":" + (string)showdata[0]["startmin"];
            img1.Source = (string)showdata[1]["imglink"];
            timebx1.Text = (string)showdata[1]["thehour"] + ":" + (string)showdata[1]["startmin"];
            img2.Source = (string)showdata[2]["imglink"];
            timebx2.Text = (string)showdata[2]["thehour"] + ":" + (string)showdata[2]["startmin"];

        }
    }

     /// <summary>
     /// Acts as a toggle. When the player frame is hidden, it starts live playback and returns;
     /// otherwise it falls through to stop playback and report the viewing time.
     /// </summary>
     public void Opened(object sender,EventArgs e)
    {

        int theday = (int)DateTime.Now.DayOfWeek;
        int theHour = DateTime.Now.Hour;
        int theMinute = DateTime.Now.Minute;
        int theMonth = DateTime.Now.Month;
        int theDate = DateTime.Now.Day;
        if (playerframe.IsVisible == false)
        {
            DeviceDisplay.Current.KeepScreenOn = true;


        WebClient webclient = new WebClient ();

        // Seconds past the hour; for example, 18:45 gives 18*60+45 = 1125. Both starttime and
        // watchstart begin from this value.
        int appendseconds = ((DateTime.Now.Minute)*60)+(DateTime.Now.Second);
        starttime = appendseconds;
        watchstart = appendseconds;


        string nowplayingurl = urllink + "admin/nowplaying.php?day=" + theday.ToString() + "&hour=" + theHour.ToString() + "&minute=" + theMinute.ToString();
        string nowplayingdata = webclient.DownloadString(nowplayingurl);
        Newtonsoft.Json.Linq.JArray nplaying = Newtonsoft.Json.Linq.JArray.Parse (nowplayingdata);
        int showlength = (int) nplaying[0]["length"];

        // Ads occupy 480–600, 1080–1200, 1620–1800, 2280–2400, 2880–3000 and 3420–3600 seconds,
        // and each deduction removes the ad time already passed. For example, appendseconds 1125
        // has passed two 120-second windows, so it seeks to 1125-240 = 885.
        if (showlength == 30 && theMinute < 30)
        {
            reloadtime = "30:00";

            if (appendseconds >= 480 && appendseconds < 1080)
            {
                starttime = starttime - 120;
            }  

            if (appendseconds >= 1080 && appendseconds < 1620)
            {
                starttime = starttime - 240;
            }  
        }

        // In the second half the show restarts at minute 30, so the offset counts from there. For
        // example, 40:10 gives (40-30)*60+10 = 610, minus 120 because the 2280–2400 window has
        // passed, so the seek is to 490.
        if (showlength == 30 && theMinute >= 30)
        {
            reloadtime = "00:00";
            starttime = (DateTime.Now.Minute - 30)*60 + DateTime.Now.Second;


            if (appendseconds >= 2280 && appendseconds < 2880)
            {
                starttime = starttime - 120;
            }  

            if (appendseconds >= 2880 && appendseconds < 3420)
            {
                starttime = starttime - 240;
            }  
        }

        // Hour-long shows use the whole-hour offset with cumulative ad deductions of 120, 240, 420
        // (adding the 180-second window at 1620), 540 and 660 seconds. reloadtime keeps whatever
        // value it was given earlier.
        if (showlength != 30)
        {
            if (appendseconds >= 480 && appendseconds < 1080)
            {
                starttime = starttime - 120;
            }  

            if (appendseconds >= 1080 && appendseconds < 1620)
            {
                starttime = starttime - 240;
            }  

            if (appendseconds >= 1620 && appendseconds < 2280)
            {
                starttime = starttime - 420;
            }  

            if (appendseconds >= 2280 && appendseconds < 2880)
            {
                starttime = starttime - 540;
            }  

            if (appendseconds >= 2880 && appendseconds < 3420)
            {
                starttime = starttime - 660;
            }  
        }


        

        VSource = (string)nplaying[0]["videolink"];
        videoname = (string)nplaying[0]["videoname"];
        counttitle = (string)nplaying[0]["showtitle"];

        MyPlayer.Source = VSource;

        // The seek position is starttime seconds: the time-of-day offset minus the ad time already
        // passed.
        MyPlayer.SeekTo(TimeSpan.FromSeconds(starttime));

        
        MyPlayer.Play();
        MyPlayer.IsVisible = true;



        string advertisement = (urllink + "/admin/apiads.php");
        string adsdata = webclient.DownloadString(advertisement);
        Newtonsoft.Json.Linq.JArray jads = Newtonsoft.Json.Linq.JArray.Parse (adsdata);

        // If playback starts inside an ad window, the show is paused and the ad at adnumber from
        // adsarray, which was loaded in the constructor, plays at once. Each ad shown is posted to
        // adcounter with its title and the current month, day and hour.
        if (((appendseconds >= 480 && appendseconds < 600)  || 
           (appendseconds >= 1080 && appendseconds < 1200)  || 
           (appendseconds >= 1620 && appendseconds < 1800)  || 
           (appendseconds >= 2280 && appendseconds < 2400)  || 
           (appendseconds >= 2880 && appendseconds < 3000)  || 
           (appendseconds >= 3420 && appendseconds < 3600)))
        {
            MyPlayer.Pause();
            MyPlayer.IsVisible = false;
            Adplayer.IsVisible = true;
            Adplayer.Source = (string) adsarray[adnumber]["advideolink"];
            Adplayer.Play();


                string adcountlink = urllink + "admin/adcounter.php?adtitle=";
                string adcontenttemplate = "";
                string counteradurl = adcountlink + (string)adsarray[adnumber]["adtitle"] + "&adthemonth=" + System.DateTime.Now.Month.ToString() + "&adtheday=" + DateTime.Now.Day.ToString() + "&adthehour=" + System.DateTime.Now.Hour.ToString();

                using (WebClient wc = new WebClient())
                {
                    wc.UploadString(counteradurl, adcontenttemplate);
                }
            adnumber = adnumber + 1;

            // Wraps the ad index so that 42 ads (0–41) are cycled.
            if (adnumber > 41)
            {
                adnumber = 0;
            }
        }

            string contentcounter = (urllink + "admin/contentcount.php?showtitle=");

            string contenttemplate = "";
            // The show title is URL-encoded so that spaces and symbols survive the query string;
            // the request posts an empty body.
            contentcounter = contentcounter + HttpUtility.UrlEncode((string)nplaying[0]["showtitle"]);
            using (WebClient wc = new WebClient())
            {
            wc.UploadString(contentcounter, contenttemplate);
            }

            // running must be true before the thread starts, or the playertimer loop exits at
            // once.
            running = true;
            Thread thread = new Thread(playertimer);
            thread.Start();
            playerframe.IsVisible = true;
            return;
        }
        

        
            // This is the stop path: both players are cleared and the viewing summary is posted.
            DeviceDisplay.Current.KeepScreenOn = false;
            running = false;
            playerframe.IsVisible = false;
            MyPlayer.Stop();
            MyPlayer.Source = "";
            Adplayer.Stop();
            Adplayer.Source = "";
            showqty = 0;
            watchstop = (DateTime.Now.Minute)*60+DateTime.Now.Second;
            // Viewing time in whole minutes, rounded down, plus one. For example, watchstart 300
            // and watchstop 1000 give 700/60 = 11, so 12.
            watchtotal = ((watchstop - watchstart)/60) + 1 ;

            // Sends the show, episode, date parts, watch times and device as query parameters; the
            // show and episode text is URL-encoded.
            string apidatacollector = urllink + "admin/apidatacollect.php?showtitle=" + HttpUtility.UrlEncode(counttitle) + "&episode=" + HttpUtility.UrlEncode(videoname) + "&month=" + theMonth.ToString() + "&date=" + theDate.ToString() + "&day=" + theday.ToString() + "&hour=" + theHour.ToString() + "&watchstart=" + watchstart.ToString() + "&watchstop=" + watchstop.ToString() + "&watchtotal=" + watchtotal.ToString() + "&iplocation=" + urllink +"&device=" + device ;

            string apidatatemplate = "";
            using (WebClient wc = new WebClient())
            {
            wc.UploadString(apidatacollector, apidatatemplate);
            }

          
        
    }

    /// <summary>
    /// Swaps to the ad player, plays the ad at adnumber, then advances adnumber with the same 0–41
    /// wrap used in Opened. playertimer calls it every 20 seconds inside an ad window, so a new ad
    /// starts each time.
    /// </summary>
    public void AdPlaycontrol()
    {
            Adplayer.Source = (string) adsarray[adnumber]["advideolink"];
            MyPlayer.Pause();
            MyPlayer.IsVisible = false;
            Adplayer.IsVisible = true;
            Adplayer.Play();

            adnumber = adnumber + 1;

            if (adnumber > 41)
            {
                adnumber = 0;
            }

    }

    /// <summary>
    /// Runs on its own thread; every player or UI change goes through Dispatcher.Dispatch, and it
    /// repeats after a one-second sleep while running stays true.
    /// </summary>
    public void playertimer()
    {

        // Each pass builds formatdate from the clock before dispatching, and the dispatched code
        // compares reloadtime against that captured value.
        while (running) {

        WebClient webclient = new WebClient ();

        DateTime theclock = DateTime.Now;

        string formatdate = theclock.ToString("mm:ss");

        
            Dispatcher.Dispatch(() =>
            {
                int themonth = DateTime.Now.Month;
                int thedate = DateTime.Now.Day;
                int theday = (int)DateTime.Now.DayOfWeek;
                int theHour = DateTime.Now.Hour;
                int theMinute = DateTime.Now.Minute;
                int appendtime = ((DateTime.Now.Minute)*60)+(DateTime.Now.Second);

                // Ad triggers fall every 20 seconds inside each ad window; for example, 28:00 =
                // 1680 starts the next ad. The window starting at 1620 has nine triggers, up to
                // 1780, because it runs 180 seconds.
                switch (appendtime)
                {
                    case  480: AdPlaycontrol(); break;
                    case  500: AdPlaycontrol(); break;
                    case  520: AdPlaycontrol(); break;
                    case  540: AdPlaycontrol(); break;
                    case  560: AdPlaycontrol(); break;
                    case  580: AdPlaycontrol(); break;
                    case 1080: AdPlaycontrol(); break;
                    case 1100: AdPlaycontrol(); break;
                    case 1120: AdPlaycontrol(); break;
                    case 1140: AdPlaycontrol(); break;
                    case 1160: AdPlaycontrol(); break;
                    case 1180: AdPlaycontrol(); break;
                    case 1620: AdPlaycontrol(); break;
                    case 1640: AdPlaycontrol(); break;
                    case 1660: AdPlaycontrol(); break;
                    case 1680: AdPlaycontrol(); break;
                    case 1700: AdPlaycontrol(); break;
                    case 1720: AdPlaycontrol(); break;
                    case 1740: AdPlaycontrol(); break;
                    case 1760: AdPlaycontrol(); break;
                    case 1780: AdPlaycontrol(); break;
                    case 2280: AdPlaycontrol(); break;
                    case 2300: AdPlaycontrol(); break;
                    case 2320: AdPlaycontrol(); break;
                    case 2340: AdPlaycontrol(); break;
                    case 2360: AdPlaycontrol(); break;
                    case 2380: AdPlaycontrol(); break;
                    case 2880: AdPlaycontrol(); break;
                    case 2900: AdPlaycontrol(); break;
                    case 2920: AdPlaycontrol(); break;
                    case 2940: AdPlaycontrol(); break;
                    case 2960: AdPlaycontrol(); break;
                    case 2980: AdPlaycontrol(); break;
                    case 3420: AdPlaycontrol(); break;
                    case 3440: AdPlaycontrol(); break;
                    case 3460: AdPlaycontrol(); break;
                    case 3480: AdPlaycontrol(); break;
                    case 3500: AdPlaycontrol(); break;
                    case 3520: AdPlaycontrol(); break;
                    case 3540: AdPlaycontrol(); break;
                    case 3560: AdPlaycontrol(); break;
                    case 3580: AdPlaycontrol(); break;
                }

                // Ends an ad window and resumes the paused show at 600, 1200, 1800, 2400 and 3000.
                // The window starting at 3420 has no case here; outside these cases, the ad player
                // is stopped only on the reload second.
                switch (appendtime)
                {
                    case  600:
                        Adplayer.Stop();
                        Adplayer.Source = null;
                        Adplayer.IsVisible = false;
                        MyPlayer.IsVisible = true;
                        MyPlayer.Play();
                        break;
                    case 1200:
                        Adplayer.Stop();
                        Adplayer.Source = null;
                        Adplayer.IsVisible = false;
                        MyPlayer.IsVisible = true;
                        MyPlayer.Play();
                        break;
                    case 1800:
                        Adplayer.Stop();
                        Adplayer.Source = null;
                        Adplayer.IsVisible = false;
                        MyPlayer.IsVisible = true;
                        MyPlayer.Play();
                        break;
                    case 2400:
                        Adplayer.Stop();
                        Adplayer.Source = null;
                        Adplayer.IsVisible = false;
                        MyPlayer.IsVisible = true;
                        MyPlayer.Play();
                        break;
                    case 3000:
                        Adplayer.Stop();
                        Adplayer.Source = null;
                        Adplayer.IsVisible = false;
                        MyPlayer.IsVisible = true;
                        MyPlayer.Play();
                        break;
                }

                // On the reload second, the ad player is cleared and nowplaying is queried by day
                // and hour only. Here the server's "starttime" gives the seek offset instead of
                // the local calculation in Opened.
                if (reloadtime == formatdate)
                {

                    Adplayer.Stop();
                    Adplayer.Source = null;
                    Adplayer.IsVisible = false;

                    string nowplayingurl = urllink + "admin/nowplaying.php?day=" + theday.ToString() + "&hour=" + theHour.ToString();
                    string nowplayingdata = webclient.DownloadString(nowplayingurl);
                    Newtonsoft.Json.Linq.JArray nplaying = Newtonsoft.Json.Linq.JArray.Parse (nowplayingdata);
                    string showlength = (string) nplaying[0]["length"];
                    VSource = (string)nplaying[0]["videolink"];
                    starttime = (int)nplaying[0]["starttime"];
                    MyPlayer.Source = VSource;
                    MyPlayer.IsVisible = true;
                    MyPlayer.SeekTo(TimeSpan.FromSeconds(starttime));
                    
                    MyPlayer.Play();

                        // Picks the next reload from the new show's length: "30" gives "30:00",
                        // anything else gives "00:00".
                        if (showlength == "30")
                        {
                            reloadtime = "30:00";
                        }
                        else
                        {
                            reloadtime = "00:00";
                        }

                        string contentcounter = (urllink + "admin/contentcount.php?showtitle=");

                        string contenttemplate = "";
                        contentcounter = contentcounter + HttpUtility.UrlEncode((string)nplaying[0]["showtitle"]);
                        using (WebClient wc = new WebClient())
                        {
                        wc.UploadString(contentcounter, contenttemplate);
                        }

                }

                    // At 27:25 (1645 seconds), with reloadtime "30:00", posts the watch summary
                    // and resets watchstart to 0, so the next measurement counts from the start of
                    // the hour.
                    if  (reloadtime == "30:00" && appendtime == 1645)
                    {

                        watchstop = (DateTime.Now.Minute)*60+DateTime.Now.Second; 
                        watchtotal = ((watchstop - watchstart)/60) + 1 ;

                            string apidatacollector = urllink +"admin/apidatacollect.php?showtitle=" + HttpUtility.UrlEncode(counttitle) + "&episode=" + HttpUtility.UrlEncode(videoname) + "&month=" + themonth.ToString() + "&date=" + thedate.ToString() + "&day=" + theday.ToString() + "&hour=" + theHour.ToString() + "&watchstart=" + watchstart.ToString() + "&watchstop=" + watchstop.ToString() + "&watchtotal=" + watchtotal.ToString() + "&iplocation=" + urllink;
                            string apidatatemplate = "";
                            using (WebClient wc = new WebClient())
                            {
                                wc.UploadString(apidatacollector, apidatatemplate);
                            }

                        watchstart = 0;
                    }

                    // At 59:05 (3545 seconds), posts the summary whatever the reloadtime;
                    // watchstart is not reset here.
                    if  (appendtime == 3545)
                    {

                        watchstop = (DateTime.Now.Minute)*60+DateTime.Now.Second; 
                        watchtotal = ((watchstop - watchstart)/60) + 1 ;

                            string apidatacollector = urllink +"admin/apidatacollect.php?showtitle=" + HttpUtility.UrlEncode(counttitle) + "&episode=" + HttpUtility.UrlEncode(videoname) + "&month=" + themonth.ToString() + "&date=" + thedate.ToString() + "&day=" + theday.ToString() + "&hour=" + theHour.ToString() + "&watchstart=" + watchstart.ToString() + "&watchstop=" + watchstop.ToString() + "&watchtotal=" + watchtotal.ToString()+ "&iplocation=" + urllink;
                            string apidatatemplate = "";
                            using (WebClient wc = new WebClient())
                            {
                            wc.UploadString(apidatacollector, apidatatemplate);
                            }

                    }
        });        

        // Exact-second matching in the switches above relies on the loop running at about this
        // one-second pace.
        Thread.Sleep(1000); 
        }
    }

    /// <summary>
    /// Runs every five seconds on the dispatcher.
    /// </summary>
    public void slidertimer(object sender, EventArgs e)
    {
       
            // Rotates only when version equals the downloaded curversion, cycling indices 0 to 3,
            // so jsonSlider needs at least four entries. Otherwise a fixed image is set on every
            // tick.
            if (version == curversion){

            imgSlider.Source = (string)jsonSlider[i]["slider"];
            i++;

            if (i > 3)
            {
                i = 0;
            }

          }        
            else
            {
              imgSlider.Source =  "https://talbelia.example/imgs/slidea2.jpg";
            }
       
    }   

}
