namespace TalbeLia.Views;

public partial class DetailsPage : ContentPage
{
    public DetailsPage(ShowData item)
    {
        InitializeComponent();
        // The wide banner where the lookup found one, else the row's poster.
        banner.Source = item.posterbanner ?? item.image;
        showtitle.Text = item.showtitle;
        info.Text = item.Info;
    }
}
